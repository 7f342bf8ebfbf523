/*
 * An inventory slot: an item description plus a stack quantity.
 */
using UnityEngine;

[System.Serializable]
public class ScStructSlot
{
    /// <summary>
    /// Initialized here, so a newly built slot already has an item for Compare to read.
    /// </summary>
    public ScStructItem item = new ScStructItem();
    public int Quantity;

    /// <summary>
    /// Matches on the item's description fields and linked ScItem only; Quantity, ID, IDSERVER and
    /// Type are ignored, so two stacks of one item with different counts compare equal. Durability
    /// is compared exactly as a float.
    /// </summary>
    public bool Compare(ScStructSlot other)
    {
        if (this.item.name == other.item.name)
        {
            if (this.item.isStackable == other.item.isStackable)
            {
                if (this.item.Thumbnail == other.item.Thumbnail)
                {
                    if (this.item.Description == other.item.Description)
                    {
                        if (this.item.isConsumable == other.item.isConsumable)
                        {
                            if (this.item.maxStacksize == other.item.maxStacksize)
                            {
                                if (this.item.Durability == other.item.Durability)
                                {
                                    if (this.item.item == other.item.item)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }
        return false;
    }

}
