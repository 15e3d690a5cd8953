using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's table of rules and numbers. It sits on the ManagerOfTheGame object, whose Awake
/// calls AwakeMe right after the save is loaded; every member is static so any script reads it
/// directly.
/// </summary>
public class DatabaseManager : MonoBehaviour
{
    #region Loaded in AwakeMe
    /// <summary>
    /// Relic mods from Resources/Mods, keyed and listed by ModFunctionName.
    /// </summary>
    public static Dictionary<string, Mod> ModsDict = new Dictionary<string, Mod>();
    public static List<string> ModsNames = new List<string>();

    /// <summary>
    /// Dungeon mods from Resources/WorldsMods. World draws by index from the names and looks each
    /// up in the dictionary, so both hold the same entries in the same order.
    /// </summary>
    public static Dictionary<string, Mod> WorldsModsDict = new Dictionary<string, Mod>();
    public static List<string> WorldsModsNames = new List<string>();

    /// <summary>
    /// Achievements from Resources/Achievements, keyed by AchFunctionName, grouped by type and in
    /// ascending requirement within each type, as AchievementManager's early break needs.
    /// </summary>
    public static Dictionary<string, Achievement> AchievementsDict = new Dictionary<string, Achievement>();

    /// <summary>
    /// The seven books, indexed by TypesOfCurrencies.
    /// </summary>
    public static List<Currency> CurrenciesList = new List<Currency>();
    #endregion

    #region Tables
    public static Dictionary<Rarity, Color> RarityColors = new Dictionary<Rarity, Color>()
    {
        { Rarity.Normal, new Color(0.85f, 0.85f, 0.85f, 1f) },
        { Rarity.Rare, new Color(0.30f, 0.55f, 1f, 1f) },
        { Rarity.Epic, new Color(0.70f, 0.30f, 0.90f, 1f) },
        { Rarity.Legendary, new Color(1f, 0.60f, 0.10f, 1f) }
    };

    /// <summary>
    /// Scales a potion's damage and the price of an item by its rarity.
    /// </summary>
    public static Dictionary<Rarity, float> RarityMulipliers = new Dictionary<Rarity, float>()
    {
        { Rarity.Normal, 1f },
        { Rarity.Rare, 1.5f },
        { Rarity.Epic, 2.25f },
        { Rarity.Legendary, 3.5f }
    };

    /// <summary>
    /// Base weights of the rarity roll; a locked rarity weighs 0 in playerData until its unlock level.
    /// </summary>
    public static Dictionary<Rarity, float> RarityChanceToDrop = new Dictionary<Rarity, float>()
    {
        { Rarity.Normal, 70f },
        { Rarity.Rare, 20f },
        { Rarity.Epic, 8f },
        { Rarity.Legendary, 2f }
    };

    /// <summary>
    /// Mods of a relic or dungeon per rarity, the first one (AddiDamage or CardReward) included; never
    /// more than a mod pool holds.
    /// </summary>
    public static Dictionary<Rarity, int> NumberOfModsPerRarity = new Dictionary<Rarity, int>()
    {
        { Rarity.Normal, 1 },
        { Rarity.Rare, 2 },
        { Rarity.Epic, 3 },
        { Rarity.Legendary, 4 }
    };

    /// <summary>
    /// Levels that raise the potion stack size by StackOfPotionIncreases, and levels that add an
    /// inventory tab. Four each: TutorialManager's milestone indices count on it.
    /// </summary>
    public static int[] CardStackSizeUnlockLevel = { 18, 28, 45, 60 };
    public static int[] InventoryTabUnlockLevel = { 10, 22, 38, 50 };

    /// <summary>
    /// Book weights in TypesOfCurrencies order (Ashwa, Nader, Harb, Ostorah, Bainain, Tadil, Senah).
    /// </summary>
    private static float[] BookChanceToDropInOrder = { 25f, 20f, 12f, 4f, 15f, 15f, 9f };
    /// <summary>
    /// What each book is worth against the others, in the same order.
    /// </summary>
    private static float[] BookWorthInOrder = { 1f, 1f, 2f, 4f, 1f, 1.5f, 2f };
    private static string[] BookNamesInOrder = { "Book of Ashwa", "Book of Nader", "Book of Harb", "Book of Ostorah", "Book of Bainain", "Book of Tadil", "Book of Senah" };

