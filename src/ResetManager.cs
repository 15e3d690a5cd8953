/*
 * Runs a reset of the player's run. It grants knowledge points for levels gained since the
 * previous reset, clears inventories and restores playerData fields and player stats to starting
 * values. The UI, shop, enemy and tutorial managers then rebuild from the new state. Start finds
 * the managers by GameObject name, so ResetInventory can only run after it. Stats are rebuilt by
 * starting PlayerManager's coroutines by name, and each applies immediately.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetManager : MonoBehaviour
{

    InventoryManager AccIM;
    EnemySelfer AccES;
    ShopManager AccSM;
    TutorialManager AccTM;

    /// <summary>
    /// Re-enabled on every reset, together with DidResetTreeThisReset being cleared.
    /// </summary>
    public Button TreeResetButton;

    void Start()
    {
        AccTM = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        AccIM = GameObject.Find("InventoryManager").GetComponent<InventoryManager>();
        AccES = GameObject.Find("Enemy").GetComponent<EnemySelfer>();
        AccSM = GameObject.Find("ShopManager").GetComponent<ShopManager>();
    }

    public void ResetInventory()
    {

        playerData.instance.HowManyResetDone++;
        playerData.instance.HasDoneResetBefore = true;
        // Points are awarded only for levels gained since the previous reset: level 12 with 8 at
        // the last reset adds 4, then 12 becomes the new baseline. A level at or below the
        // baseline adds nothing.
        if(playerData.instance.KnowledgeLevel - playerData.instance.KnowledgeLevelFromLastReset > 0)
        {
            playerData.instance.UnspentKnowledgePoint += playerData.instance.KnowledgeLevel - playerData.instance.KnowledgeLevelFromLastReset;
        }
        playerData.instance.KnowledgeLevelFromLastReset = playerData.instance.KnowledgeLevel;

        AccIM.RemoveAllRelicsFromRelicInventory(false);

        // Recomputed from the current KnowledgeLevel before ResetData, which does not touch these
        // fields.
        ChangeDamageOfKnowledgeLevel();
        ResetData();

        AccIM.RemoveAllExtraTabs();
        AccIM.RemoveAllCardsFromCardsInventory(false);
        AccIM.RemoveAllItemsFromMainInventory(false);

        UIManager.instance.SetupALLManagers();
        UIManager.instance.CheckLevelArrowsActivation();
        UIManager.instance.CheckForShopAndCashShopAvailability();

        // Runs after ResetData, so EnemiesMaxReachedLevel here is the fresh starting level, 1 +
        // Tree_StartingLevel. The bonus applies only when that starting level already reaches the
        // equipment unlock. ResetData set gold to 0, so the player ends with exactly the bonus,
        // clamped by ChangeGold.
        if(playerData.instance.EnemiesMaxReachedLevel >= playerData.instance.EquipmentUnlockLevel)
        {
            PlayerManager.instance.ChangeGold(DatabaseManager.BonusGoldForUnlockingEquipment);
            AccSM.RefreshALLItemsInTheShop();
        }

        AccES.SummonMe();
        AccES.PreHeroPos(); //IT IS SAME AS PlayerHero.transform.position = PreHeroPosition.position; >> Just a void to call it.
        AccES.CheckForCastingAndIdleMode(); //Call ChangeHeroAnimationState() for both > Combat Idle, Light Idle
        AccTM.CheckLocks();
        AccTM.LevelMilestoneListChanger(); //Don't touch >> check the tutorial list manager for more informaton of what is going on here!
        ManagerOfTheGame.instance.MilestoneManager();

        // Gives one potion per starting-potion point; at 0 none are given.
        for(int i = 0;i < playerData.instance.Tree_StartingPotions;i++) //NOTE GIVE STARTING POTION FROM TREE TO PLAYER
        {
            AccES.DropPotion(false,0,true); //Give "X" Potion When Start
        }

        TreeResetButton.interactable = true;
        playerData.instance.DidResetTreeThisReset = false;

        AccES.ChangeMaxNumberOfEnemies();
        UIManager.instance.ChangeEnemyCounterLevelText();
        UIManager.instance.CheckResetWorldButton();
        
    }

    //KNOWLEDGE MANAGER ON RESET
    public void ChangeDamageOfKnowledgeLevel()
    {
        // Each knowledge level adds Knowledge_PotionMultiplierIncreaser percent to potion damage.
        // Example: if GetKnowledgeInc returned 0, the step is 50, and level 4 gives 1 + 200 / 100
        // = 3.
        playerData.instance.Knowledge_PotionMultiplierIncreaser = 50 + DatabaseManager.GetKnowledgeInc();
        playerData.instance.PotionsDamageMultiplier = 1 + (playerData.instance.KnowledgeLevel * playerData.instance.Knowledge_PotionMultiplierIncreaser) / 100;
    }


    /// <summary>
    /// Stores only the after-rebirth step; PotionsDamageMultiplier is not recomputed here.
    /// </summary>
    public void SetKnowledgeMultiAfterRebirthValue() //After rebirth "Kind of"
    {
        playerData.instance.Knowledge_PotionMultiplierIncreaserAFTERREBIRTH = 50 + DatabaseManager.GetKnowledgeInc();
    }

    public void ResetData() //HIGHLY IMPORTANT : Kills, HP, X, Y EVERYTHING !!!
    {
        playerData.instance.IsFreshNewGame = false;
        playerData.instance.IsResetEverythingWhenTheGameRestart = false;

        playerData.instance.CurrentBonusMultiIndex = 0;

        playerData.instance.PlayerGold = 0;
        playerData.instance.ShopCurrentLevel = 0;
        playerData.instance.NumberOfTabs = 1;

        // Each reset restarts at level 1 plus the tree's starting-level bonus, and the current
        // level is set to match.
        playerData.instance.EnemiesMaxReachedLevel = 1 + playerData.instance.Tree_StartingLevel;
        playerData.instance.EnemiesCurrentLevel = playerData.instance.EnemiesMaxReachedLevel;
        playerData.instance.EnemiesKilledInThisLevelOutOfMax = 0;

        playerData.instance.DungoenCurrentlyRunning = null;
        playerData.instance.DungeonMonstersKilled = 0;
        playerData.instance.IsInDungeon = false;

        // The tap-mode flag is saved because the next call turns it off. It is switched back on
        // below only when the new starting level is past HeroUnlockLevel.
        bool AreTap = playerData.instance.IsDisableClickAndDoubleAttackSpeed;
        ManagerOfTheGame.instance.IsDisableClickAndDoubleAttackSpeed(false);

        playerData.instance.DropChanceIncreases = 0;
        playerData.instance.BossHealthReduction = 0;
        playerData.instance.MonstersToLevelUpReduction = 0;
        
        playerData.instance.MaxNumberOfStacks = 30;
        // Runs after the level and mode fields are reset.
        ResetPlayerStats();
        
        if (AreTap && (playerData.instance.EnemiesMaxReachedLevel > playerData.instance.HeroUnlockLevel))
        {
            ManagerOfTheGame.instance.IsDisableClickAndDoubleAttackSpeed(true);
        }

        UIManager.instance.SetupAllToggles();
    }

    /// <summary>
    /// Zeroes the stats and rebuilds starting values in order. Each coroutine runs to its yield
    /// when started, so later calls see the earlier results.
    /// </summary>
    void ResetPlayerStats()
    {
        PlayerManager.instance.MakePlayerStatsZEROES();

        // DamageCalculator lifts both zeroed flat damages to their starting floors, so a zero call
        // sets them; adding the starting values on top would start the run doubled.
        PlayerManager.instance.StartCoroutine("FlatHeroDamage",new CustomDoubleBool(0,true));

        // A fixed value of 100 after zeroing.
        PlayerManager.instance.StartCoroutine("CastSpeed", new CustomFloatBool(100, true));
        PlayerManager.instance.StartCoroutine("CriticalChance",new CustomFloatBool(playerData.instance.StartingPlayerCriticalChance,true));
        PlayerManager.instance.StartCoroutine("CriticalMulti",new CustomFloatBool(playerData.instance.StartingPlayerCriticalMultiplier,true));

        // Attack speed is stored times 100 and set directly. AttackSpeed with 0 then applies the
        // just-zeroed percent bonus (factor 1) and the cap. Example: a starting speed of 1.5 gives
        // flat and effective values of 150.
        playerData.instance.FlatPlayerAttackSpeed = playerData.instance.StartingPlayerAttackSpeed * 100;
        PlayerManager.instance.StartCoroutine("AttackSpeed",new CustomFloatBool(0,true));
    }

}
