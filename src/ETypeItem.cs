/// <summary>
/// Kind of an item; Play's scene gives weapons, equippables, a bag and a consumable.
/// </summary>
public enum ETypeItem
{
	BAG,
	WEAPON,
	EQUIPPABLE,
	CONSUMABLE,
	OTHER
}
