/*
 * Bundles the client's inputs, player state and inventory into one message tagged
 * GamePackageClient and sent as Unreliable; playerData and inventoryData must be set first, since
 * writing calls their Serialize.
 */
using DarkRift;

public class PackageClient : IDarkRiftSerializable
{
	public InputData inputData;
	public PlayerData playerData;
	public InventoryData inventoryData;

	//Envia o pacote do player para o server
	public void SendPackageClient()
	{
		using (Message m = Message.Create((ushort)Tags.GamePackageClient, this))
		{
			ConnectionManager.Instance.Client.SendMessage(m, SendMode.Unreliable);
		}
	}

	public void Serialize(SerializeEvent e)
	{
		e.Writer.Write(inputData);
		e.Writer.Write(playerData);
		e.Writer.Write(inventoryData);
	}

	public void Deserialize(DeserializeEvent e)
	{
		inputData = e.Reader.ReadSerializable<InputData>();
		playerData = e.Reader.ReadSerializable<PlayerData>();
		inventoryData = e.Reader.ReadSerializable<InventoryData>();
	}
}