    /// <summary>
    /// Resources generator weights in CastingFunctions order (Damage, Potion, Equipment, Book, World,
    /// Gold).
    /// </summary>
    private static float[] CastingDropRateInOrder = { 30f, 25f, 15f, 15f, 5f, 10f };

    /// <summary>
    /// For every float mod, the lowest roll at level 10. A mod at level key K rolls between
    /// value * K / 10 and twice that, e.g. AddiDamage at key 40 rolls 20 to 40.
    /// </summary>
    private static Dictionary<string, float> ModLowestValueAtLevelTen = new Dictionary<string, float>()
    {
        { "AddiDamage", 5f },
        { "MultiDamage", 1f },
        { "CriticalChance", 0.5f },
        { "CriticalMulti", 5f },
        { "AttackSpeed", 2f },
        { "CastSpeed", 2f },
        { "GoldFind", 3f },
        { "RarityFind", 2f },
        { "CardReward", 0.3f },
        { "IdleReward", 0.1f },
        { "BookReward", 0.1f },
        { "RareCard", 0.1f },
        { "EpicCard", 0.1f },
        { "LegendaryCard", 0.1f },
        { "RareEquipment", 0.1f },
        { "EpicEquipment", 0.1f },
        { "LegendaryEquipment", 0.1f },
        { "RareWorld", 0.1f },
        { "EpicWorld", 0.1f },
        { "LegendaryWorld", 0.1f }
    };
    #endregion

    #region Numbers
    // Unlock levels, in the milestone order Hero < Rare < Equipment < Epic < Book < Legendary <
    // IdleBook < Dungeon, then Casting and Knowledge.
    private static int HeroUnlockLevel = 3;
    public static int RareUnlockLevel = 5;
    public static int EquipmentUnlockLevel = 8;
    public static int EpicUnlockLevel = 12;
    private static int BookUnlockLevel = 15;
    public static int LegendaryUnlockLevel = 20;
    private static int IdleBookUnlockLevel = 25;
    public static int WorldsUnlockLevel = 30;
    private static int CastingUnlockLevel = 35;
    private static int KnowledgeUnlockLevel = 40;

    // A new game's player.
    private static int StartingLevel = 1;
    private static double StartingPlayerHeroDamage = 2;
    private static double StartingPlayerClickDamage = 2;
    private static int StartingPlayerCriticalChance = 5;
    private static int StartingPlayerCriticalMultiplier = 150;
    private static float StartingPlayerAttackSpeed = 1f;
    private static int StartingCastSpeed = 100;
    private static int StartingMaxNumberOfStacks = 30;
    private static int StartingShopColumns = 6;
    /// <summary>
    /// Hits a second of the auto clicker while its debug button has it on.
    /// </summary>
    private static int StartingAutoClicksPerSecond = 10;
    /// <summary>
    /// Potion damage percent each knowledge level gives at a rebirth (ResetManager adds the same 50).
    /// </summary>
    private static float KnowledgePotionMultiplierPerLevel = 50f;

    // What a kill drops, in percent (item kinds and merchant kinds are weights).
    public static float EnemyChanceToDropSomething = 20f;
    public static float DropChanceIncreaseIfNothingDropped = 4f;
    public static float MaxChanceToDropSomthing = 60f;
    public static float EnemyChanceToDropGold = 40f;
    public static float EnemyChanceToDropGoldIfDamageIsTooHigh = 15f;
    public static int LevelForWhichAGuranteedCardWillDrop = 2;
    private static float PotionDropChance = 60f;
    private static float EquipmentDropChance = 25f;
    private static float BookDropChance = 12f;
    private static float DungeonDropChance = 3f;
    private static float EquipmentShopChance = 70f;
    private static float BookShopChance = 25f;
    private static float DungeonShopChance = 5f;

    public static int BonusGoldForUnlockingEquipment = 100;
    public static int StackOfPotionIncreases = 30;

