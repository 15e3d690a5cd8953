/// <summary>
/// Item rarity, in the order the drop tables, card slots and rarity loops index it (0 to 3).
/// </summary>
public enum Rarity { Normal, Rare, Epic, Legendary }
