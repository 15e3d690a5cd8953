/*
 * Builds an equipment item whose power comes from a list of rolled modifiers. The constructor
 * links the relic to its parent Item, then rolls a rarity by weight and as many distinct mods as
 * that rarity allows, always starting with AddiDamage. Later rarity changes add mods to, or drop
 * mods from, the end of the list to match the new count, and value rerolls keep the same set of
 * mods. ApplyModsStats and RemoveModsStats send each mod to PlayerManager as a named coroutine;
 * ItemSelfer calls them in pairs around equipment changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Relic : Item
{
    public int RelicLevel;
    
    /// <summary>
    /// Parent Item kept in step: when it is present, each rarity change below is copied to it.
    /// </summary>
    private Item MyRealFather;

    public EquipmentType EQType;

    /// <summary>
    /// After a full reroll the first entry is AddiDamage; rarity changes only add or remove entries
    /// at the end.
    /// </summary>
    public List<RealMod> MyMods = new List<RealMod>();

    public Relic(Item MyFather, int level, EquipmentType eqType)
    {
        RelicLevel = level;
        EQType = eqType;

        if (MyFather != null)
        {
            // The parent's name is overwritten with the equipment type's name before it is copied.
            // The copied rarity is replaced straight away by the reroll.
            MyFather.ItemName = eqType.ToString();

            MyRealFather = MyFather;
            ItemName = MyFather.ItemName;
            IsStackable = MyFather.IsStackable;
            ItemRarity = MyFather.ItemRarity;
        }

        // A null MyFather leaves MyRealFather null, and the rarity copies then skip it.
        RerollRarityAndMods();
    }

    public void RerollRarityAndMods()
    {
        // Reroll the ItemRarity
        float MyRarityRandomValue = UnityEngine.Random.Range(1f, playerData.instance.RarityChanceToDrop.Values.Sum());
        // Weighted pick over RarityChanceToDrop in enum order. With weights 60, 30 and 10 for
        // rarities 0, 1 and 2, a roll of 75 passes 60 and stops at the running total of 90, giving
        // rarity 1. Every rarity from 0 to Count - 1 must be a key.
        float MyRarityCountingVariable = 0;
        for (int i = 0; i < playerData.instance.RarityChanceToDrop.Count; i++)
        {
            MyRarityCountingVariable += playerData.instance.RarityChanceToDrop[(Rarity)i];

            if (MyRarityRandomValue <= MyRarityCountingVariable)
            {
                ItemRarity = (Rarity)i;
                break;
            }
        }

        if (MyRealFather != null) MyRealFather.ItemRarity = ItemRarity;

        // Reroll the Mods and their Amount
        GainNewModsAndRemoveCurrent();
    }

    public void GainNewModsAndRemoveCurrent()
    {
        List<Mod> ChosenMods = new List<Mod>();
        MyMods = new List<RealMod>();

        // The list is rebuilt from scratch. AddiDamage always comes first and counts toward the
        // rarity's total, so a count of 3 adds two random mods.
        ChosenMods.Add(DatabaseManager.ModsDict["AddiDamage"]);

        for (int i = 0; i < (DatabaseManager.NumberOfModsPerRarity[ItemRarity] - 1); i++)
        {
            int x = UnityEngine.Random.Range(0, DatabaseManager.ModsDict.Count);
            Mod MyMod = DatabaseManager.ModsDict[DatabaseManager.ModsNames[x]];

            // Draws again until a mod not yet chosen comes up. The rarity's count must not exceed
            // the number of mods in ModsDict, or this loop cannot end. ModsNames is indexed over
            // the same range as ModsDict.
            while (ChosenMods.Contains(MyMod))
            {
                x = UnityEngine.Random.Range(0, DatabaseManager.ModsDict.Count);
                MyMod = DatabaseManager.ModsDict[DatabaseManager.ModsNames[x]];
            }

            ChosenMods.Add(MyMod);
        }

        for (int i = 0; i < ChosenMods.Count; i++)
        {
            MyMods.Add(new RealMod(ChosenMods[i], RelicLevel));
        }
    }

    private void AddASingleMod()
    {
        // Looks up the current mods by name to avoid duplicates, then appends one new mod rolled
        // at RelicLevel.
        List<Mod> ChosenMods = new List<Mod>();

        for (int i = 0; i < MyMods.Count; i++)
        {
            ChosenMods.Add(DatabaseManager.ModsDict[MyMods[i].TheMod.ModFunctionName]);
        }

        int x = UnityEngine.Random.Range(0, DatabaseManager.ModsDict.Count);
        Mod MyMod = DatabaseManager.ModsDict[DatabaseManager.ModsNames[x]];

        while (ChosenMods.Contains(MyMod))
        {
            x = UnityEngine.Random.Range(0, DatabaseManager.ModsDict.Count);
            MyMod = DatabaseManager.ModsDict[DatabaseManager.ModsNames[x]];
        }

        MyMods.Add(new RealMod(MyMod, RelicLevel));
    }

    private void RemoveLastAddedMod()
    {
        // Removes from the end, so after a full reroll AddiDamage, at the front, is dropped last.
        MyMods.RemoveAt(MyMods.Count - 1);
    }

    public void ChangeRarityToRandomOne()
    {
        // Reroll the ItemRarity
        float MyRarityRandomValue = UnityEngine.Random.Range(1f, playerData.instance.RarityChanceToDrop.Values.Sum());
        float MyRarityCountingVariable = 0;
        // Same weighted pick as RerollRarityAndMods, but the existing mods are kept and only their
        // number is adjusted.
        Rarity OldRarity = ItemRarity;
        for (int i = 0; i < playerData.instance.RarityChanceToDrop.Count; i++)
        {
            MyRarityCountingVariable += playerData.instance.RarityChanceToDrop[(Rarity)i];

            if (MyRarityRandomValue <= MyRarityCountingVariable)
            {
                ItemRarity = (Rarity)i;
                break;
            }
        }

        if (MyRealFather != null) MyRealFather.ItemRarity = ItemRarity;

        DoTheMathForChangingRarity(OldRarity, ItemRarity);
    }

    public void ChangeRarityToASpecificOne(Rarity WhichRarity)
    {
        Rarity OldRarity = ItemRarity;
        ItemRarity = WhichRarity;

        if (MyRealFather != null) MyRealFather.ItemRarity = ItemRarity;

        DoTheMathForChangingRarity(OldRarity, WhichRarity);
    }

    private void DoTheMathForChangingRarity(Rarity OldRarity, Rarity NewRarity)
    {
        // Compares mod counts, not rarities. Going from a count of 3 to 5 adds two new mods, going
        // from 5 to 3 drops the last two, and equal counts change nothing. NewRarity equals
        // ItemRarity at both call sites.
        if (DatabaseManager.NumberOfModsPerRarity[OldRarity] > DatabaseManager.NumberOfModsPerRarity[ItemRarity])
        {
            for (int i = 0; i < (DatabaseManager.NumberOfModsPerRarity[OldRarity] - DatabaseManager.NumberOfModsPerRarity[ItemRarity]); i++)
            {
                RemoveLastAddedMod();
            }
        }
        else if (DatabaseManager.NumberOfModsPerRarity[OldRarity] < DatabaseManager.NumberOfModsPerRarity[ItemRarity])
        {
            for (int i = 0; i < (DatabaseManager.NumberOfModsPerRarity[ItemRarity] - DatabaseManager.NumberOfModsPerRarity[OldRarity]); i++)
            {
                AddASingleMod();
            }
        }
    }

    public void ChangeALLValuesInsideRange()
    {
        // Rerolls each mod's value at the current RelicLevel and keeps the same mods.
        for (int i = 0; i < MyMods.Count; i++)
        {
            if (!MyMods[i].TheMod.IsDoubleValue)
            {
                MyMods[i].GetARandomFloatValue();
            }
            else
            {
                MyMods[i].GetARandomDoubleValue();
            }
        }
    }

    public void ApplyModsStats()
    {
        // Each non-void mod starts the PlayerManager coroutine named by its ModFunctionName,
        // carrying its value and true to add the stat. RemoveModsStats sends false instead, so a
        // pair cancels out when the same values are sent both times.
        for (int i = 0; i < MyMods.Count; i++)
        {
            if (MyMods[i].TheMod.IsVoid)
            {
                continue;
            }
            else
            {
                if (!MyMods[i].TheMod.IsDoubleValue)
                {
                    // Float mods send CustomFloatBool and double mods send CustomDoubleBool, so
                    // each coroutine must accept the matching payload.
                    PlayerManager.instance.StartCoroutine(MyMods[i].TheMod.ModFunctionName, new CustomFloatBool(MyMods[i].TheFloatValue, true));
                }
                else
                {
                    PlayerManager.instance.StartCoroutine(MyMods[i].TheMod.ModFunctionName, new CustomDoubleBool(MyMods[i].TheDoubleValue, true));
                }
            }
        }
    }

    public void RemoveModsStats()
    {
        // Mirror of ApplyModsStats with false, skipping the same void mods.
        for (int i = 0; i < MyMods.Count; i++)
        {
            if (MyMods[i].TheMod.IsVoid)
            {
                continue;
            }
            else
            {
                if (!MyMods[i].TheMod.IsDoubleValue)
                {
                    PlayerManager.instance.StartCoroutine(MyMods[i].TheMod.ModFunctionName, new CustomFloatBool(MyMods[i].TheFloatValue, false));
                }
                else
                {
                    PlayerManager.instance.StartCoroutine(MyMods[i].TheMod.ModFunctionName, new CustomDoubleBool(MyMods[i].TheDoubleValue, false));
                }
            }
        }
    }
}
