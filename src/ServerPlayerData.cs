/*
 * One player as the server reports it: its id, state and last inputs, read in the order written.
 */
using DarkRift;

public class ServerPlayerData : IDarkRiftSerializable
{
	public ushort id;
	public PlayerData playerData;
	public InputData inputData;

	public void Serialize(SerializeEvent e)
	{
		e.Writer.Write(id);
		e.Writer.Write(playerData);
		e.Writer.Write(inputData);
	}

	public void Deserialize(DeserializeEvent e)
	{
		id = e.Reader.ReadUInt16();
		playerData = e.Reader.ReadSerializable<PlayerData>();
		inputData = e.Reader.ReadSerializable<InputData>();
	}
}
