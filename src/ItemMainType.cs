/// <summary>
/// Broad item kinds; DatabaseManager builds each of the seven books as a Currency item.
/// </summary>
public enum ItemMainType { Card, Relic, World, Currency }
