/*
 * Turns a Mod template into one rolled modifier for a relic of a given level. The constructor
 * copies the template into a SerMod and rolls either a float value from the level's ModValues
 * range or a double damage value from the card multiplier range. Both rolls set ValueMultiplier
 * and fill the display text by replacing #VALUE#. Relic rerolls values through the two Get
 * methods, and GetValueRanges rebuilds the possible range for tooltips using the same level-to-key
 * rule.
 */
using System;
using UnityEngine;

[Serializable]
public class RealMod
{
    public SerMod TheMod;
    public int TheLevel;
    /// <summary>
    /// TheFloatValue holds the rolled value for float mods and the rolled card multiplier for
    /// double mods. TheDoubleValue is set only for the two flat damage mods.
    /// </summary>
    public float TheFloatValue;
    public double TheDoubleValue;
    public string ModDisplayCorrected;

    /// <summary>
    /// Shows where the roll sits in its range: for float mods, the roll divided by the range
    /// minimum; for double mods, 1 plus the roll over the sum of the multiplier bounds.
    /// </summary>
    public double ValueMultiplier;

    public RealMod(Mod myMod, int Level)
    {
        TheMod = new SerMod(myMod);
        TheLevel = Level;

        if (TheMod.IsDoubleValue)
        {
            GetARandomDoubleValue();
        }
        else
        {
            GetARandomFloatValue();
        }
    }

    public void GetARandomDoubleValue()
    {
        // Void mods get no value and no display text.
        if (TheMod.IsVoid)
        {
            return;
        }

        // The roll is rounded to two decimals. A roll exactly midway between the two bounds gives
        // ValueMultiplier 1 + 0.5 = 1.5.
        double RandomMultiplier = UnityEngine.Random.Range(DatabaseManager.LowestCardMulti, DatabaseManager.HighestCardMulti);
        TheFloatValue = (float)Math.Round(RandomMultiplier, 2);
        ValueMultiplier = 1 + (TheFloatValue / (DatabaseManager.LowestCardMulti + DatabaseManager.HighestCardMulti));

        // Any other double-valued mod keeps its previous TheDoubleValue.
        if (TheMod.ModFunctionName == "FlatClickDamage")
        {
            TheDoubleValue = DatabaseManager.ClickDamageOfRelic(TheLevel, TheFloatValue);
        }
        else if (TheMod.ModFunctionName == "FlatHeroDamage")
        {
            TheDoubleValue = DatabaseManager.HeroDamageOfRelic(TheLevel, TheFloatValue);
        }

        // The stored value leaves out PlayerTotalDamageMultiplier and only the text includes it,
        // which lets UpdateDamageCorrectedValueBecauseOfMulti redo the text when the multiplier
        // changes.
        string ValueAsString = FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(TheDoubleValue * playerData.instance.PlayerTotalDamageMultiplier);
        ModDisplayCorrected = TheMod.ModDisplayName.Replace("#VALUE#", ValueAsString);
    }

    // We don't save the Values + Multi(cause multi will change). We do the math for the value here
    public void UpdateDamageCorrectedValueBecauseOfMulti()
    {
        // Only the two flat damage mods carry the multiplier in their text, so all other mods are
        // left untouched.
        if (TheMod.ModFunctionName == "FlatClickDamage" || TheMod.ModFunctionName == "FlatHeroDamage")
        {
            string ValueAsString = FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(TheDoubleValue * playerData.instance.PlayerTotalDamageMultiplier);
            ModDisplayCorrected = TheMod.ModDisplayName.Replace("#VALUE#", ValueAsString);
        }
    }

