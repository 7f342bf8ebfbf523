/*
 * Serializable description of an inventory item; the constructor fills placeholder text, stacking
 * up to 4, no thumbnail and no linked ScItem.
 */
using UnityEngine;

[System.Serializable]
public class ScStructItem
{
    /// <summary>
    /// Server instance id, matched against server item lists, while ID picks the prefab from the
    /// loaded weapon list.
    /// </summary>
    [SerializeField]
    public int IDSERVER;
    [SerializeField]
    public int ID;
    [SerializeField]
    public ETypeItem Type;
    [SerializeField]
    public string name;
    [SerializeField]
    public bool isStackable;
    [SerializeField]
    public Sprite Thumbnail;
    [SerializeField]
    public string Description;
    [SerializeField]
    public bool isConsumable;
    [SerializeField]
    public int maxStacksize;
    [SerializeField]
    public float Durability;
    [SerializeField]
    public ScItem item;

    public ScStructItem()
    {
        this.name = "NONE";
        this.isStackable = true;
        this.Thumbnail = null;
        this.Description = "NONE";
        this.isConsumable = true;
        this.maxStacksize = 4;
        this.Durability = 0;
        this.item = null;
    }
}
