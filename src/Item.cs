/*
 * Serializable record of an item's name, main type, rarity and stackability, with an empty virtual
 * UseItem.
 */
using System;
[Serializable]
public class Item
{
    public string ItemName;
    public ItemMainType ItemType;
    public bool IsStackable;
    public Rarity ItemRarity;

    public Item() { }

    public Item(string Name, ItemMainType itemType, Rarity itemRarity = Rarity.Normal)
    {
        ItemName = Name;
        ItemType = itemType;
        ItemRarity = itemRarity;

        // Only currency becomes stackable; other types keep the default false.
        if(ItemType == ItemMainType.Currency)
            IsStackable = true;
    }

    public virtual void UseItem()
    {

    }
}