    public void GetARandomFloatValue()
    {
        if (TheMod.IsVoid)
        {
            return;
        }

        // ModValues keys are level steps: the key is the highest step not above TheLevel, or 10
        // when the level is below 10. For ordinary mods the steps run 10, 20 and so on up to
        // MaxLevelForStats, so level 37 uses key 30.
        int ModValueKeyName = 10;
        int Maximum = DatabaseManager.MaxLevelForStats;

        if (TheMod.ModFunctionName == "AddiDamage")
        {
            Maximum = 1000;
            int ScalingInt = 10;
            // For AddiDamage the step grows by 10 up to 100, then by 1 up to 1000, because the
            // step changes once i reaches 100. Level 95 uses key 90, and level 153 uses key 153.
            for (int i = 10; i <= Maximum; i += ScalingInt)
            {
                if (i >= 100)
                {
                    ScalingInt = 1;
                }

                if (i <= TheLevel)
                {
                    ModValueKeyName = i;
                }
                else
                {
                    break;
                }
            }
        }
        else
        {
            for (int i = 10; i <= Maximum; i += 10)
            {
                if (i <= TheLevel)
                {
                    ModValueKeyName = i;
                }
                else
                {
                    break;
                }
            }
        }

        // Float Random.Range can return either bound, and the result is rounded to RoundToNearest
        // decimal places. With a range of 4 to 8 and a roll of 6, ValueMultiplier below is 6 / 4 =
        // 1.5.
        float RandomValue = UnityEngine.Random.Range(TheMod.ModValues[ModValueKeyName].Minimum, TheMod.ModValues[ModValueKeyName].Maximum);
        TheFloatValue = (float)Math.Round(RandomValue, TheMod.RoundToNearest);
        ValueMultiplier = TheFloatValue / TheMod.ModValues[ModValueKeyName].Minimum;
        ModDisplayCorrected = TheMod.ModDisplayName.Replace("#VALUE#", TheFloatValue.ToString());
    }

    /// <summary>
    /// Returns "(low - high)" for the tooltip, or an empty string for void mods. The key search
    /// repeats the one in GetARandomFloatValue and must stay in step with it.
    /// </summary>
    public string GetValueRanges()
    {
        if (TheMod.IsVoid)
        {
            return string.Empty;
        }

        int ModValueKeyName = 10;
        int Maximum = DatabaseManager.MaxLevelForStats;

        if (TheMod.ModFunctionName == "AddiDamage")
        {
            Maximum = 1000;
            int ScalingInt = 10;
            for (int i = 10; i <= Maximum; i += ScalingInt)
            {
                if (i >= 100)
                {
                    ScalingInt = 1;
                }

                if (i <= TheLevel)
                {
                    ModValueKeyName = i;
                }
                else
                {
                    break;
                }
            }
        }
        else
        {
            for (int i = 10; i <= Maximum; i += 10)
            {
                if (i <= TheLevel)
                {
                    ModValueKeyName = i;
                }
                else
                {
                    break;
                }
            }
        }

        string TextLowest = string.Empty;
        string TextHigher = string.Empty;

        // Flat damage ranges come from the relic damage formula at both card multiplier bounds,
        // scaled by the current damage multiplier just like the rolled value's text.
        if (TheMod.ModFunctionName == "FlatClickDamage")
        {
            TextLowest = FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(DatabaseManager.ClickDamageOfRelic(TheLevel, DatabaseManager.LowestCardMulti) * playerData.instance.PlayerTotalDamageMultiplier);
            TextHigher = FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(DatabaseManager.ClickDamageOfRelic(TheLevel, DatabaseManager.HighestCardMulti) * playerData.instance.PlayerTotalDamageMultiplier);
        }
        else if (TheMod.ModFunctionName == "FlatHeroDamage")
        {
            TextLowest = FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(DatabaseManager.HeroDamageOfRelic(TheLevel, DatabaseManager.LowestCardMulti) * playerData.instance.PlayerTotalDamageMultiplier);
            TextHigher = FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(DatabaseManager.HeroDamageOfRelic(TheLevel, DatabaseManager.HighestCardMulti) * playerData.instance.PlayerTotalDamageMultiplier);
        }
        else
        {
            // Other mods show the table bounds rounded like a roll: 4.256 and 8.1 with
            // RoundToNearest 1 give "(4.3 - 8.1)".
            float First = (float)Math.Round(TheMod.ModValues[ModValueKeyName].Minimum, TheMod.RoundToNearest);
            float Second = (float)Math.Round(TheMod.ModValues[ModValueKeyName].Maximum, TheMod.RoundToNearest);

            TextLowest = First.ToString();
            TextHigher = Second.ToString();
        }

        return "(" + TextLowest + " - " + TextHigher + ")";
    }
}