    // Bosses: one every 5 levels, with 30 seconds to beat them. The multiplier for bosses above
    // level 25 is BossHealthMultiplier; the earlier five are gentler.
    public static int BossMonsterEveryLevel = 5;
    public static float MaxTimerForEnemies = 30f;
    public static float BossHealthMultiplier = 3f;
    public static float BossHealthMultiplierForFirstBoss = 1.5f;
    public static float BossHealthMultiplierForSecondBoss = 2f;
    public static float BossHealthMultiplierForThirdBoss = 2.25f;
    public static float BossHealthMultiplierForFourthBoss = 2.5f;
    public static float BossHealthMultiplierForFifthBoss = 2.75f;

    /// <summary>
    /// Seconds the resources generator takes; the knowledge tree can bring it down to 10.
    /// </summary>
    public static float CastingCoolDown = 30f;

    /// <summary>
    /// Bounds of a potion's and a flat damage mod's random multiplier.
    /// </summary>
    public static float LowestCardMulti = 0.75f;
    public static float HighestCardMulti = 1.25f;

    /// <summary>
    /// Highest level key of the mods' value ranges (AddiDamage goes on to 1000); dungeon mods roll
    /// at level 100, so it is at least that.
    /// </summary>
    public static int MaxLevelForStats = 100;

    public static int MinimumWorldNumberOfMonsters = 5;
    public static int MaximumWorldNumberOfMonsters = 10;

    public static int StartingLevelForMoreBonus = 50;
    public static int MoreBonusLevelIncremental = 25;

    // Caps. MaxAttackSpeed is in attacks per second; the others are in the units of their stat.
    public static float MaxAttackSpeed = 5f;
    public static float MaxCastSpeed = 300f;
    public static float MaxCritChance = 75f;
    public static float MaxCritMulti = 1000f;
    public static float MaxGoldFind = 300f;
    public static float MaxRarityFind = 300f;
    public static float MaxBossHealthReduction = 50f;
    public static float MaxItemsCostReduction = 50f;
    public static int MaxMonsterNumberReductionToLevelup = 4;
    public static int MaxScrap = 2000000000;
    #endregion

    /// <summary>
    /// Loads the mods and achievements, fills the mods' value ranges and builds the books. Runs
    /// after the save is loaded, so the books' descriptions read the loaded tree bonuses.
    /// </summary>
    public void AwakeMe()
    {
        ModsDict = LoadMods("Mods", out ModsNames);
        WorldsModsDict = LoadMods("WorldsMods", out WorldsModsNames);

        AchievementsDict = new Dictionary<string, Achievement>();
        foreach (Achievement Ach in Resources.LoadAll<Achievement>("Achievements").OrderBy(a => a.AchType).ThenBy(a => int.Parse(a.AchValue)))
        {
            AchievementsDict.Add(Ach.AchFunctionName, Ach);
        }

        CurrenciesList = new List<Currency>();
        for (int i = 0; i < BookNamesInOrder.Length; i++)
        {
            Item Father = new Item(BookNamesInOrder[i], ItemMainType.Currency, Rarity.Normal);
            CurrenciesList.Add(new Currency(Father, (TypesOfCurrencies)i));
        }
    }

    /// <summary>
    /// Loads the mods of one Resources folder with their value ranges filled, keyed and listed by
    /// function name.
    /// </summary>
    private static Dictionary<string, Mod> LoadMods(string Folder, out List<string> Names)
    {
        Dictionary<string, Mod> Dict = new Dictionary<string, Mod>();
        Names = new List<string>();
        foreach (Mod TheMod in Resources.LoadAll<Mod>(Folder))
        {
            FillModValues(TheMod);
            Dict.Add(TheMod.ModFunctionName, TheMod);
            Names.Add(TheMod.ModFunctionName);
        }
        return Dict;
    }

