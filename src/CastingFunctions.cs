/// <summary>
/// Resources generator rewards, 0 to 5 in the order CastingManager's index branches read them.
/// </summary>
public enum CastingFunctions { Damage, Potion, Equipment, Book, World, Gold }
