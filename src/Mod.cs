using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset that defines one relic modifier kind. ModFunctionName is also the name of the
/// PlayerManager coroutine that applies it.
/// </summary>
[CreateAssetMenu]
public class Mod : ScriptableObject
{
    public string ModFunctionName;
    [Header("Example +50% STR >> +#VALUE#% STR")]
    public string ModDisplayName;
    public int RoundToNearest;
    public bool IsDoubleValue;
    public bool IsVoid;

    /// <summary>
    /// Keyed by level step, for example 10, 20, 30, each holding the min and max roll range for
    /// that step.
    /// </summary>
    public Dictionary<int, CustomFloatFloat> ModValues = new Dictionary<int, CustomFloatFloat>();

    // This value is between 1 and 100. One Mod will add 1, so a high int means a high chance. That chance will depended on all mods of the same rarity
    public float WeightChance;
    public Rarity RelatedRarity;
}

[Serializable]
public class SerMod
{
    public string ModFunctionName;
    [Header("Example +50% STR >> +#VALUE#% STR")]
    public string ModDisplayName;
    public int RoundToNearest;
    public bool IsDoubleValue;
    public bool IsVoid;

    public Dictionary<int, CustomFloatFloat> ModValues = new Dictionary<int, CustomFloatFloat>();

    // This value is between 1 and 100. One Mod will add 1, so a high int means a high chance. That chance will depended on all mods of the same rarity
    public float WeightChance;
    public Rarity RelatedRarity;

    public SerMod(Mod mod)
    {
        ModFunctionName = mod.ModFunctionName;
        ModDisplayName = mod.ModDisplayName;
        RoundToNearest = mod.RoundToNearest;
        IsDoubleValue = mod.IsDoubleValue;
        IsVoid = mod.IsVoid;
        // The dictionary is copied so the relic's ranges are kept apart from the asset's, but the
        // CustomFloatFloat entries themselves are shared.
        ModValues = new Dictionary<int, CustomFloatFloat>(mod.ModValues);
        WeightChance = mod.WeightChance;
        RelatedRarity = mod.RelatedRarity;
    }
}

[Serializable]
public class CustomFloatFloat
{
    public float Minimum;
    public float Maximum;

    public CustomFloatFloat(float first, float second)
    {
        Minimum = first;
        Maximum = second;
    }
}
