/// <summary>
/// Something a player acts on; ScItem adds itself to that player's inventory.
/// </summary>
public interface IInterface_Interact
{
	void OnInteract(ClientPlayer player);
}