    /// <summary>
    /// Gives a float mod a range for every level key RealMod reads: 10 to MaxLevelForStats by 10,
    /// and for AddiDamage also every level from 100 to 1000. Double mods take their values from the
    /// damage formulas instead.
    /// </summary>
    private static void FillModValues(Mod TheMod)
    {
        if (TheMod.IsDoubleValue || TheMod.IsVoid)
        {
            return;
        }

        float Lowest = ModLowestValueAtLevelTen[TheMod.ModFunctionName];
        for (int Key = 10; Key <= MaxLevelForStats; Key += 10)
        {
            TheMod.ModValues[Key] = new CustomFloatFloat(Lowest * Key / 10f, 2f * Lowest * Key / 10f);
        }

        if (TheMod.ModFunctionName == "AddiDamage")
        {
            for (int Key = 100; Key <= 1000; Key++)
            {
                TheMod.ModValues[Key] = new CustomFloatFloat(Lowest * Key / 10f, 2f * Lowest * Key / 10f);
            }
        }
    }

    #region Formulas
    /// <summary>
    /// What potions and flat damage mods are made from: 10 at level 1, 18% more every level. It grows
    /// a little slower than health, so each level asks a little more of the player.
    /// </summary>
    private static double DamageBaseOfLevel(int Level)
    {
        return 10d * Math.Pow(1.18d, Level - 1);
    }

    /// <summary>
    /// 10 at level 1 and 20% more every level, less the tree's percent reduction.
    /// </summary>
    public static double HealthOfEnemy(int Level)
    {
        double Health = 10d * Math.Pow(1.2d, Level - 1) * (1d - playerData.instance.Tree_MonstersHealthReduction / 100d);
        return Math.Max(1d, Math.Round(Health));
    }

    public static int GoldOfEnemy(int Level)
    {
        return (int)Math.Ceiling(2d + Level * 0.5d);
    }

    /// <summary>
    /// A potion's hero damage: a 30th of its level's damage base, times its multiplier and rarity.
    /// IsWithoutPotionsMultiplier leaves out the knowledge potion multiplier for callers that apply
    /// it themselves.
    /// </summary>
    public static double HeroDamageOfCard(int Level, float Multiplier, Rarity TheRarity, bool IsWithoutPotionsMultiplier)
    {
        double Damage = DamageBaseOfLevel(Level) / 30d * Multiplier * RarityMulipliers[TheRarity];
        if (!IsWithoutPotionsMultiplier)
        {
            Damage *= playerData.instance.PotionsDamageMultiplier;
        }
        return Damage;
    }

    /// <summary>
    /// Like HeroDamageOfCard, with a 20th of the damage base.
    /// </summary>
    public static double ClickDamageOfCard(int Level, float Multiplier, Rarity TheRarity, bool IsWithoutPotionsMultiplier)
    {
        double Damage = DamageBaseOfLevel(Level) / 20d * Multiplier * RarityMulipliers[TheRarity];
        if (!IsWithoutPotionsMultiplier)
        {
            Damage *= playerData.instance.PotionsDamageMultiplier;
        }
        return Damage;
    }

    /// <summary>
    /// A relic's flat hero damage: a 12th of its level's damage base, times its roll.
    /// </summary>
    public static double HeroDamageOfRelic(int Level, float Value)
    {
        return DamageBaseOfLevel(Level) / 12d * Value;
    }

    /// <summary>
    /// A relic's flat click damage: an 8th of its level's damage base, times its roll.
    /// </summary>
    public static double ClickDamageOfRelic(int Level, float Value)
    {
        return DamageBaseOfLevel(Level) / 8d * Value;
    }

    /// <summary>
    /// Exp needed to go from Level - 1 to Level: 50, 141, 260, 400...
    /// </summary>
    public static float KnowledgeExpNeededToGoLevel(int Level)
    {
        return (float)Math.Round(50d * Math.Pow(Level, 1.5d));
    }

    /// <summary>
    /// Exp for clearing a map: the map's level, raised by the tree's bonus when IsWithTreeBonus.
    /// </summary>
    public static float KnowledgeExpGainedFromFinishingMap(int Level, bool IsWithTreeBonus)
    {
        float Exp = Level;
        if (IsWithTreeBonus)
        {
            Exp *= 1f + playerData.instance.Tree_KnowledgeExpIncreases / 100f;
        }
        return Exp;
    }

