/*
 * One player's inputs for a frame, sent to the server inside PackageClient and returned for every
 * player inside ServerPlayerData.
 */
using DarkRift;
using UnityEngine;

public struct InputData : IDarkRiftSerializable
{
	public ushort Id;
	public float Horizontal;
	public float Vertical;
	public float AnguloAim;
	/// <summary>
	/// Sent as three floats by VectorSerialization.
	/// </summary>
	public Vector3 MouseXY;
	public bool IsInventory;
	public bool IsSwitch;
	public bool IsInteract;
	public bool IsFire;
	public bool IsAiming;
	public bool IsJump;
	public bool IsRun;
	public bool IsCrouching;
	public bool IsGround;
	/// <summary>
	/// GameServer sets IsDead for each player whose health is at or below 0.
	/// </summary>
	public bool IsDead;

	/// <summary>
	/// The reader has no field markers, so Deserialize must read in exactly this order; adding or
	/// moving a field means changing both methods.
	/// </summary>
	public void Serialize(SerializeEvent e)
	{
		e.Writer.Write(Id);
		e.Writer.Write(Horizontal);
		e.Writer.Write(Vertical);
		e.Writer.Write(AnguloAim);
		e.Writer.Write(MouseXY);
		e.Writer.Write(IsInventory);
		e.Writer.Write(IsSwitch);
		e.Writer.Write(IsInteract);
		e.Writer.Write(IsFire);
		e.Writer.Write(IsAiming);
		e.Writer.Write(IsJump);
		e.Writer.Write(IsRun);
		e.Writer.Write(IsCrouching);
		e.Writer.Write(IsGround);
		e.Writer.Write(IsDead);
	}

	public void Deserialize(DeserializeEvent e)
	{
		Id = e.Reader.ReadUInt16();
		Horizontal = e.Reader.ReadSingle();
		Vertical = e.Reader.ReadSingle();
		AnguloAim = e.Reader.ReadSingle();
		MouseXY = e.Reader.ReadVector3();
		IsInventory = e.Reader.ReadBoolean();
		IsSwitch = e.Reader.ReadBoolean();
		IsInteract = e.Reader.ReadBoolean();
		IsFire = e.Reader.ReadBoolean();
		IsAiming = e.Reader.ReadBoolean();
		IsJump = e.Reader.ReadBoolean();
		IsRun = e.Reader.ReadBoolean();
		IsCrouching = e.Reader.ReadBoolean();
		IsGround = e.Reader.ReadBoolean();
		IsDead = e.Reader.ReadBoolean();
	}
}
