/*
 * Models a potion-style card item whose hero and click damage come from random multipliers and a
 * weighted random rarity. The constructor copies name, stack flag and rarity from a parent Item.
 * It then rolls both multipliers and a rarity, and each of those steps recomputes the stats
 * through SetStatsValues. Damage reads the card's own ItemRarity while the percentages read the
 * parent's, so every rarity change writes to both. Using the card adds its flat damage through
 * PlayerManager coroutines, and the range methods build display text for the span a roll can land
 * in.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Card : Item {

    public double CardHeroDamage;
    public double CardClickDamage;
    public int CardLevel;

    public float CardHeroDamageMultiplier;
    public float CardClickDamageMultiplier;

    /// <summary>
    /// Parent item passed to the constructor; its ItemRarity feeds the percentage values, and the
    /// rarity-changing methods keep it equal to this card's ItemRarity.
    /// </summary>
    Item MyRealFather;

    public float ClickPercentage;
    public float HeroPercentage;

    /// <summary>
    /// Snapshot of the player's potion damage multiplier taken in SetStatsValues; the
    /// non-percentage range text multiplies by it, so it holds the value from the last recompute.
    /// </summary>
    public double MultiplierOfEndGamePotionGained;

    public Card(int level, Item MyFather) {
        CardLevel = level;
        if (MyFather != null) {
            // The parent is renamed before its name is copied, so both the parent and this card
            // end up named Potion.
            MyFather.ItemName = "Potion";
            MyRealFather = MyFather;
            ItemName = MyFather.ItemName;
            IsStackable = MyFather.IsStackable;
            ItemRarity = MyFather.ItemRarity;
        }
       
        // Multipliers are rolled before rarity; both calls recompute stats, and the last recompute
        // uses the rolled rarity.
        ChangeMultiplier();
        
        ChangeRarityToRandomOne();
        SetStatsValues();
    }

    public override void UseItem() {
        // Counts the use and runs the achievement checks before the damage coroutines start.
        playerData.instance.HowManyPotionUsed++;
        AchievementManager.instance.CheckForAchievements();


        // the damage from cards is FLAT
        PlayerManager.instance.StartCoroutine("FlatHeroDamage", new CustomDoubleBool(CardHeroDamage, true));
        PlayerManager.instance.StartCoroutine("FlatClickDamage", new CustomDoubleBool(CardClickDamage, true));

    }
    public void SetStatsValues() {
        CardHeroDamage = DatabaseManager.HeroDamageOfCard(CardLevel, CardHeroDamageMultiplier, ItemRarity, false);
        CardClickDamage = DatabaseManager.ClickDamageOfCard(CardLevel, CardClickDamageMultiplier, ItemRarity, false) ;
        MultiplierOfEndGamePotionGained = playerData.instance.PotionsDamageMultiplier;

        // For a multiplier of 1.2 and a rarity multiplier of 1.5 this gives 100 × 1.2 × 1.5 = 180;
        // the lookup uses the parent's rarity, which must match ItemRarity.
        HeroPercentage = 100f * CardHeroDamageMultiplier * DatabaseManager.RarityMulipliers[MyRealFather.ItemRarity];
        ClickPercentage = 100f * CardClickDamageMultiplier * DatabaseManager.RarityMulipliers[MyRealFather.ItemRarity];



    }
    /// <summary>
    /// Returns "(low - high)" text for the hero stat across the lowest and highest possible
    /// multipliers. In percentage mode the card level plays no part. Otherwise the damage is scaled
    /// by the player's total multiplier and the stored potion multiplier, then formatted with
    /// number suffixes.
    /// </summary>
    public string GetHeroRanges(bool IsPercentage) {
        string Text = string.Empty;
        
        if (IsPercentage) {
            float Lowest = (100f * DatabaseManager.LowestCardMulti * DatabaseManager.RarityMulipliers[MyRealFather.ItemRarity]);
            float Higher = (100f * DatabaseManager.HighestCardMulti * DatabaseManager.RarityMulipliers[MyRealFather.ItemRarity]);

            string TextLowest = Lowest.ToString("0") + "%";
            string TextHigher = Higher.ToString("0") + "%";

            Text = "(" + TextLowest + " - " + TextHigher + ")";
        } else {

            string TextLowest = FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(DatabaseManager.HeroDamageOfCard(CardLevel, DatabaseManager.LowestCardMulti, ItemRarity, true) * playerData.instance.PlayerTotalDamageMultiplier * MultiplierOfEndGamePotionGained);
            string TextHigher = FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(DatabaseManager.HeroDamageOfCard(CardLevel, DatabaseManager.HighestCardMulti, ItemRarity, true) * playerData.instance.PlayerTotalDamageMultiplier * MultiplierOfEndGamePotionGained);

            Text = "(" + TextLowest + " - " + TextHigher + ")";
       }

        return Text;
    }
    /// <summary>
    /// Same as GetHeroRanges but built from the click damage formula.
    /// </summary>
    public string GetClickRanges(bool IsPercentage) {
        string Text = string.Empty;
        
        if (IsPercentage) {
            float Lowest = (100f * DatabaseManager.LowestCardMulti * DatabaseManager.RarityMulipliers[MyRealFather.ItemRarity]);
            float Higher = (100f * DatabaseManager.HighestCardMulti * DatabaseManager.RarityMulipliers[MyRealFather.ItemRarity]);

            string TextLowest = Lowest.ToString("0") + "%";
            string TextHigher = Higher.ToString("0") + "%";

            Text = "(" + TextLowest + " - " + TextHigher + ")";
        } else {

            string TextLowest = FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(DatabaseManager.ClickDamageOfCard(CardLevel, DatabaseManager.LowestCardMulti, ItemRarity, true) * playerData.instance.PlayerTotalDamageMultiplier * MultiplierOfEndGamePotionGained);
            string TextHigher = FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(DatabaseManager.ClickDamageOfCard(CardLevel, DatabaseManager.HighestCardMulti, ItemRarity, true) * playerData.instance.PlayerTotalDamageMultiplier * MultiplierOfEndGamePotionGained);

            Text = "(" + TextLowest + " - " + TextHigher + ")";
        }

        return Text;
    }

    public void ChangeMultiplier() {
        // Float Random.Range, so any value between the two bounds; hero and click multipliers are
        // rolled independently.
        CardHeroDamageMultiplier = Random.Range(DatabaseManager.LowestCardMulti, DatabaseManager.HighestCardMulti);

        CardClickDamageMultiplier = Random.Range(DatabaseManager.LowestCardMulti, DatabaseManager.HighestCardMulti);

        SetStatsValues();
    }
    public void ChangeRarityToRandomOne() {
        // Weighted pick: with weights 60, 30 and 10 the sum is 100, and a roll of 75 passes 60 and
        // stops at 90, selecting index 1. The loop indexes the dictionary by (Rarity)0 up to
        // Count-1, so its keys must be those consecutive values.
        float RandomNumber = Random.Range(1f, playerData.instance.RarityChanceToDrop.Values.Sum());
        float TempSum = 0f;
        for (int i = 0; i < playerData.instance.RarityChanceToDrop.Count; i++) {
            TempSum += playerData.instance.RarityChanceToDrop[(Rarity)i];
            if (RandomNumber <= TempSum) {
                ItemRarity = (Rarity)i;
            }
            if (RandomNumber <= TempSum) {
                break;
            }
        }

        // Copied to the parent before recomputing so the percentages use the new rarity.
        MyRealFather.ItemRarity = ItemRarity;
        SetStatsValues();
    }

    /// <summary>
    /// Sets a fixed rarity, syncs the parent and recomputes stats; the rolled multipliers are kept.
    /// </summary>
    public void ChangeRarityToASpecificOne(Rarity WhichRarity) {
        ItemRarity = WhichRarity;
        MyRealFather.ItemRarity = ItemRarity;
        SetStatsValues();
    }
}
