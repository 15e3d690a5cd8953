/*
 * Acts as the game's central controller. Awake loads the save and wipes it if a wipe was
 * requested. It then wakes the database, Steam, UI, player, achievement, inventory, shop and other
 * managers in a fixed order, and starts a repeating autosave timer. Settings handlers write into
 * playerData.instance and ask UIManager to refresh its toggles. Offline progress is taken from the
 * timestamp saved on quit and replayed as simulated kills through the enemy component. Entering a
 * dungeon sets playerData's dungeon state, and leaving one turns the running world's mods into
 * rewards. Small coroutines at the end add capped bonuses to playerData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class ManagerOfTheGame : MonoBehaviour
{
    public static ManagerOfTheGame instance = null;
    /// <summary>
    /// These component references are found by GameObject name in Awake, so any method that uses
    /// them needs Awake to have run first.
    /// </summary>
    private InventoryManager AccIM;
    private EnemySelfer AccES;
    private ShopManager AccSM;
    private ExpanderManager AccEM;
    private CameraShaker AccCS;
    private TutorialManager AccTM;
    public Sprite BookCursor;
    /// <summary>
    /// These give a 16:9 target aspect, which is applied to the main camera on every resolution
    /// change.
    /// </summary>
    private float DesignWidth = 16.0f;
    private float DesignHeight = 9.0f;

    #region Initializing
    void Awake()
    {
        Application.targetFrameRate = 30;

        // Only the first instance runs the setup below. A later one leaves the static reference
        // unchanged and returns early, skipping every AwakeMe call.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            return;
        }

        //Order of Awaking is vitual
        GetComponent<SaveLoadManager>().AwakeMe();

        // Loading comes before the wipe check because the wipe flag is itself read from the loaded
        // data.
        SaveLoadManager.instance.Load();

        if (playerData.instance.IsResetEverythingWhenTheGameRestart)
        {
            // A new playerData starts with IsFreshNewGame true, so the fresh-game check further
            // down then applies default player values to it.
            playerData.instance = new playerData();
        }

        //Database must be loaded after save/load
        GetComponent<DatabaseManager>().AwakeMe();

        DatabaseManager.SetDefaultValuesForALLData();

        //Steam
        GetComponent<ManagerOfSteam>().AwakeMe();

        GameObject.Find("UIManager").GetComponent<UIManager>().AwakeMe();

        GetComponent<PlayerManager>().AwakeMe();

        // This is true for a new or wiped save. The flag is cleared right after, so the defaults
        // are applied only once per save.
        if (playerData.instance.IsFreshNewGame)
        {
            DatabaseManager.SetPlayerDataDefaultValues();
        }

        playerData.instance.IsFreshNewGame = false;
        UIManager.instance.CheckLevelArrowsActivation();

        GetComponent<AchievementManager>().AwakeMe();

        AccTM = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();

        AccIM = GameObject.Find("InventoryManager").GetComponent<InventoryManager>();
        AccIM.AwakeMe();

        AccES = GameObject.Find("Enemy").GetComponent<EnemySelfer>();

        AchievementManager.instance.CheckForAchievements();

        AccSM = GameObject.Find("ShopManager").GetComponent<ShopManager>();
        AccSM.AwakeMe();
        
        SaveLoadManager.instance.CallLoadingFunction();

        GameObject.Find("GFXManager").GetComponent<GFXManager>().AwakeMe();

        GameObject.Find("SoundManager").GetComponent<SoundManager>().AwakeMe();

        AccEM = GameObject.Find("ExpanderManager").GetComponent<ExpanderManager>();

        AccCS = GameObject.Find("AllBG").GetComponent<CameraShaker>();

        LocksRemover();

        UIManager.instance.SetupALLManagers();

        UIManager.instance.SetupAllToggles();

        // Restores the expanded dungeon view when the save was made inside a dungeon, matching the
        // flags that RunWorld sets.
        if (playerData.instance.IsInDungeon)
        {
            AccEM.IsChangeSize = true;
            AccEM.IsExpand = true;
        }

        // The first tick comes after 600 seconds and then every 600 seconds. The toggle is checked
        // on each tick, so turning autosave off does not stop the timer.
        InvokeRepeating("SaveEveryTenMinutesFunction", 600, 600);

    }
    #endregion //Awake

    /// <summary>
    /// Options 0 to 4 map to resolutions from 1920x1080 down to 1176x664. Any other value changes
    /// no resolution but is still stored as the current option. The camera aspect is then forced to
    /// 16/9, about 1.78, whatever the size.
    /// </summary>
    public void ChangeResolution(int ResOption)
    {
        if (ResOption == 0)
        {
            Screen.SetResolution(1920, 1080, playerData.instance.IsFullscreen);
        }
        else if (ResOption == 1)
        {
            Screen.SetResolution(1768, 992, playerData.instance.IsFullscreen);
        }
        else if (ResOption == 2)
        {
            Screen.SetResolution(1600, 900, playerData.instance.IsFullscreen);
        }
        else if (ResOption == 3)
        {
            Screen.SetResolution(1366, 768, playerData.instance.IsFullscreen);
        }
        else if (ResOption == 4)
        {
            Screen.SetResolution(1176, 664, playerData.instance.IsFullscreen);
        }

        playerData.instance.CurrentResolutionOption = ResOption;
        Camera.main.aspect = DesignWidth / DesignHeight;
    }

    public void FullScreener(bool IsFull)
    {
        playerData.instance.IsFullscreen = IsFull;
        // Switching fullscreen always applies option 0, 1920x1080, instead of keeping the
        // previously chosen resolution option.
        ChangeResolution(0);
        UIManager.instance.SetupAllToggles();
    }

    public void SaveEveryTenMinutes(bool IsSave)
    {
        playerData.instance.IsSaveEveryTenMinutes = IsSave;
        UIManager.instance.SetupAllToggles();
    }

    public void SoundMuter(float Volume)
    {
        playerData.instance.SoundVolume = Volume;
        UIManager.instance.ChangeSoundVolume();
    }

    public void IsShakeScreenOnCrit(bool IsShake)
    {
        playerData.instance.IsShakeScreenOnCrit = IsShake;
    }

    /// <summary>
    /// This is the target of the repeating timer started in Awake. It saves only while the player's
    /// autosave setting is on.
    /// </summary>
    void SaveEveryTenMinutesFunction()
    {
        if (playerData.instance.IsSaveEveryTenMinutes)
        {
            ManualSave();
        }
    }

    /// <summary>
    /// Stamping the close time before saving means offline time is measured from the latest save.
    /// </summary>
    public void ManualSave()
    {
        playerData.instance.TimeWhenGameIsClosed = DateTime.Now;
        SaveLoadManager.instance.Save();
    }

    public void IsDisableClickAndDoubleAttackSpeed(bool IsDisableClick)
    {
        // The coroutine starts only when the setting actually changes, so setting the same value
        // twice does not apply the flat 100 change twice. True is passed when enabling and false
        // when disabling.
        bool WasDisableClick = playerData.instance.IsDisableClickAndDoubleAttackSpeed;
        playerData.instance.IsDisableClickAndDoubleAttackSpeed = IsDisableClick;

        if(WasDisableClick != playerData.instance.IsDisableClickAndDoubleAttackSpeed)
        {
            if(playerData.instance.IsDisableClickAndDoubleAttackSpeed)
            {
                PlayerManager.instance.StartCoroutine("AttackSpeedFlat", new CustomFloatBool(100.0f, true));
            }
            else
            {
                PlayerManager.instance.StartCoroutine("AttackSpeedFlat", new CustomFloatBool(100.0f, false));
            }
        }
    }

    /// <summary>
    /// Only marks the save for wiping and writes it. The data is replaced with a new playerData on
    /// the next Awake.
    /// </summary>
    public void HardRestALLData()
    {
        playerData.instance.IsResetEverythingWhenTheGameRestart = true;
        SaveLoadManager.instance.Save();
    }

    /// <summary>
    /// Returns the seconds between now and the saved close time. A negative span, such as after the
    /// system clock was set back, gives 0.
    /// </summary>
    public double GetTimePassedWhileOffline()
    {
        TimeSpan InTimeSpan = (DateTime.Now - playerData.instance.TimeWhenGameIsClosed);

        if (InTimeSpan.TotalSeconds >= 0)
        {
            return InTimeSpan.TotalSeconds;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Simulates the kills the heroes would have made offline and shows a summary. Example: 3600
    /// seconds, PlayerAttackSpeed 150 (1.5 attacks per second) and hero damage 1000 give a DPS of
    /// 1500. An enemy with 6000 health then takes 4 seconds to kill, so 900 kills are replayed.
    /// </summary>
    public void GivePlayerIdleBonuses(double TimeInSeconds)
    {
        //If time passed while offline is more than 1 minut, then
        if (TimeInSeconds >= 60)
        {
            // Offline time is capped at 20,000,000 seconds. At the 0.4-second floor that is at
            // most 50,000,000 kills, which still fits in the int count below.
            if(TimeInSeconds >= 20000000)
            {
                TimeInSeconds = 20000000;
            }

            float AttackSpeed = 1;
            // PlayerAttackSpeed is rounded and read as a percentage: 150.4 becomes 1.5 attacks per
            // second. With clicking disabled the divisor is 200, giving 0.75 instead.
            if (playerData.instance.IsDisableClickAndDoubleAttackSpeed)
            {
                AttackSpeed = (float)Math.Round(playerData.instance.PlayerAttackSpeed, 0) / 200.0f;
            }
            else
            {
                AttackSpeed = (float)Math.Round(playerData.instance.PlayerAttackSpeed, 0) / 100.0f;
            }
            double DPS = playerData.instance.PlayerTotalHeroDamage * AttackSpeed;

            //if player can not kill any monster in one second or heroes are not unlocked yet, just return
            if (DPS < 1 || playerData.instance.EnemiesMaxReachedLevel < playerData.instance.HeroUnlockLevel)
            {
                return;
            }

            // Kills are simulated at the highest level reached. Example: if BossMonsterEveryLevel
            // were 10, a max level of 20 is simulated as level 19, so boss health never sets the
            // kill time.
            int EnemyLevel = playerData.instance.EnemiesMaxReachedLevel;

            //if the level that enemy going to be killed is boss level, use previous levels stats.
            if (EnemyLevel % DatabaseManager.BossMonsterEveryLevel == 0)
            {
                EnemyLevel -= 1;
            }
            double EnemyHp = DatabaseManager.HealthOfEnemy(EnemyLevel);

            double HowLongToKillEnemyInSeconds = EnemyHp / DPS;

            //if someone can kill a monster in under 0.4 second, set to 0.4.
            if(HowLongToKillEnemyInSeconds < 0.4)
            {
                HowLongToKillEnemyInSeconds = 0.4;
            }

            // The count is the floor of time over kill time; for example, 100 seconds at 0.4
            // seconds each gives 250 kills.
            int HowManyMonstersCanPlayerKillInOffline = (int)Math.Floor(TimeInSeconds / HowLongToKillEnemyInSeconds);
            int PotionsEarned = 0;

            // Gold earned is measured as the change in PlayerGold across the loop rather than
            // counted per kill.
            int GoldCountBefore = playerData.instance.PlayerGold;

            for (int a = 0; a < HowManyMonstersCanPlayerKillInOffline; a++)
            {
                AccES.EnemyDiedCheckForScrap();

                // Each true result from the loot check counts as one potion in the summary.
                if(AccES.EnemyDiedCheckForItemsLoot(true, EnemyLevel))
                {
                    PotionsEarned++;
                }
            }

            int GoldCountAfter = playerData.instance.PlayerGold;

            UIManager.instance.ShowIdleInfo(true);
            UIManager.instance.SetIdleInfoValues((int)TimeInSeconds, HowManyMonstersCanPlayerKillInOffline, (GoldCountAfter - GoldCountBefore), PotionsEarned);
        }
    }

    public void RunWorld(World WorldToRun)
    {
        //Add a meter to see how many dungeon entered.
        playerData.instance.HowManyDungeonEntered += 1;

        AccCS.ShakeCamera(0.6f, 10f);
        AccEM.IsChangeSize = true;
        AccEM.IsExpand = true;
        playerData.instance.IsInDungeon = true;
        playerData.instance.DungoenCurrentlyRunning = WorldToRun;
        playerData.instance.DungeonMonstersKilled = 0;

        UIManager.instance.SetUIForWorld();

        // The dungeon flags, the current world and the zeroed kill count are all set before the UI
        // switches and the enemy is summoned.
        AccES.SummonMe();
        AchievementManager.instance.CheckForAchievements();
    }

    public void ExitCurrentWorld()
    {
        AccCS.ShakeCamera(0.4f, 7f);
        AccEM.IsChangeSize = true;
        AccEM.IsExpand = false;

        // Rewards are granted while IsInDungeon is still true and before the normal enemy is
        // summoned. DungoenCurrentlyRunning is left set after exit.
        GiveRewardsForWorld();

        playerData.instance.IsInDungeon = false;
        AccES.SummonMe();

        UIManager.instance.SetUIForNormalMap();

        AchievementManager.instance.CheckForAchievements();
    }

    /// <summary>
    /// Turns each mod on the finished world into rewards, chosen by its ModFunctionName.
    /// TheFloatValue, truncated to int, is the count, so 2.9 gives 2 rewards and values below 1
    /// give none. Names not matched here give nothing.
    /// </summary>
    void GiveRewardsForWorld()
    {
        World AccWorld = playerData.instance.DungoenCurrentlyRunning;

        for (int i = 0; i < AccWorld.MyMods.Count; i++)
        {
            string EventName = AccWorld.MyMods[i].TheMod.ModFunctionName;

            if (EventName == "CardReward")
            {
                for (int a = 0; a < (int)AccWorld.MyMods[i].TheFloatValue; a++)
                {
                    AccIM.CreateCards(AccWorld.WorldLevel);
                }

            }
            else if(EventName == "IdleReward")
            {
                for (int a = 0; a < (int)AccWorld.MyMods[i].TheFloatValue; a++)
                {
                    AccES.DropBook((int)TypesOfCurrencies.DarkWater);
                }
            }
            else if(EventName == "BookReward")
            {
                for (int a = 0; a < (int)AccWorld.MyMods[i].TheFloatValue; a++)
                {
                    AccES.DropBook(-1);
                }
            }
            else if (EventName == "LegendaryCard" || EventName == "EpicCard" || EventName == "RareCard")
            {
                // Each card is built as Normal at the world's level, then set to the mod's
                // RelatedRarity, and placed in the second ALLItemTypes slot.
                for (int a = 0; a < (int)AccWorld.MyMods[i].TheFloatValue; a++)
                {
                    Item NewItem = new Item("Card", ItemMainType.Card, Rarity.Normal);
                    Card NewCard = new Card(AccWorld.WorldLevel, NewItem);

                    NewCard.ChangeRarityToASpecificOne(AccWorld.MyMods[i].TheMod.RelatedRarity);

                    ALLItemTypes AllCard = new ALLItemTypes(NewItem, NewCard, null, null, null);

                    AccIM.AddCardToInventory(AllCard, false);
                }

            }
            else if (EventName == "LegendaryEquipment" || EventName == "EpicEquipment" || EventName == "RareEquipment")
            {
                for (int a = 0; a < (int)AccWorld.MyMods[i].TheFloatValue; a++)
                {
                    // Relics take the fourth ALLItemTypes slot and the value from
                    // FunctionsNeeded.instance.RandomEQ().
                    Item NewItem = new Item("Equipment", ItemMainType.Relic, Rarity.Normal);

                    Relic NewRelic = new Relic(NewItem, AccWorld.WorldLevel, FunctionsNeeded.instance.RandomEQ());

                    NewRelic.ChangeRarityToASpecificOne(AccWorld.MyMods[i].TheMod.RelatedRarity);

                    ALLItemTypes AllRelic = new ALLItemTypes(NewItem, null, null, NewRelic, null);

                    AccIM.AddItemToInventory(AllRelic, true, -1, false, -1);
                }
            }
            else if (EventName == "LegendaryWorld" || EventName == "EpicWorld" || EventName == "RareWorld")
            {
                for (int a = 0; a < (int)AccWorld.MyMods[i].TheFloatValue; a++)
                {
                    // World rewards go in the fifth ALLItemTypes slot and are added to the
                    // inventory with the same arguments as relics.
                    Item NewItem = new Item("World", ItemMainType.World, Rarity.Normal);
                    World NewWorld = new World(NewItem, AccWorld.WorldLevel);

                    NewWorld.ChangeRarityToASpecificOne(AccWorld.MyMods[i].TheMod.RelatedRarity);

                    ALLItemTypes AllWorld = new ALLItemTypes(NewItem, null, null, null, NewWorld);

                    AccIM.AddItemToInventory(AllWorld, true, -1, false, -1);
                }
            }
        }
    }

    /// <summary>
    /// Shows a tutorial only while its seen flag is false, and sets the flag before starting the
    /// message. Because the branches form an else-if chain, one call starts at most one message.
    /// </summary>
    public void CheckTutorials(TutorialMessages TM)
    {
        if (playerData.instance.IsSeenPotionTutorial == false && TM == TutorialMessages.ManaPotionUnlocking)
        {
            playerData.instance.IsSeenPotionTutorial = true;
            AccTM.StartCoroutine(AccTM.ShowTutorialMessage(TM));
        }
        else if(playerData.instance.IsSeenHeroTutorial == false && TM == TutorialMessages.HeroUnlocking)
        {
            playerData.instance.IsSeenHeroTutorial = true;
            AccTM.StartCoroutine(AccTM.ShowTutorialMessage(TM));
        }
        else if(playerData.instance.IsSeenEquipmentTutorial == false && TM == TutorialMessages.RelickUnlocking)
        {
            playerData.instance.IsSeenEquipmentTutorial = true;

            // Free starter equipment is given only before the first reset. The shop is refreshed
            // either way.
            if(playerData.instance.HasDoneResetBefore == false)
            {
                AccES.DropEquipment(false, 0);
            }

            AccSM.RefreshALLItemsInTheShop();
            AccTM.StartCoroutine(AccTM.ShowTutorialMessage(TM));
        }
        else if (playerData.instance.IsSeenBookTutorial == false && TM == TutorialMessages.CurrencyUnlocking)
        {
            playerData.instance.IsSeenBookTutorial = true;

            // Before the first reset the player also gets a RarityChangerToRare book and a potion.
            if(playerData.instance.HasDoneResetBefore == false)
            {
                AccES.DropBook((int)TypesOfCurrencies.RarityChangerToRare);
                AccES.DropPotion(false, 0, true);
            }

            AccTM.StartCoroutine(AccTM.ShowTutorialMessage(TM));
        }
        else if (playerData.instance.IsSeenDungeonTutorial == false && TM == TutorialMessages.WorldsUnlocking)
        {
            playerData.instance.IsSeenDungeonTutorial = true;
            AccTM.StartCoroutine(AccTM.ShowTutorialMessage(TM));
        }
        else if(playerData.instance.IsSeenKnowledgeTutorial == false && TM == TutorialMessages.KnowledgeUnlocking)
        {
            playerData.instance.IsSeenKnowledgeTutorial = true;
            AccTM.StartCoroutine(AccTM.ShowTutorialMessage(TM));
        }
    }

    public void MoreMultiplierBonus()
    {
        if(playerData.instance.EnemiesMaxReachedLevel - 1 == DatabaseManager.StartingLevelForMoreBonus + playerData.instance.CurrentBonusMultiIndex * DatabaseManager.MoreBonusLevelIncremental)
        {
        }
    }

    public void MilestoneManager()
    {
        AccTM.NextMilestone();
    }

    public void LocksRemover()
    {
        AccTM.CheckLocks();
    }

    /// <summary>
    /// Restores the system default cursor 0.1 seconds after the click rather than in the same
    /// frame, and clears ItemSelfer.IsClickedOnCurrency at that moment.
    /// </summary>
    IEnumerator ChangeCursorToDefault()
    {
        yield return new WaitForSeconds(0.1f);
        ItemSelfer.IsClickedOnCurrency = false;
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    /// <summary>
    /// Uses a software cursor with its hotspot at the texture's top-left corner.
    /// </summary>
    public void ChangeCursorToBook()
    {
        Cursor.SetCursor(BookCursor.texture, Vector2.zero, CursorMode.ForceSoftware);
    }

    /// <summary>
    /// LateUpdate runs after every Update in the frame. A left click while NoSaveData's currency
    /// flag is set therefore schedules the reset after other scripts have handled that click.
    /// </summary>
    void LateUpdate()
    {
        if (Input.GetMouseButtonDown(0) && NoSaveData.instance.IsClickingOnCurrency == true)
        {
            StartCoroutine(ChangeCursorToDefault());
        }
    }

    #region Quit Game
    /// <summary>
    /// Records the close time that GetTimePassedWhileOffline measures from on the next launch.
    /// </summary>
    void OnApplicationQuit()
    {
        playerData.instance.TimeWhenGameIsClosed = DateTime.Now;
        SaveLoadManager.instance.Save();
    }

    public void QuitGame()
    {
        playerData.instance.TimeWhenGameIsClosed = DateTime.Now;
        SaveLoadManager.instance.Save();
        Application.Quit();
    }

    #endregion


    #region for additions
    /// <summary>
    /// Each coroutine does its work before its single yield, so starting one applies the bonus at
    /// once.
    /// </summary>
    IEnumerator DropChance(float TheValue)
    {
        playerData.instance.DropChanceIncreases += TheValue;
        // The chance is rebuilt from the base plus all increases so far. For example, a base of
        // 0.1 plus increases totalling 0.05 gives 0.15.
        playerData.instance.EnemyChanceToDropItem = DatabaseManager.EnemyChanceToDropSomething + playerData.instance.DropChanceIncreases;

        yield return null;
    }

    IEnumerator HitTwice(float TheValue)
    {
        playerData.instance.Tree_ChanceToHitTwice += TheValue;

        yield return null;
    }

    IEnumerator LessMonsterToLevelUp(float TheValue)
    {
        // TheValue is truncated, so 1.9 adds 1. The total is capped at
        // MaxMonsterNumberReductionToLevelup.
        playerData.instance.MonstersToLevelUpReduction += (int)TheValue;

        if(playerData.instance.MonstersToLevelUpReduction >= DatabaseManager.MaxMonsterNumberReductionToLevelup)
        {
            playerData.instance.MonstersToLevelUpReduction = DatabaseManager.MaxMonsterNumberReductionToLevelup;
        }

        yield return null;
    }

    IEnumerator ReduceBossHealth(float TheValue)
    {
        // The reduction is cumulative and clamped to MaxBossHealthReduction.
        playerData.instance.BossHealthReduction += TheValue;

        if (playerData.instance.BossHealthReduction >= DatabaseManager.MaxBossHealthReduction)
        {
            playerData.instance.BossHealthReduction = DatabaseManager.MaxBossHealthReduction;
        }

        yield return null;
    }

    IEnumerator ReduceItemsCost(float TheValue)
    {
        playerData.instance.Tree_ShopItemsCostReduction += TheValue;

        if (playerData.instance.Tree_ShopItemsCostReduction >= DatabaseManager.MaxItemsCostReduction)
        {
            playerData.instance.Tree_ShopItemsCostReduction = DatabaseManager.MaxItemsCostReduction;
        }

        // Prices are recalculated after the clamp, so they use the capped reduction.
        AccSM.ChangePriceOfAllItemsBecauseOfReduction();

        yield return null;
    }
#endregion for additions
}