    /// <summary>
    /// The tree's extra potion damage percent per knowledge level.
    /// </summary>
    public static float GetKnowledgeInc()
    {
        return playerData.instance.Tree_PotionMultiplierIncreaser;
    }

    /// <summary>
    /// Selling price by kind, level and rarity; the merchant asks three times as much.
    /// </summary>
    public static int GetPriceOfAnItem(ALLItemTypes TheItem, bool IsBuying)
    {
        double Price = 0;
        if (TheItem.TheRelic != null)
        {
            Price = (5d + 1.5d * TheItem.TheRelic.RelicLevel) * RarityMulipliers[TheItem.TheRelic.ItemRarity];
        }
        else if (TheItem.TheWorld != null)
        {
            Price = (8d + 2d * TheItem.TheWorld.WorldLevel) * RarityMulipliers[TheItem.TheWorld.ItemRarity];
        }
        else if (TheItem.TheCard != null)
        {
            Price = (1d + 0.5d * TheItem.TheCard.CardLevel) * RarityMulipliers[TheItem.TheCard.ItemRarity];
        }
        else if (TheItem.TheCurrency != null)
        {
            // Books have no level of their own, so they follow the player's highest level.
            Price = 10d * BookWorthInOrder[(int)TheItem.TheCurrency.MyCurrencyType] * (1d + playerData.instance.EnemiesMaxReachedLevel / 20d);
        }

        if (IsBuying)
        {
            Price *= 3d;
        }
        return (int)Math.Ceiling(Price);
    }

    /// <summary>
    /// Grows with the highest level, less the tree's percent reduction.
    /// </summary>
    public static int GetPriceOfRefreshShop()
    {
        float Price = (10f + playerData.instance.EnemiesMaxReachedLevel) * (1f - playerData.instance.Tree_RefreshShopCostReduction / 100f);
        return (int)Math.Ceiling(Price);
    }
    #endregion

    #region Defaults
    /// <summary>
    /// Every start, after the load: the keys a save may lack, and the book and generator weights,
    /// which belong to the database. Progress, unlock levels and tree bonuses are left as loaded.
    /// </summary>
    public static void SetDefaultValuesForALLData()
    {
        playerData PD = playerData.instance;

        for (int i = 0; i < RarityChanceToDrop.Count; i++)
        {
            // Rare, Epic and Legendary start locked at 0; TutorialManager.CheckLocks opens them.
            if (!PD.RarityChanceToDrop.ContainsKey((Rarity)i))
            {
                PD.RarityChanceToDrop.Add((Rarity)i, (Rarity)i == Rarity.Normal ? RarityChanceToDrop[Rarity.Normal] : 0f);
            }
            if (!PD.PotionsStackSize.ContainsKey((Rarity)i))
            {
                PD.PotionsStackSize.Add((Rarity)i, 0);
            }
        }

        for (int i = 0; i < BookChanceToDropInOrder.Length; i++)
        {
            PD.BookChanceToDrop[(TypesOfCurrencies)i] = BookChanceToDropInOrder[i];
        }

        for (int i = 0; i < CastingDropRateInOrder.Length; i++)
        {
            PD.CastingDropRate[(CastingFunctions)i] = CastingDropRateInOrder[i];
        }

        foreach (string AchName in AchievementsDict.Keys)
        {
            if (!PD.IsGotAchievement.ContainsKey(AchName))
            {
                PD.IsGotAchievement.Add(AchName, false);
            }
        }
    }

