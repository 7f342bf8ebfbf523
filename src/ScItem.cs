using UnityEngine;

public class ScItem : MonoBehaviour, IInterface_Interact
{
	public ScStructItem itemStruct = new ScStructItem();
	public int dropQuantity = 1;

	public ItemData GetItemData()
	{
		ItemData data = new ItemData(itemStruct.ID);
		data.IdServer = itemStruct.IDSERVER;
		data.Position = transform.position;
		return data;
	}

	//Item fica no mapa para ser coletado: liga o collider, desligado no prefab
	public void ActiveWeapon()
	{
		GetComponent<BoxCollider>().enabled = true;
	}

	//Coloca o item no inventario do player; o server retira o item do mapa
	public void OnInteract(ClientPlayer player)
	{
		ScStructSlot slot = new ScStructSlot();
		slot.item = itemStruct;
		slot.Quantity = dropQuantity;
		player.Inventory.AddInventory(slot);
	}
}
