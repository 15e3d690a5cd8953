/// <summary>
/// Relic slot, 0 to 4; the name is also the relic's item name and its ItemsIcons folder.
/// </summary>
public enum EquipmentType { Helmet, Chest, Gloves, Boots, Ring }
