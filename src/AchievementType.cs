/// <summary>
/// Achievement kinds; DatabaseManager.AwakeMe sorts achievements by this, then by requirement.
/// </summary>
public enum AchievementType { Level, Card, Relic, Book, World, Kills, Legendary, Resets, KnowledgeLV }
