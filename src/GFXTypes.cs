/// <summary>
/// Which effect a ParticleSelfer prefab plays: the click burst or the item-use burst.
/// </summary>
public enum GFXTypes { Click, ItemUsing }