    /// <summary>
    /// A new game: level 1, the unlock levels, drop and merchant chances, one tab, stacks of 30, the
    /// auto clicker's rate, the first knowledge threshold, a generator reward and the options, then
    /// the starting stats through PlayerManager's stat coroutines. Needs PlayerManager awake.
    /// </summary>
    public static void SetPlayerDataDefaultValues()
    {
        playerData PD = playerData.instance;

        PD.StartingLevel = StartingLevel;
        PD.EnemiesMaxReachedLevel = StartingLevel;
        PD.EnemiesCurrentLevel = StartingLevel;
        PD.EnemiesKilledInThisLevelOutOfMax = 0;

        PD.HeroUnlockLevel = HeroUnlockLevel;
        PD.RareUnlockLevel = RareUnlockLevel;
        PD.EquipmentUnlockLevel = EquipmentUnlockLevel;
        PD.EpicUnlockLevel = EpicUnlockLevel;
        PD.BookUnlockLevel = BookUnlockLevel;
        PD.LegendaryUnlockLevel = LegendaryUnlockLevel;
        PD.IdleBookUnlockLevel = IdleBookUnlockLevel;
        PD.DungeonUnlockLevel = WorldsUnlockLevel;
        PD.CastingUnlockLevel = CastingUnlockLevel;
        PD.KnowledgeUnlockLevel = KnowledgeUnlockLevel;

        PD.EnemyChanceToDropGold = EnemyChanceToDropGold;
        PD.EnemyChanceToDropItem = EnemyChanceToDropSomething;
        PD.PotionDropChance = PotionDropChance;
        PD.EquipmentDropChance = EquipmentDropChance;
        PD.BookDropChance = BookDropChance;
        PD.DungeonDropChance = DungeonDropChance;
        PD.EquipmentShopChance = EquipmentShopChance;
        PD.BookShopChance = BookShopChance;
        PD.DungeonShopChance = DungeonShopChance;

        PD.NumberOfTabs = 1;
        PD.MaxNumberOfStacks = StartingMaxNumberOfStacks;
        PD.ShopColumns = StartingShopColumns;
        PD.AutoClicksPerSecond = StartingAutoClicksPerSecond;

        PD.KnowledgeExpToReachLevel = KnowledgeExpNeededToGoLevel(PD.KnowledgeLevel + 1);
        PD.PotionsDamageMultiplier = 1;
        PD.Knowledge_PotionMultiplierIncreaser = KnowledgePotionMultiplierPerLevel + GetKnowledgeInc();
        PD.Knowledge_PotionMultiplierIncreaserAFTERREBIRTH = KnowledgePotionMultiplierPerLevel + GetKnowledgeInc();
        // Boss maps give plain exp until the tree raises it (TreeManager resets it to 1 as well).
        PD.Tree_BossesExpMultiplier = 1;

        PD.CurrentCastingFunction = CastingFunctions.Damage;

        PD.SoundVolume = 1f;
        PD.IsFullscreen = true;
        PD.IsShakeScreenOnCrit = true;
        PD.IsSaveEveryTenMinutes = true;

        // The stats are zeroed, then the starting values added through the stat coroutines. The
        // damage floors (StartingPlayer...Damage) are written only afterwards: DamageCalculator
        // lifts both flat damages to their floors on every call, so with the floors already set
        // the click damage would be added on top of its floor and start doubled.
        PlayerManager.instance.MakePlayerStatsZEROES();
        PlayerManager.instance.StartCoroutine("FlatHeroDamage", new CustomDoubleBool(StartingPlayerHeroDamage, true));
        PlayerManager.instance.StartCoroutine("FlatClickDamage", new CustomDoubleBool(StartingPlayerClickDamage, true));
        PD.StartingPlayerHeroDamage = StartingPlayerHeroDamage;
        PD.StartingPlayerClickDamage = StartingPlayerClickDamage;

        PD.StartingPlayerCriticalChance = StartingPlayerCriticalChance;
        PD.StartingPlayerCriticalMultiplier = StartingPlayerCriticalMultiplier;
        PD.StartingPlayerAttackSpeed = StartingPlayerAttackSpeed;
        PlayerManager.instance.StartCoroutine("CastSpeed", new CustomFloatBool(StartingCastSpeed, true));
        PlayerManager.instance.StartCoroutine("CriticalChance", new CustomFloatBool(PD.StartingPlayerCriticalChance, true));
        PlayerManager.instance.StartCoroutine("CriticalMulti", new CustomFloatBool(PD.StartingPlayerCriticalMultiplier, true));
        PD.FlatPlayerAttackSpeed = PD.StartingPlayerAttackSpeed * 100;
        PlayerManager.instance.StartCoroutine("AttackSpeed", new CustomFloatBool(0, true));
    }
    #endregion
}
