using System;
using System.Linq;
using UnityEngine;

public class ScInventoryComponent : MonoBehaviour
{
	public ScStructSlot[] slots = new ScStructSlot[8];

	private void Awake()
	{
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i] = new ScStructSlot();
		}
	}

	//Item empilhavel completa os slots do mesmo item, o resto vai para o primeiro slot vazio;
	//false sem mudar nada quando não cabe
	public bool AddInventory(ScStructSlot slot)
	{
		ScStructSlot[] same = Array.FindAll(slots, s => slot.item.isStackable && s.Quantity > 0 && s.Compare(slot));
		ScStructSlot empty = Array.Find(slots, s => s.Quantity == 0);
		int rest = slot.Quantity;
		if (rest > same.Sum(s => s.item.maxStacksize - s.Quantity) && empty == null)
		{
			return false;
		}
		foreach (ScStructSlot s in same)
		{
			int add = Math.Min(rest, s.item.maxStacksize - s.Quantity);
			s.Quantity += add;
			rest -= add;
		}
		if (rest > 0)
		{
			empty.item = slot.item;
			empty.Quantity = rest;
		}
		return true;
	}

	//Retira um do item; o slot fica vazio no 0
	public void RemoveItem(ScStructSlot slot)
	{
		for (int i = 0; i < slots.Length; i++)
		{
			if (slots[i].Quantity > 0 && slots[i].Compare(slot))
			{
				slots[i].Quantity--;
				if (slots[i].Quantity == 0)
				{
					slots[i] = new ScStructSlot();
				}
				return;
			}
		}
	}

	//Abre e fecha a tela do inventario
	public void ToogleInventory()
	{
		ScPlayerController.IsActiveUI = !ScPlayerController.IsActiveUI;
		Sc_Ui_Inventory ui = FindObjectOfType<Sc_Ui_Inventory>();
		ui.panel.SetActive(ScPlayerController.IsActiveUI);
		ui.UpdateSlots();
		Cursor.lockState = ScPlayerController.IsActiveUI ? CursorLockMode.None : CursorLockMode.Locked;
		Cursor.visible = ScPlayerController.IsActiveUI;
	}

	public InventoryData GetData()
	{
		InventoryData data = new InventoryData();
		data.Ids = Array.ConvertAll(slots, s => s.Quantity > 0 ? s.item.ID : -1);
		data.Quantities = Array.ConvertAll(slots, s => s.Quantity);
		return data;
	}
}
