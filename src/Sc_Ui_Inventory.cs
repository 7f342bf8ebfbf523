/*
 * Copies the local player's inventory into the images, showing only slots with quantity above
 * zero; playerGame must hold at least as many slots as there are images.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sc_Ui_Inventory : MonoBehaviour
{
	public GameObject panel;
	public Image[] slots;

	//Mostra o inventario do player local nos slots
	public void UpdateSlots()
	{
		ScInventoryComponent inventory = ConnectionManager.Instance.playerGame.GetComponent<ScInventoryComponent>();
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].sprite = inventory.slots[i].item.Thumbnail;
			slots[i].enabled = inventory.slots[i].Quantity > 0;
		}
	}
}
