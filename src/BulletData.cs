/*
 * A server-sent bullet: its id then its position, written and read in that order.
 */
using DarkRift;
using UnityEngine;

public class BulletData : IDarkRiftSerializable
{
	public int id;
	public Vector3 position;

	public void Serialize(SerializeEvent e)
	{
		e.Writer.Write(id);
		e.Writer.Write(position);
	}

	public void Deserialize(DeserializeEvent e)
	{
		id = e.Reader.ReadInt32();
		position = e.Reader.ReadVector3();
	}
}
