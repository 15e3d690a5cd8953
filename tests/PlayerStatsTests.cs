/*
 * Pushes each stat past its limits through PlayerManager's named coroutines and reads back the
 * values and their displays. Each change is a CustomFloatBool or CustomDoubleBool whose flag picks
 * adding or taking away, as the asserts show. The percent stats share one pattern: overshoot up,
 * overshoot down, then a small add. A new capped stat can therefore join the Stats table.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The caps and floors of PlayerManager's stats, which relics, potions and the tree change by the stat's coroutine name.</summary>
public class PlayerStatsTests : GameTest
{
    /// <summary>
    /// StartCoroutine by name finds the method at run time, so the compiler does not catch a
    /// mistyped stat name.
    /// </summary>
    static void Stat(string Name, float Value, bool IsAdd = true) => PlayerManager.instance.StartCoroutine(Name, new CustomFloatBool(Value, IsAdd));

    [Fact]
    public void PercentStatsStopAtTheirCapsAndFloors()
    {
        ReachLevel(PD.RareUnlockLevel);
        float Rare = DatabaseManager.RarityChanceToDrop[Rarity.Rare];
        Assert.Equal(Rare, PD.RarityChanceToDrop[Rarity.Rare]);

        var Stats = new (string Name, float Cap, float Floor, Func<float> Value)[]
        {
            ("CriticalChance", DatabaseManager.MaxCritChance, 0, () => PD.PlayerCriticalChance),
            ("CriticalMulti", DatabaseManager.MaxCritMulti, 0, () => PD.PlayerCriticalMulti),
            ("GoldFind", DatabaseManager.MaxGoldFind, 0, () => PD.GoldFromSaleIncreases),
            ("RarityFind", DatabaseManager.MaxRarityFind, 0, () => PD.RarityIncreases),
            ("CastSpeed", DatabaseManager.MaxCastSpeed, 1, () => PD.CastSpeed),
        };
        foreach (var S in Stats)
        {
            Stat(S.Name, 100000);
            Assert.Equal(S.Cap, S.Value());
            Stat(S.Name, 200000, false);
            Assert.Equal(S.Floor, S.Value());
            Stat(S.Name, 10);
            // From the floor, adding 10 must land exactly 10 above it; CastSpeed, floored at 1,
            // ends at 11.
            Assert.Equal(S.Floor + 10, S.Value());
        }
        Assert.Contains("Critical Chance: 10%", Text("StatsText"));
        // Rarity find scales the unlocked rarities' drop weights only.
        Assert.Equal(Rare * 1.1f, PD.RarityChanceToDrop[Rarity.Rare], 4);
        Assert.Equal(0, PD.RarityChanceToDrop[Rarity.Epic]);

        Stat("AttackSpeed", 100000);
        // The stored attack speed is a hundred times the animator's AttackSpeed parameter.
        Assert.Equal(DatabaseManager.MaxAttackSpeed * 100, PD.PlayerAttackSpeed);
        Assert.Equal(DatabaseManager.MaxAttackSpeed, Find("Hero").GetComponent<Animator>().GetFloat("AttackSpeed"));
        Stat("AttackSpeed", 200000, false);
        Assert.Equal(10, PD.PlayerAttackSpeed, 3);
        Stat("AttackSpeedFlat", 100);
        Assert.Equal(20, PD.PlayerAttackSpeed, 3);
        Stat("AttackSpeedFlat", 1000, false);
        // The flat part floors at 100, which brings attack speed back to its floor of 10.
        Assert.Equal(100, PD.FlatPlayerAttackSpeed);
        Assert.Equal(10, PD.PlayerAttackSpeed, 3);
    }

    [Fact]
    public void DamageNeverFallsBelowItsStartAndTheAdditiveBelowATenth()
    {
        PlayerManager.instance.StartCoroutine("FlatHeroDamage", new CustomDoubleBool(100, false));
        Assert.Equal(PD.StartingPlayerHeroDamage, PD.FlatHeroDamage);

        Stat("MultiDamage", 50);
        Stat("MultiDamage", 20);
        // The two increases compound: 1.5 × 1.2 = 1.8. Hero damage 3.6 is that times a base of 2.
        Assert.Equal(1.8, PD.PlayerTotalDamageMultiplier, 4);
        Assert.Equal(3.6, PD.PlayerTotalHeroDamage, 4);
        Stat("MultiDamage", 50, false);
        Stat("MultiDamage", 30, false);
        Assert.Equal(1.2, PD.PlayerTotalDamageMultiplier, 4);

        Stat("AddiDamage", 500, false);
        // The additive cut stops at a tenth of the 1.2 reached above, giving 0.12. Click damage
        // 0.24 is that times 2, and the stats line shows it rounded to x0.1.
        Assert.Equal(0.12, PD.PlayerTotalDamageMultiplier, 4);
        Assert.Equal(0.24, PD.PlayerTotalClickDamage, 4);
        Assert.Contains("Damage Multiplier: x0.1", Text("StatsText"));
    }

    [Fact]
    public void GoldStaysBetweenZeroAndItsCap()
    {
        PlayerManager.instance.ChangeGold(-50);
        Assert.Equal(0, PD.PlayerGold);
        Assert.False(PlayerManager.instance.IsHaveEnoughScrapToSpend(1));

        Do("click DropEquipment");
        PD.PlayerGold = DatabaseManager.MaxScrap - 1;
        Do("hold S");
        Do("lclick " + Slot(0));
        // Gold starts one below the cap, and the gain from the slot click is clamped to exactly
        // MaxScrap.
        Assert.Equal(DatabaseManager.MaxScrap, PD.PlayerGold);
        Assert.Equal("Gold: 2B", Text("GoldText"));
    }
}
