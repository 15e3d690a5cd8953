/*
 * Holds the player's progress and settings in one serializable object reached through a static
 * instance. ManagerOfTheGame reads and writes its fields directly, and a full wipe replaces the
 * instance with a new object. A new object has empty dictionaries and zeroed tree arrays, and
 * IsFreshNewGame is true so that defaults are applied once. Settings, achievement counters,
 * tutorial flags, unlock levels and skill-tree bonuses are all plain public fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class playerData
{
    /// <summary>
    /// Static fields are not serialized, so this reference is not part of any saved object.
    /// </summary>
    public static playerData instance = new playerData();

    /// <summary>
    /// This starts true on every new object. ManagerOfTheGame.Awake applies defaults while it is
    /// true and then clears it.
    /// </summary>
    public bool IsFreshNewGame = true;

    /// <summary>
    /// HardRestALLData sets this and saves. On the next Awake the loaded data is replaced by a new
    /// object.
    /// </summary>
    public bool IsResetEverythingWhenTheGameRestart;

    public double PlayerTotalHeroDamage;
    public double PlayerTotalClickDamage;
    public double PlayerTotalDamageMultiplier;
    public int CurrentBonusMultiIndex;

    /// <summary>
    /// This is read before and after the offline simulation, and the difference is reported as gold
    /// earned.
    /// </summary>
    public int PlayerGold;

    public int ShopCurrentLevel;
    public int NumberOfTabs;
    public int MaxNumberOfStacks;

    public int MaxNumberOfTabs;
    public int ShopColumns;
    public int AutoClicksPerSecond;

    public bool IsTookGuranteedLoot;

    /// <summary>
    /// This is the highest level reached. Offline progress simulates kills at this level, or at one
    /// below when it is a boss level.
    /// </summary>
    public int EnemiesMaxReachedLevel;
    public int EnemiesCurrentLevel;
    public int EnemiesKilledInThisLevelOutOfMax;

    public float EnemyChanceToDropGold;
    public float EnemyChanceToDropItem;

    public Dictionary<Rarity, float> RarityChanceToDrop = new Dictionary<Rarity, float>();

    public float PotionDropChance;
    public float EquipmentDropChance;
    public float BookDropChance;
    public float DungeonDropChance;

    public float EquipmentShopChance;
    public float BookShopChance;
    public float DungeonShopChance;

    public Dictionary<TypesOfCurrencies, float> BookChanceToDrop = new Dictionary<TypesOfCurrencies, float>();
    public Dictionary<CastingFunctions, float> CastingDropRate = new Dictionary<CastingFunctions, float>();

    public Dictionary<Rarity, int> PotionsStackSize = new Dictionary<Rarity, int>();

    /// <summary>
    /// GiveRewardsForWorld pays out this world's mods on exit. The field stays set after leaving.
    /// </summary>
    public World DungoenCurrentlyRunning;
    public int DungeonMonstersKilled;
    public bool IsInDungeon;

    /// <summary>
    /// This is stamped on quit and by ManualSave. A value later than the current time gives zero
    /// offline time.
    /// </summary>
    public DateTime TimeWhenGameIsClosed;

    /// <summary>
    /// Values 0 to 4 select a resolution in ChangeResolution. Other values are stored but select
    /// none.
    /// </summary>
    public int CurrentResolutionOption;

    public bool IsFullscreen;

    public float SoundVolume;

    public bool IsShakeScreenOnCrit;
    public bool IsSaveEveryTenMinutes;
    /// <summary>
    /// When true, idle progress divides attack speed by 200 instead of 100.
    /// </summary>
    public bool IsDisableClickAndDoubleAttackSpeed;

    //For achievements
    public int HowManyPotionUsed;
    public int HowManyEquipmentGained;
    public int HowManyBookUsed;
    /// <summary>
    /// RunWorld increments this each time it starts a dungeon.
    /// </summary>
    public int HowManyDungeonEntered;
    public int HowManyMonstersKilled;
    public int HowManyLegendaryGained;

    public Dictionary<int, ItemsSaveData> SavedMainInventory = new Dictionary<int, ItemsSaveData>();
    public Dictionary<int, ItemsSaveData> SavedShopInventory = new Dictionary<int, ItemsSaveData>();
    public Dictionary<EquipmentType, ItemsSaveData> SavedEquipmentInventory = new Dictionary<EquipmentType, ItemsSaveData>();
    public Dictionary<Rarity, List<ALLItemTypes>> SavedPotionsInventory = new Dictionary<Rarity, List<ALLItemTypes>>();

    public CastingFunctions CurrentCastingFunction;
    public double PotionsDamageMultiplier;
    public int PotionsMultiplierBase = 100;

    public int StartingLevel;
    public double StartingPlayerHeroDamage;
    public double StartingPlayerClickDamage;
    public int StartingPlayerCriticalChance;
    public int StartingPlayerCriticalMultiplier;

    public float StartingPlayerAttackSpeed;

    public int EquipmentUnlockLevel;
    public int BookUnlockLevel;
    /// <summary>
    /// Offline bonuses are skipped while EnemiesMaxReachedLevel is below this level.
    /// </summary>
    public int HeroUnlockLevel;
    public int RareUnlockLevel;
    public int EpicUnlockLevel;
    public int LegendaryUnlockLevel;
    public int DungeonUnlockLevel;

    public int IdleBookUnlockLevel;
    public int CastingUnlockLevel;
    public int KnowledgeUnlockLevel;

    //For Tutorials. We need this Bookmarks, or everytime level passes tutorials are activated.
    public bool IsSeenPotionTutorial;
    public bool IsSeenHeroTutorial;
    public bool IsSeenEquipmentTutorial;
    public bool IsSeenBookTutorial;
    public bool IsSeenDungeonTutorial;
    public bool IsSeenKnowledgeTutorial;

    /// <summary>
    /// This is the running total of DropChance bonuses. Adding it to the base drop chance gives
    /// EnemyChanceToDropItem.
    /// </summary>
    public float DropChanceIncreases;

    /// <summary>
    /// When raised, this is clamped to DatabaseManager.MaxBossHealthReduction.
    /// </summary>
    public float BossHealthReduction;

    /// <summary>
    /// This is a whole-number total, clamped to MaxMonsterNumberReductionToLevelup.
    /// </summary>
    public int MonstersToLevelUpReduction;

    public int KnowledgeLevel;
    public int KnowledgeLevelFromLastReset;
    public float CurrentKnowledgeExp;
    public float KnowledgeExpToReachLevel;
    public float TotalKnowledgeExpGained;
    public int UnspentKnowledgePoint;
    public bool DidResetTreeThisReset;

    public int HowManyResetDone;

    public double Knowledge_PotionMultiplierIncreaser;
    public double Knowledge_PotionMultiplierIncreaserAFTERREBIRTH;
    /// <summary>
    /// While false, the equipment and book tutorials also hand out starter items.
    /// </summary>
    public bool HasDoneResetBefore;


    public float Tree_PotionsChanceToDropHigherLevel;
    public float Tree_ChanceToInstantlyKillNormalMonster;
    public float Tree_BosessDropAdditionalPotions;
    public float Tree_BossesDamageTakeIncreases;
    public bool Tree_IsDropAnotherPotionWhenDrops;
    public float Tree_IdleBookAdditionalTimes;
    public int Tree_RefreshShopCostReduction;
    public float Tree_AdditionalDungeonDropChance;
    public float Tree_AdditionalBookShopChance;
    public float Tree_ChanceToHitTwice;
    /// <summary>
    /// This is capped at MaxItemsCostReduction, and raising it reprices the shop.
    /// </summary>
    public float Tree_ShopItemsCostReduction;
    public int Tree_AdditionalMonstersInDungeon;
    public bool Tree_IsEquipmentNoLongerDropNormalRarity;
    public int Tree_StartingPotions;
    public float Tree_KnowledgeExpIncreases;
    public float Tree_MonstersHealthReduction;
    public int Tree_StartingLevel;
    public float Tree_BossesExpMultiplier;
    public int Tree_MonstersRequiredToLevelUpReduction;
    public bool Tree_IsReduceCastingCooldown;
    public float Tree_PotionMultiplierIncreaser;
    public float Tree_BossTimeIncreaser;

    public double FlatHeroDamage;
    public double FlatClickDamage;
    public float DamageAdditive;
    public float FlatPlayerAttackSpeed;
    public float GoldFromSaleIncreases;
    public float TotalGoldFromSaleIncreases;
    public float RarityIncreases;
    public float TotalRarityIncreases;
    public float CastSpeed;
    public float TotalCastSpeed;
    public float PlayerCriticalChance;
    public float PlayerTotalCriticalChance;
    public float PlayerCriticalMulti;
    public float PlayerTotalCriticalMulti;
    /// <summary>
    /// Idle damage reads this rounded as a percentage, so 200 means 2 attacks per second.
    /// </summary>
    public float PlayerAttackSpeed;
    public float PlayerTotalAttackSpeed;
    public float PlayerAttackSpeedAddi;
    public float PlayerTotalAttackSpeedAddi;

    public int MaxNumberOfEnemiesPerMap;

    //For saving all available Achievements
    public Dictionary<string, bool> IsGotAchievement = new Dictionary<string, bool>();

    /// <summary>
    /// Each of these arrays has eight entries, and on a new object every entry is 0.
    /// </summary>
    public int[] FirstTreeProgress = new int[8];
    public int[] SecondTreeProgress = new int[8];
    public int[] ThirdTreeProgress = new int[8];

    public bool IsAssignedTotalStatsToNormal;

    public List<float> DamageMulti = new List<float>();

}
