/// <summary>
/// Six hit kinds from Idle to NormalEnemy, valued 0 to 5 by declaration order.
/// </summary>
public enum TypeOfHits { Idle, Dead, Critial, Normal, Dodge, NormalEnemy }
