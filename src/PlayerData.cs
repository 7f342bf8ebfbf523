/*
 * A player's state as client and server exchange it: the four stats, the item in each equipment
 * slot, and position with facing vectors, read back in the order written.
 */
using DarkRift;
using UnityEngine;

public class PlayerData : IDarkRiftSerializable
{
	/// <summary>
	/// GameServer keeps its own Health and overwrites the one a client sends.
	/// </summary>
	public float Health;
	public float Stamina;
	public float Hydration;
	public float Nutrition;

	/// <summary>
	/// A prefab id of -1 means the slot is empty; GameServer only fires when WeaponEquiped's is not
	/// -1.
	/// </summary>
	public ItemData WeaponEquiped;
	public ItemData WeaponPrimary;
	public ItemData WeaponSecundary;
	public ItemData Colete;
	public ItemData Capacete;
	/// <summary>
	/// Writing a null array fails at its length; GameServer sends five empty items.
	/// </summary>
	public ItemData[] ItemsUtilitarios;

	public Vector3 position;
	public Vector3 rotation;
	public Vector3 forward;
	public Vector3 right;

	public void Serialize(SerializeEvent e)
	{
		e.Writer.Write(Health);
		e.Writer.Write(Stamina);
		e.Writer.Write(Hydration);
		e.Writer.Write(Nutrition);
		e.Writer.Write(WeaponEquiped);
		e.Writer.Write(WeaponPrimary);
		e.Writer.Write(WeaponSecundary);
		e.Writer.Write(Colete);
		e.Writer.Write(Capacete);
		e.Writer.Write(ItemsUtilitarios);
		e.Writer.Write(position);
		e.Writer.Write(rotation);
		e.Writer.Write(forward);
		e.Writer.Write(right);
	}

	public void Deserialize(DeserializeEvent e)
	{
		Health = e.Reader.ReadSingle();
		Stamina = e.Reader.ReadSingle();
		Hydration = e.Reader.ReadSingle();
		Nutrition = e.Reader.ReadSingle();
		WeaponEquiped = e.Reader.ReadSerializable<ItemData>();
		WeaponPrimary = e.Reader.ReadSerializable<ItemData>();
		WeaponSecundary = e.Reader.ReadSerializable<ItemData>();
		Colete = e.Reader.ReadSerializable<ItemData>();
		Capacete = e.Reader.ReadSerializable<ItemData>();
		ItemsUtilitarios = e.Reader.ReadSerializables<ItemData>();
		position = e.Reader.ReadVector3();
		rotation = e.Reader.ReadVector3();
		forward = e.Reader.ReadVector3();
		right = e.Reader.ReadVector3();
	}
}
