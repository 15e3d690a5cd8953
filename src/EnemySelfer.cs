/*
 * Runs the single on-screen enemy of a clicker loop, reusing one object for every monster rather
 * than creating new ones. Start finds the managers, sets which features are shown, and calls
 * SummonMe, which decides boss status, picks random sprites and loads health through
 * SetInfosForEnemy. Clicks, the auto clicker in Update, InstaKill and the delayed HitTwice
 * coroutine all go through TakeDamage. When health drops below 1, KillMe rolls gold and loot,
 * advances the level or dungeon counters, waits, then calls SummonMe again on this same object.
 * Drop chances and progress live in playerData.instance, so they carry over from one kill to the
 * next, while Update drives the boss timer and the death fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Linq;

public class EnemySelfer : MonoBehaviour
{

    //auto
    private float TimerForClicker;
    /// <summary>
    /// Turned on and off by ActivateAutoClicker and read in Update.
    /// </summary>
    private bool IsAutoClickerActive;

    //Assignables
    public SpriteRenderer RightSR;
    public SpriteRenderer LeftSR;
    public SpriteRenderer WingSR;
    public Animator WingAnimator;
    /// <summary>
    /// Turned off in KillMe and back on in SummonMe; SummonMe fetches it again if Start has not run
    /// yet.
    /// </summary>
    private BoxCollider2D MyCol;
    public Text MyHealthText;
    public Image HealthBar;
    public GameObject CastingGO, TimerParent, PlayerGo, IdleModeGO;
    public EnemyFly GraphicsFlyer;
    //only in boss
    public Text MyTimeText;
    public Image TimeBar;
    /// <summary>
    /// Seconds of boss time used up, raised in fixed steps of TimerIncEvery by TimingManager and
    /// reset by SummonMe.
    /// </summary>
    private float CurrentTimer;
    /// <summary>
    /// timerForUpdate collects deltaTime until the next timer step; TimerPercentage is the share of
    /// boss time used up.
    /// </summary>
    private float timerForUpdate, TimerPercentage;
    /// <summary>
    /// Set by SummonMe before SetInfosForEnemy reads it; it also controls the damage bonus, the
    /// instant-kill roll, the timer and how a kill levels up.
    /// </summary>
    private bool IsBoss;
    public FloatingNumbersManager AccFNM;


    //Infos
    private double MyCurrentHealth, MyMaxHealth;
    private double HBPercentage;
    /// <summary>
    /// Set just before KillMe starts, so the later hits, the auto clicker and HitTwice cannot kill
    /// the enemy twice; SummonMe clears it.
    /// </summary>
    private bool IsDead;
    /// <summary>
    /// Length of one boss timer step in seconds.
    /// </summary>
    private float TimerIncEvery = 0.1f;
    /// <summary>
    /// Wait in KillMe between the death and the next SummonMe.
    /// </summary>
    private float DelayToDestroyEnemy = 0.4f;
    /// <summary>
    /// True while the hero is locked and the enemy sits at x = -375; LevelingManager moves it to x
    /// = 0 once the hero unlocks.
    /// </summary>
    private bool IsInMiddle = true;

    /// <summary>
    /// The same random index picks both halves, Sp1 for the left renderer and Sp2 for the right.
    /// </summary>
    public TwoSprite[] AimsSprite;
    /// <summary>
    /// Matches WingsAnimation by index, so WingsAnimation needs at least as many entries as
    /// WingsSprite.
    /// </summary>
    public Sprite[] WingsSprite;
    public RuntimeAnimatorController[] WingsAnimation;

    //manager access
    private InventoryManager AccIM;
    private GFXManager GInstance;
    private SoundManager SInstance;
    private ShopManager AccSM;
    private CastingManager AccCM;
    private TooltipManager AccTM;

    //Fading
    private bool IsStartFading;
    /// <summary>
    /// Alpha taken away per second while fading.
    /// </summary>
    public float FadingRate;
    /// <summary>
    /// Working colour shared by SummonMe and Fading for setting alpha on all three renderers.
    /// </summary>
    private Color CurrentAlpha;

    /// <summary>
    /// The managers are looked up by GameObject name, so those objects must exist in the scene
    /// before this runs.
    /// </summary>
    private void Start()
    {
        // EnemyDiedCheckForItemsLoot may already have filled this if it was called before Start.
        if (AccIM == null)
        {
            AccIM = GameObject.Find("InventoryManager").GetComponent<InventoryManager>();
        }
        AccSM = GameObject.Find("ShopManager").GetComponent<ShopManager>();
        AccCM = GameObject.Find("CastingManager").GetComponent<CastingManager>();
        AccTM = GameObject.Find("TooltipManager").GetComponent<TooltipManager>();
        GInstance = GFXManager.instance;
        SInstance = SoundManager.instance;
       
        CheckForCastingAndIdleMode();

        MyCol = GetComponent<BoxCollider2D>();
        PreHeroPos();

        if (playerData.instance.EnemiesMaxReachedLevel > 25)
        {
            playerData.instance.MaxNumberOfEnemiesPerMap = 10 - playerData.instance.Tree_MonstersRequiredToLevelUpReduction;
        }
        //other
        playerData.instance.MaxNumberOfEnemiesPerMap = 10 - playerData.instance.Tree_MonstersRequiredToLevelUpReduction;
        ChangeMaxNumberOfEnemies();
        // Refreshes the kill counter text, then spawns the first enemy.
        UIManager.instance.ChangeEnemyCounterLevelText();
        SummonMe();
    }

    /// <summary>
    /// Casting shows from its unlock level. After a reset, idle mode is always shown; before one,
    /// it follows the idle book unlock level.
    /// </summary>
    public void CheckForCastingAndIdleMode()
    {
        //casting
        if (playerData.instance.EnemiesMaxReachedLevel >= playerData.instance.CastingUnlockLevel)
        {
            CastingGO.SetActive(true);
        }
        else if(playerData.instance.EnemiesMaxReachedLevel < playerData.instance.CastingUnlockLevel && CastingGO.activeInHierarchy )
        {
            CastingGO.SetActive(false);
        }
        //idle
        if (!playerData.instance.HasDoneResetBefore)
        {
            if (playerData.instance.EnemiesMaxReachedLevel >= playerData.instance.IdleBookUnlockLevel)
            {
                IdleModeGO.SetActive(true);
            }
            else if (playerData.instance.EnemiesMaxReachedLevel < playerData.instance.IdleBookUnlockLevel)
            {
                IdleModeGO.SetActive(false);
            }
        }
        else
        {
            IdleModeGO.SetActive(true);
        }
    }

    /// <summary>
    /// Before the hero unlocks, the player is hidden and the enemy is moved to x = -375 with its y
    /// kept. Afterwards the enemy is centred at x = 0 and the player is shown with its animator
    /// restarted through Play(0).
    /// </summary>
    public void PreHeroPos()
    {
        if (playerData.instance.EnemiesMaxReachedLevel < playerData.instance.HeroUnlockLevel)
        {
            PlayerGo.SetActive(false);
            transform.position = new Vector2(-375, transform.position.y);
            IsInMiddle = true;
        }
        else
        {
            IsInMiddle = false;
            transform.position = new Vector2(0, transform.position.y);
            PlayerGo.SetActive(true);
            PlayerGo.GetComponent<Animator>().Play(0);
        }
    }

    /// <summary>
    /// Creates a Normal relic at the given level and adds it with the second argument true. The
    /// relic goes in the fourth ALLItemTypes slot, as in DropEquipment.
    /// </summary>
    void TestAddRelic(int LevelOfItem)
    {
        Item im1 = new Item("Equipment", ItemMainType.Relic, Rarity.Normal);
        Relic r = new Relic(im1, LevelOfItem, FunctionsNeeded.instance.RandomEQ());

        ALLItemTypes ALIT = new ALLItemTypes(im1, null, null, r, null);
        AccIM.AddItemToInventory(ALIT, true);

    }

    void PickRandomAim()
    {
        // The int overload of Random.Range leaves out the max, so the index is always inside the
        // array; an empty array would throw.
        int RandomNumber = Random.Range(0, AimsSprite.Length);
        RightSR.sprite= AimsSprite[RandomNumber].Sp2;
        LeftSR.sprite = AimsSprite[RandomNumber].Sp1;
    }

    void PickRandomWing()
    {
        // The same index picks the wing sprite and its animator controller, so the two stay
        // matched.
        int RandomNumber = Random.Range(0, WingsSprite.Length);
        WingSR.sprite = WingsSprite[RandomNumber];
        WingAnimator.runtimeAnimatorController = WingsAnimation[RandomNumber];
    }

   

    /// <summary>
    /// A boss appears when EnemiesCurrentLevel is a multiple of BossMonsterEveryLevel, outside a
    /// dungeon only. If that constant were 5, levels 5, 10 and 15 would be bosses.
    /// </summary>
    public void SummonMe()
    {
        //boss?
         if(playerData.instance.EnemiesCurrentLevel % DatabaseManager.BossMonsterEveryLevel == 0 && !playerData.instance.IsInDungeon)
        {
            CurrentTimer = 0;
            TimerParent.SetActive(true);
            IsBoss = true;
        }
        else
        {
            if(TimerParent.activeInHierarchy)
            {
                TimerParent.SetActive(false);
            }
            IsBoss = false;
        }
        //other
        CurrentTimer = 0;
        if (MyCol == null)
        {
            MyCol = GetComponent<BoxCollider2D>();
        }
        // Resets the flight position before the new look is applied.
        GraphicsFlyer.StartFlyingAndResetPosToZero();

        PickRandomAim();
        PickRandomWing();
        WingAnimator.Play(0);
       
        MyCol.enabled = true;
        IsStartFading = false;
        // Sets alpha back to 1 after the fade from the last death. The RGB comes from RightSR, so
        // all three renderers share its tint.
        CurrentAlpha = RightSR.color;
        CurrentAlpha.a = 1;
        RightSR.color = CurrentAlpha;
        LeftSR.color = CurrentAlpha;
        WingSR.color = CurrentAlpha;


        // Inside a dungeon, health scales with the running world's level instead of the map level.
        if (!playerData.instance.IsInDungeon)
        {
            SetInfosForEnemy(playerData.instance.EnemiesCurrentLevel);
        }
        else
        {
            SetInfosForEnemy(playerData.instance.DungoenCurrentlyRunning.WorldLevel);
        }
        IsDead = false;
        // SetInfosForEnemy gives back health through NoSaveData.instance.EnemyHealth, so it has to
        // run first.
        MyMaxHealth = NoSaveData.instance.EnemyHealth;
        MyCurrentHealth = MyMaxHealth;
        HBPercentage = 1;
        HealthBar.fillAmount = (float)HBPercentage;
        MyHealthText.text = FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(MyCurrentHealth);
        AchievementManager.instance.CheckForAchievements();
    }



    /// <summary>
    /// Works only while the game is not paused. When clicking is turned off, a zero Idle number
    /// shows instead of damage. The sound and hit effect play either way, even on a dead enemy.
    /// </summary>
    public void ClickOnMonsterToTakeDamage()
    {
        if (Time.timeScale > 0)
        {
            if (!playerData.instance.IsDisableClickAndDoubleAttackSpeed)
            {
                if (!IsDead)
                {
                    TakeDamage(playerData.instance.PlayerTotalClickDamage);
                }
                else
                {
                    AccFNM.GenerateFloatingNumber(0, TypeOfHits.Dead, (Vector2)transform.position);
                }
            }
            else
            {
               
                AccFNM.GenerateFloatingNumber(0, TypeOfHits.Idle, (Vector2)transform.position);
            }
            SInstance.UnleashClickAttackSoundEffect();
            GInstance.ClickHitCaller(FunctionsNeeded.instance.MouseWorldPosition());
        }
    }

    /// <summary>
    /// Passes twice the max health through TakeDamage, so the boss bonus, the random change, the
    /// crit and the floating numbers still apply.
    /// </summary>
    public void InstaKill()
    {
        TakeDamage(2*MyMaxHealth);
    }

    /// <summary>
    /// Deals the same damage again 0.15 s later with IsTriggerHitTwice false, so it cannot chain.
    /// The boss bonus and random change are applied to it once more. If the enemy is dead by then,
    /// the IsDead check skips it, since the new summon comes only after the longer
    /// DelayToDestroyEnemy.
    /// </summary>
    IEnumerator HitTwice(double DamageAmount)
    {
        yield return new WaitForSeconds(0.15f);
        TakeDamage(DamageAmount, false);
    }


    //when enemy hits 
    public void TakeDamage(double DamageAmount, bool IsTriggerHitTwice = true )
    {
        // The boss bonus and the random change are applied before the IsDead check, so they run
        // even on hits that are then ignored.
        if (IsBoss)
        {
            DamageAmount *= (1 + playerData.instance.Tree_BossesDamageTakeIncreases / 100);
        }
        DamageAmount = AccFNM.getNumberRandomNear10(DamageAmount);
        if (!IsDead)
        {
            // Only first hits roll for a second hit and an instant kill; hits from HitTwice skip
            // both.
            if (IsTriggerHitTwice)
            {
                //hit twice
                float RandomNumber = Random.Range(1f, 100f);
                if (RandomNumber <= playerData.instance.Tree_ChanceToHitTwice)
                {
                    StartCoroutine(HitTwice(DamageAmount));
                }
                if (!IsBoss)
                {
                    // An instant kill only sets health to 0. The damage below is still taken off,
                    // and the result is clamped back to 0.
                    float RandomNumbertwo = Random.Range(0f, 99f);
                   
                    if (RandomNumbertwo <= playerData.instance.Tree_ChanceToInstantlyKillNormalMonster)
                    {
                        MyCurrentHealth = 0;
                    }
                }
            }
            //critical
            float RandNum = Random.Range(1, 101);

            if (RandNum <= playerData.instance.PlayerCriticalChance)
            {
                // The multiplier is divided by 100 before it scales the damage.
                DamageAmount *= (playerData.instance.PlayerCriticalMulti / 100);

                AccFNM.GenerateFloatingNumber(DamageAmount, TypeOfHits.Critial, (Vector2)transform.position);
            }
            else
            {
                AccFNM.GenerateFloatingNumber(DamageAmount, TypeOfHits.NormalEnemy, (Vector2)transform.position);
            }


            MyCurrentHealth -= DamageAmount;


            // Negative damage can heal, but only up to max. Any value under 1 counts as zero, so a
            // fractional leftover still kills.
            if (MyCurrentHealth > MyMaxHealth)
            {
                MyCurrentHealth = MyMaxHealth;
            }
            else if (MyCurrentHealth < 1)
            {
                MyCurrentHealth = 0;
            }
            // For example, 250 left of 1000 fills the bar to 0.25.
            HBPercentage = MyCurrentHealth / MyMaxHealth;
            HealthBar.fillAmount = (float)HBPercentage;
            MyHealthText.text = FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(MyCurrentHealth);
            if (MyCurrentHealth < 1)
            {
                MyHealthText.text = "Dead";
                IsDead = true;
                StartCoroutine(KillMe());
            }
        }
    }

    /// <summary>
    /// Turns off the collider and starts the fade right away. The drops, progress and next summon
    /// come after.
    /// </summary>
    public IEnumerator KillMe()
    {
        MyCol.enabled = false;
        IsStartFading = true;
        GraphicsFlyer.StopFlying();
        //for achievements
        if (playerData.instance.EnemiesCurrentLevel >= DatabaseManager.LevelForWhichAGuranteedCardWillDrop && !playerData.instance.IsTookGuranteedLoot)
        {
            playerData.instance.IsTookGuranteedLoot = true;
            playerData.instance.EnemyChanceToDropItem = 100f;
        }
            playerData.instance.HowManyMonstersKilled += 1;
        
        EnemyDiedCheckForScrap();
        EnemyDiedCheckForItemsLoot();

        if (!playerData.instance.IsInDungeon)
        {
            // Progress counts only on the highest level reached. Replaying a lower level gives
            // drops but never levels up.
            if (playerData.instance.EnemiesCurrentLevel == playerData.instance.EnemiesMaxReachedLevel)
            {
                if (IsBoss)
                {
                    if (playerData.instance.EnemiesMaxReachedLevel > playerData.instance.EquipmentUnlockLevel)
                    {
                        AccSM.RefreshALLItemsInTheShop();
                    }
                    //talent
                    for (int i = 0; i < playerData.instance.Tree_BosessDropAdditionalPotions; i++)
                    {
                        DropPotion();
                    }
                    //other
                    LevelingManager();
                }
                else
                {
                    // A normal kill adds to the map counter. Reaching MaxNumberOfEnemiesPerMap
                    // levels up the map.
                    playerData.instance.EnemiesKilledInThisLevelOutOfMax += 1;
                    UIManager.instance.ChangeEnemyCounterLevelText();
                    if (playerData.instance.EnemiesKilledInThisLevelOutOfMax >= playerData.instance.MaxNumberOfEnemiesPerMap)
                    {
                        LevelingManager();
                    }
                }
            }
        }
        else
        {
            //world 
            WorldKillingManager();
            //check end of the world
            if (playerData.instance.DungeonMonstersKilled >= playerData.instance.DungoenCurrentlyRunning.NumberOfMonsters)
            {
                // Once the dungeon's monster count is reached, the world is left and the coroutine
                // stops before SummonMe, so no new enemy is spawned here.
                ManagerOfTheGame.instance.ExitCurrentWorld();                
                yield break;
            }
        }
        AchievementManager.instance.CheckForAchievements();
        yield return new WaitForSeconds(DelayToDestroyEnemy);
        // The counter is refreshed again after the wait, then the next enemy is spawned.
        UIManager.instance.ChangeEnemyCounterLevelText();
        SummonMe();
    }

    /// <summary>
    /// Raises the highest level reached by one and moves the current level to it, then runs the
    /// unlock, shop, lock, multiplier and milestone updates for the new level.
    /// </summary>
    void LevelingManager()
    {
        // Called before and after the level rises; only the second call uses the new level.
        ChangeMaxNumberOfEnemies();

        playerData.instance.EnemiesKilledInThisLevelOutOfMax = 0;
        playerData.instance.EnemiesMaxReachedLevel += 1;
        playerData.instance.EnemiesCurrentLevel = playerData.instance.EnemiesMaxReachedLevel;
        ChangeMaxNumberOfEnemies();
        UIManager.instance.CheckLevelArrowsActivation();
        UIManager.instance.CheckForShopAndCashShopAvailability();
        ForTutorialsAndWorksForMilestoneAswell();
        //Manager Data
        UIManager.instance.ChangeRefreshShopPrice();
        ManagerOfTheGame.instance.LocksRemover();
        ManagerOfTheGame.instance.MoreMultiplierBonus();
        ManagerOfTheGame.instance.MilestoneManager();

        //other
        if(IsInMiddle && playerData.instance.EnemiesMaxReachedLevel >= playerData.instance.HeroUnlockLevel)
        {
            IsInMiddle = false;
            transform.position = new Vector2(0, transform.position.y);
            PlayerGo.SetActive(true);
            PlayerGo.GetComponent<Animator>().Play(0);
        }


        //knowledge
        if (playerData.instance.EnemiesMaxReachedLevel > playerData.instance.KnowledgeUnlockLevel)
        {
            float Multiplers = 1;
            if (IsBoss)
            {
                Multiplers = playerData.instance.Tree_BossesExpMultiplier;
            }
            PlayerManager.instance.KnowledgeManager(DatabaseManager.KnowledgeExpGainedFromFinishingMap(playerData.instance.EnemiesMaxReachedLevel, true) * Multiplers);
        }
    }

    /// <summary>
    /// The level only ever goes up by one here, so each equality check fires once, on the exact
    /// level that unlocks the feature.
    /// </summary>
    void ForTutorialsAndWorksForMilestoneAswell()
    {
        //intros
        if (playerData.instance.EnemiesMaxReachedLevel == playerData.instance.HeroUnlockLevel)
        {
            ManagerOfTheGame.instance.CheckTutorials(TutorialMessages.HeroUnlocking);
        }
        // Unlocking equipment also gives bonus gold and refreshes the shop.
        if (playerData.instance.EnemiesMaxReachedLevel == playerData.instance.EquipmentUnlockLevel)
        {
            ManagerOfTheGame.instance.CheckTutorials(TutorialMessages.RelickUnlocking);
            
            PlayerManager.instance.ChangeGold(DatabaseManager.BonusGoldForUnlockingEquipment);
            AccSM.RefreshALLItemsInTheShop();
        }
        if (playerData.instance.EnemiesMaxReachedLevel == playerData.instance.BookUnlockLevel)
        {
            ManagerOfTheGame.instance.CheckTutorials(TutorialMessages.CurrencyUnlocking);
        }
        // Casting is shown, set up and started right away instead of waiting for the next Start.
        if (playerData.instance.EnemiesMaxReachedLevel == playerData.instance.CastingUnlockLevel)
        {
            ManagerOfTheGame.instance.CheckTutorials(TutorialMessages.CastingUnlocking);
            CastingGO.SetActive(true);
            AccCM.AssignCastingFunction();
            AccCM.StartCasting();
        }
        if (playerData.instance.EnemiesMaxReachedLevel == playerData.instance.IdleBookUnlockLevel)
        {
            IdleModeGO.SetActive(true);
        }
        if (playerData.instance.EnemiesMaxReachedLevel == playerData.instance.DungeonUnlockLevel)
        {
            ManagerOfTheGame.instance.CheckTutorials(TutorialMessages.WorldsUnlocking);
            DropDungeon(); 
        }
        if (playerData.instance.EnemiesMaxReachedLevel == playerData.instance.KnowledgeUnlockLevel)
        {
            UIManager.instance.CheckResetWorldButton();
            ManagerOfTheGame.instance.CheckTutorials(TutorialMessages.KnowledgeUnlocking);
            // The first time through, before any reset, the tooltip is hidden and the Worlds menu
            // opens.
            if(!playerData.instance.HasDoneResetBefore)
            {
                AccTM.HideTooltip();
                UIManager.instance.MainUIButtonsPresses((int)MenuEnum.Worlds);
            }
        }
        // Before any reset, reaching the idle book level also gives one DarkWater book, on top of
        // turning on IdleModeGO above.
        if (playerData.instance.EnemiesMaxReachedLevel == playerData.instance.IdleBookUnlockLevel && !playerData.instance.HasDoneResetBefore)
        {
            DropBook((int)TypesOfCurrencies.DarkWater); 
        }



        OldCashShopFeatures();
    }

    /// <summary>
    /// Each matching entry counts separately, so a level listed twice in either array would give
    /// its reward twice.
    /// </summary>
    void OldCashShopFeatures()
    {
        for (int i = 0; i < DatabaseManager.CardStackSizeUnlockLevel.Length; i++)
        {
            if (playerData.instance.EnemiesMaxReachedLevel == DatabaseManager.CardStackSizeUnlockLevel[i])
            {
                playerData.instance.MaxNumberOfStacks += DatabaseManager.StackOfPotionIncreases;
            }
        }
        for (int i = 0; i < DatabaseManager.InventoryTabUnlockLevel.Length; i++)
        {
            if (playerData.instance.EnemiesMaxReachedLevel == DatabaseManager.InventoryTabUnlockLevel[i])
            {
                // The tab count goes up first, so CreateANewTab gets the new total.
                playerData.instance.NumberOfTabs += 1;
                AccIM.CreateANewTab(playerData.instance.NumberOfTabs);
            }
        }
    }

    void WorldKillingManager()
    {
        playerData.instance.DungeonMonstersKilled += 1;
    }

    //Shop and drops feature-------------------
    public void EnemyDiedCheckForScrap()
    {
        if (playerData.instance.EnemiesMaxReachedLevel >= playerData.instance.EquipmentUnlockLevel)
        {
            playerData.instance.EnemyChanceToDropGold = DatabaseManager.EnemyChanceToDropGold + playerData.instance.DropChanceIncreases;
            float RandomNumber = Random.Range(1f, 100f);

            if (playerData.instance.EnemiesCurrentLevel > playerData.instance.HeroUnlockLevel)
            {
                // TimeNeeded estimates seconds to kill at the hero's damage rate. With 1000
                // health, 50 hero damage and 200 attack speed, that is 1000 / (50 × 2) = 10 s. If
                // that is under 70% of the scaled timer, the chance switches to the value for high
                // damage.
                float time = (DatabaseManager.MaxTimerForEnemies/DatabaseManager.BossHealthMultiplier) * 0.7f;
                double TimeNeeded = MyMaxHealth / (playerData.instance.PlayerTotalHeroDamage * playerData.instance.PlayerAttackSpeed / 100);
                if (TimeNeeded < time)
                {
                    playerData.instance.EnemyChanceToDropGold = DatabaseManager.EnemyChanceToDropGoldIfDamageIsTooHigh + playerData.instance.DropChanceIncreases;
                }
            }
            // The float roll runs from 1 to 100 inclusive, so a chance of 30 drops gold on about
            // 30% of kills.
            if (RandomNumber <= playerData.instance.EnemyChanceToDropGold)
            {


                PlayerManager.instance.ChangeGold(DatabaseManager.GoldOfEnemy(playerData.instance.EnemiesCurrentLevel));
            }
        }
    }

    /// <summary>
    /// Also used for idle gains, where IsIdle and LV are set; it returns whether an item was added.
    /// A miss raises the stored chance for the next try.
    /// </summary>
    public bool EnemyDiedCheckForItemsLoot(bool IsIdle = false, int LV = 0)
    {
        if (AccIM == null)
        {
            AccIM = GameObject.Find("InventoryManager").GetComponent<InventoryManager>();
        }
        float RandomNumber = Random.Range(1f, 100f);
        //increase drop rate if number too high
        if(playerData.instance.IsInDungeon && !IsIdle)
        {
            RandomNumber = 0;
        }
        // This uses the same damage estimate as the gold roll. When it passes, the chance goes
        // back to base, clearing any built-up chance and any guaranteed 100.
        if (playerData.instance.EnemiesCurrentLevel > playerData.instance.HeroUnlockLevel)
        {
            float time = (DatabaseManager.MaxTimerForEnemies/DatabaseManager.BossHealthMultiplier) * 0.7f;
            double TimeNeeded = MyMaxHealth / (playerData.instance.PlayerTotalHeroDamage * playerData.instance.PlayerAttackSpeed / 100);
            if (TimeNeeded < time )
            {
                playerData.instance.EnemyChanceToDropItem = DatabaseManager.EnemyChanceToDropSomething + playerData.instance.DropChanceIncreases;
            }
        }
        if (IsIdle)
        {
            playerData.instance.EnemyChanceToDropItem = DatabaseManager.EnemyChanceToDropSomething + playerData.instance.DropChanceIncreases;
        }
            
        // A hit also marks the guaranteed loot as taken. DropLootFromEnemy resets the chance to
        // base before it picks a category.
        if (RandomNumber <= playerData.instance.EnemyChanceToDropItem)
        {
            playerData.instance.IsTookGuranteedLoot = true;
            return DropLootFromEnemy(LV);
        }
        else
        {
            // The chance grows only while it is under the cap, so the last step can take it past
            // the cap by up to one increase.
            if (playerData.instance.EnemyChanceToDropItem < DatabaseManager.MaxChanceToDropSomthing)
            {
                playerData.instance.EnemyChanceToDropItem += DatabaseManager.DropChanceIncreaseIfNothingDropped;
            }
        }
        return false ;
    }

    /// <summary>
    /// Picks potion, equipment, book or world through weighted rolls. With weights 50, 30, 15, 5
    /// and a roll of 60, the running total passes 50 and then reaches 80 at index 1, so equipment
    /// drops.
    /// </summary>
    public bool DropLootFromEnemy(int LV=0)
    {
        playerData.instance.EnemyChanceToDropItem = DatabaseManager.EnemyChanceToDropSomething + playerData.instance.DropChanceIncreases;

        float a = 0;
        //from what it drops
        float Dungeon_DropChance = playerData.instance.DungeonDropChance * (1 + playerData.instance.Tree_AdditionalDungeonDropChance / 100);
        float[] DropChanceArray = { playerData.instance.PotionDropChance, playerData.instance.EquipmentDropChance, playerData.instance.BookDropChance, Dungeon_DropChance };

        float RandN = Random.Range(1f, DropChanceArray.Sum());
        for (int i = 0; i < DropChanceArray.Length; i++)
        {
            a += DropChanceArray[i];
            if (RandN <= a)
            {
                if (i == 0)
                {
                    return DropPotion(false, LV);
                }
                else if (i == 1 && playerData.instance.EnemiesCurrentLevel >= playerData.instance.EquipmentUnlockLevel)
                {
                    return DropEquipment(false, LV);
                }
                else if (i == 2 && playerData.instance.EnemiesCurrentLevel >= playerData.instance.BookUnlockLevel)
                {
                    return DropBook();
                }
                else if (i == 3 && playerData.instance.EnemiesCurrentLevel >= playerData.instance.DungeonUnlockLevel)
                {
                    return DropDungeon(false, LV);
                }
                else
                {
                    return DropPotion(false, LV);
                }
            }
        }
        return false;
    }

    
    /// <summary>
    /// Needs a free slot. The drop level is the current level, or the world level inside a dungeon,
    /// or the highest level when the flag is set; a positive LV overrides all of these.
    /// </summary>
    public bool DropEquipment(bool IsGiveEneimesMaxLevel=false, int LV=0)
    {
        if (AccIM.IsThereFreeSlots())
        {
            int LevelFromDrop = playerData.instance.EnemiesCurrentLevel;
            if (playerData.instance.IsInDungeon)
            {
                LevelFromDrop = playerData.instance.DungoenCurrentlyRunning.WorldLevel;
            }
            if (IsGiveEneimesMaxLevel)
            {
                LevelFromDrop = playerData.instance.EnemiesMaxReachedLevel;
            }

            if(LV>0)
            {
                LevelFromDrop = LV;
            }
            Item im1 = new Item("Equipment", ItemMainType.Relic, Rarity.Normal);
            Relic r = new Relic(im1, LevelFromDrop, FunctionsNeeded.instance.RandomEQ());
            // With this talent, a Normal roll becomes Rare. Other rarities stay as they are.
            if(playerData.instance.Tree_IsEquipmentNoLongerDropNormalRarity && r.ItemRarity == Rarity.Normal)
            {
                r.ChangeRarityToASpecificOne(Rarity.Rare); 
            }
            ALLItemTypes ALIT = new ALLItemTypes(im1, null, null, r, null);
            // The equipment count and the achievement check go up only when the item was actually
            // added.
            if (AccIM.AddItemToInventory(ALIT))
            {
                playerData.instance.HowManyEquipmentGained += 1;
                AchievementManager.instance.CheckForAchievements();
                return true;
            }
        }
        return false;

    }
    
    /// <summary>
    /// With the talent, one extra potion drops through a recursive call with
    /// TriggerDropAnotherPotion false, so there is at most one extra. The return value covers only
    /// the main potion.
    /// </summary>
    public bool DropPotion(bool IsGiveEneimesMaxLevel=false,int LV=0,bool TriggerDropAnotherPotion= true)
    {
        if (TriggerDropAnotherPotion && playerData.instance.Tree_IsDropAnotherPotionWhenDrops)
        {
                DropPotion(IsGiveEneimesMaxLevel,LV,false);
        }
        int LevelFromDrop = playerData.instance.EnemiesCurrentLevel;
        if(playerData.instance.IsInDungeon)
        {
            LevelFromDrop = playerData.instance.DungoenCurrentlyRunning.WorldLevel;
        }

        if (IsGiveEneimesMaxLevel)
        {
            LevelFromDrop = playerData.instance.EnemiesMaxReachedLevel;
        }
        if(LV>0)
        {
            LevelFromDrop = LV;
        }
        //Potion levels plus
        if(playerData.instance.Tree_PotionsChanceToDropHigherLevel>0)
        {
            float RandomNumber = Random.Range(1f, 100f);
            if (RandomNumber <= playerData.instance.Tree_PotionsChanceToDropHigherLevel)
            {
                LevelFromDrop += 2;
            }
        }

            Item im1 = new Item("Card", ItemMainType.Card, Rarity.Normal);
        Card c = new Card(LevelFromDrop,im1);
        ALLItemTypes ALIT = new ALLItemTypes(im1, c, null, null, null);
            // No slot check is done here; AddCardToInventory decides if the card fits.
            if (AccIM.AddCardToInventory(ALIT,false))
            {

                return true;
            }
        return false;
    }

    /// <summary>
    /// Uses the same free-slot check and the same order for picking the level as DropEquipment,
    /// then adds a World item.
    /// </summary>
    public bool DropDungeon(bool IsGiveEneimesMaxLevel = false, int LV = 0)
    {
        if (AccIM.IsThereFreeSlots())
        {
            int LevelFromDrop = playerData.instance.EnemiesCurrentLevel;
            if(playerData.instance.IsInDungeon)
            {
                LevelFromDrop = playerData.instance.DungoenCurrentlyRunning.WorldLevel;
            }
            if (IsGiveEneimesMaxLevel)
            {
                LevelFromDrop = playerData.instance.EnemiesMaxReachedLevel;
            }
            if (LV > 0)
            {
                LevelFromDrop = LV;
            }
            Item im1 = new Item("World", ItemMainType.World, Rarity.Normal);
            World w = new World(im1, LevelFromDrop);

            ALLItemTypes ALIT = new ALLItemTypes(im1, null, null, null, w);
            if (AccIM.AddItemToInventory(ALIT))
            {

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// -1 picks a currency at random by weight. Any other value gives that currency directly.
    /// </summary>
    public bool DropBook(int CurrencyID = -1)
    {
        int RandomGeneratedCurrencyID = 0;
        if (CurrencyID == -1)
        {
            float RandomNumberC = Random.Range(1f, playerData.instance.BookChanceToDrop.Values.Sum());
            float ATT = 0;
            // Keys are read by casting each index from 0 to Count-1 to TypesOfCurrencies, so the
            // dictionary needs one key for each such index. If no running total reaches the roll,
            // index 0 is used.
            for (int i = 0; i < playerData.instance.BookChanceToDrop.Count; i++)
            {
                ATT += playerData.instance.BookChanceToDrop[(TypesOfCurrencies)i];
                if (RandomNumberC <= ATT)
                {
                    RandomGeneratedCurrencyID = i;
                    break;
                }
            }
            //fixing a problem
            if (RandomGeneratedCurrencyID == (int)TypesOfCurrencies.DarkWater && playerData.instance.EnemiesMaxReachedLevel < playerData.instance.IdleBookUnlockLevel)
            {
                RandomGeneratedCurrencyID = (int)TypesOfCurrencies.GoldenPaper;
            }
        }
        else
        {
            RandomGeneratedCurrencyID = CurrencyID;
        }
        Item im1 = new Item(DatabaseManager.CurrenciesList[RandomGeneratedCurrencyID].ItemName, ItemMainType.Currency, Rarity.Normal);
        ALLItemTypes ALIT = new ALLItemTypes(im1, null, DatabaseManager.CurrenciesList[RandomGeneratedCurrencyID], null, null);

        // The slot check uses the currency's item name before the item is added.
        if (AccIM.IsThereFreeSlots(true, 1, true, ALIT.TheItem.ItemName))
        {
            if (AccIM.AddItemToInventory(ALIT))
            {

                return true;
            }
        }
        return false;
    }

    //--------------------------------
    public void ChangeMaxNumberOfEnemies()
    {
        if (playerData.instance.EnemiesMaxReachedLevel <= 26)
        {
            playerData.instance.MaxNumberOfEnemiesPerMap = 5 - playerData.instance.Tree_MonstersRequiredToLevelUpReduction;
            for (int i = 1; i < 6; i++)
            {
                if (playerData.instance.EnemiesMaxReachedLevel > 5 * i)
                {
                    playerData.instance.MaxNumberOfEnemiesPerMap += 1;
                }
            }
        }
        if (playerData.instance.MaxNumberOfEnemiesPerMap < 1)
        {
            playerData.instance.MaxNumberOfEnemiesPerMap = 1;
        }
    }

    /// <summary>
    /// Each tick adds a fixed 0.1, so when frames take longer than 0.1 s the timer runs slower than
    /// real time. With 30 s in total and 6 used, the bar fills to 0.8 and the text shows 24.
    /// Reaching the total calls GoToNextOrPreviousLevel.
    /// </summary>
    private void TimingManager()
    {
        CurrentTimer += TimerIncEvery;
        TimerPercentage = (CurrentTimer) / (DatabaseManager.MaxTimerForEnemies + playerData.instance.Tree_BossTimeIncreaser);

        TimeBar.fillAmount = 1 - TimerPercentage;
        MyTimeText.text = (DatabaseManager.MaxTimerForEnemies + playerData.instance.Tree_BossTimeIncreaser - CurrentTimer).ToString("0");

        if (CurrentTimer >= (DatabaseManager.MaxTimerForEnemies + playerData.instance.Tree_BossTimeIncreaser))
        {
            UIManager.instance.GoToNextOrPreviousLevel();
        }
    }

    /// <summary>
    /// Takes the base health for the level and, for bosses, multiplies it by the tier for that
    /// level band (above 25, 21–25, 16–20, 11–15, 6–10, up to 5) and by the health reduction
    /// percentage. Level 18 uses the fourth boss tier.
    /// </summary>
    public void SetInfosForEnemy(int Level)
    {
        double Health = DatabaseManager.HealthOfEnemy(Level);

        if (IsBoss)
        {
            if (Level > 25)
            {
                Health *= DatabaseManager.BossHealthMultiplier * (1 - playerData.instance.BossHealthReduction / 100);
            }
           else if (Level > 20)
            {
                Health *= DatabaseManager.BossHealthMultiplierForFifthBoss * (1 - playerData.instance.BossHealthReduction / 100);
            }
            else if (Level > 15)
            {
                Health *= DatabaseManager.BossHealthMultiplierForFourthBoss * (1 - playerData.instance.BossHealthReduction / 100);
            }
            else if (Level > 10)
            {
                Health *= DatabaseManager.BossHealthMultiplierForThirdBoss * (1 - playerData.instance.BossHealthReduction / 100);
            }
            else if (Level > 5)
            {
                Health *= DatabaseManager.BossHealthMultiplierForSecondBoss * (1 - playerData.instance.BossHealthReduction / 100);
            }
            else 
            {
                Health *= DatabaseManager.BossHealthMultiplierForFirstBoss * (1 - playerData.instance.BossHealthReduction / 100);
            }

        }

        // Stored for SummonMe to read; MyMaxHealth itself is not set here.
        NoSaveData.instance.EnemyHealth = Health;
    }

    public void ActivateAutoClicker()
    {
        IsAutoClickerActive = !IsAutoClickerActive;
    }

    /// <summary>
    /// The auto clicker needs at least 1 click per second. At 4 per second it hits every 0.25 s,
    /// and resetting to zero means at most one click per frame. Unlike a manual click, it does not
    /// check the click-off flag. It does stop while paused, because scaled deltaTime is 0 then.
    /// </summary>
    private void Update()
    {
        if(IsAutoClickerActive && playerData.instance.AutoClicksPerSecond >= 1)
        {
            TimerForClicker += Time.deltaTime;
            if(TimerForClicker >= 1f / playerData.instance.AutoClicksPerSecond)
            {
                TimerForClicker = 0;
                if (!IsDead)
                {
                    TakeDamage(playerData.instance.PlayerTotalClickDamage);
                }
                else
                {
                    AccFNM.GenerateFloatingNumber(0, TypeOfHits.Dead, (Vector2)transform.position);
                }
            }
        }
        // Boss timer steps run every TimerIncEvery seconds of scaled time.
        if (IsBoss)
        {
            timerForUpdate += Time.deltaTime;
            if (timerForUpdate >= TimerIncEvery)
            {
                timerForUpdate = 0;
                //time update
                TimingManager();

            }
        }
        //fading
        Fading();
    }

    /// <summary>
    /// The TEST_ methods call each drop with its default arguments.
    /// </summary>
    public void TEST_DropPotion()
    {
        DropPotion();
    }
    public void TEST_DropEquipment()
    {
        DropEquipment();
    }
    public void TEST_DropBook()
    {
        DropBook();
    }

    /// <summary>
    /// A rate of 2.5 takes alpha from 1 to 0 in 0.4 s, the same as DelayToDestroyEnemy. The fade
    /// stops once alpha reaches zero or below.
    /// </summary>
    void Fading()
    {
        if(IsStartFading)
        {
            CurrentAlpha = RightSR.color;
            CurrentAlpha.a -= FadingRate * Time.deltaTime;
            RightSR.color = CurrentAlpha;
            LeftSR.color = CurrentAlpha;
            WingSR.color = CurrentAlpha;
            if(CurrentAlpha.a <=0 )
            {
                IsStartFading = false;
            }
        }
    }
}

/// <summary>
/// A pair of sprites that can be set in the inspector; PickRandomAim puts Sp1 on the left renderer
/// and Sp2 on the right.
/// </summary>
[System.Serializable]
public class TwoSprite
{
    public Sprite Sp1;
    public Sprite Sp2;

    public TwoSprite(Sprite s1, Sprite s2)
    {
        this.Sp1 = s1;
        this.Sp2 = s2;
    }
}
