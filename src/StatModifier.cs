/// <summary>
/// Four modifier kinds, Raw, Click, Multi and Addi, valued 0 to 3 by declaration order.
/// </summary>
public enum StatModifier { Raw, Click, Multi, Addi }
