/// <summary>
/// The main panels the menu buttons open (UIManager.MainUIButtonsPresses takes the value as an int).
/// </summary>
public enum MenuEnum { Inventory, Stats, Merchant, Worlds, KnowledgeTree, Achievements, Options }
