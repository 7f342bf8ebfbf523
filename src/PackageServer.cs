/*
 * What the server sends: every in-game player's data, the map's items and bullets, and the ids of
 * players, items and bullets removed since that client's last package. Every array starts empty,
 * so a package filled only in part still writes and reads.
 */
using DarkRift;

public class PackageServer : IDarkRiftSerializable
{
	public ServerPlayerData[] ServerPlayerDatas = { };
	public ItemData[] itensMap = { };
	public ushort[] DespawPlayer = { };
	public int[] DespawItens = { };
	public BulletData[] bullets = { };
	public int[] DespawBullets = { };

	public void Serialize(SerializeEvent e)
	{
		e.Writer.Write(ServerPlayerDatas);
		e.Writer.Write(itensMap);
		e.Writer.Write(DespawPlayer);
		e.Writer.Write(DespawItens);
		e.Writer.Write(bullets);
		e.Writer.Write(DespawBullets);
	}

	public void Deserialize(DeserializeEvent e)
	{
		ServerPlayerDatas = e.Reader.ReadSerializables<ServerPlayerData>();
		itensMap = e.Reader.ReadSerializables<ItemData>();
		DespawPlayer = e.Reader.ReadUInt16s();
		DespawItens = e.Reader.ReadInt32s();
		bullets = e.Reader.ReadSerializables<BulletData>();
		DespawBullets = e.Reader.ReadInt32s();
	}
}
