/*
 * Lets DarkRift's writer and reader carry a Vector3 as three floats.
 */
using DarkRift;
using UnityEngine;

//Vector3 nos pacotes: x, y, z
public static class VectorSerialization
{
	public static void Write(this DarkRiftWriter writer, Vector3 value)
	{
		writer.Write(value.x);
		writer.Write(value.y);
		writer.Write(value.z);
	}

	public static Vector3 ReadVector3(this DarkRiftReader reader)
	{
		// Arguments evaluate left to right, so x, y and z come back in written order.
		return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}
}
