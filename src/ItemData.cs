/*
 * Names an item by its prefab id and the id the server gives it, with its position; GameServer
 * uses prefab id -1 for an empty slot.
 */
using DarkRift;
using UnityEngine;

public struct ItemData : IDarkRiftSerializable
{
	public int IdPrefabItem;
	public int IdServer;
	public Vector3 Position;

	public ItemData(int idPrefabItem)
	{
		IdPrefabItem = idPrefabItem;
	}

	public void Serialize(SerializeEvent e)
	{
		e.Writer.Write(IdPrefabItem);
		e.Writer.Write(IdServer);
		e.Writer.Write(Position);
	}

	public void Deserialize(DeserializeEvent e)
	{
		IdPrefabItem = e.Reader.ReadInt32();
		IdServer = e.Reader.ReadInt32();
		Position = e.Reader.ReadVector3();
	}
}
