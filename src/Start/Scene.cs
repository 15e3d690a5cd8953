/*
 * Build makes the objects in a fixed order: the shared placeholder texture and the inactive
 * Prefabs root, the manager objects, the camera, the world through BuildWorld, the canvas with its
 * HUD, panels and overlays, and last the templates through BuildPrefabs. Every object goes through
 * Obj, which parents it with its local values kept and then sets its local position; Ui, SR, Tmp,
 * Label, Img, Btn and Tog layer components and sizes on top of it. Controls get their handlers as
 * persistent calls through Wire and On, and Hint adds two such calls per hint area. The static
 * fields carry state between Build and the helpers, so Tex, TM and Hinters must be set before the
 * helpers that read them run.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds in code the scene the scripts expect: the objects they find by name, their inspector
/// fields, the prefabs (under the inactive root "Prefabs") and every control wired to its handler
/// with persistent calls. Coordinates are those of a 1920x1080 canvas centred on (0, 0); the world
/// objects share them.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The one 32x32 texture that every placeholder sprite is cut from; Spr reads it, so it must
    /// exist before the first Img, SR or Spr call.
    /// </summary>
    static Texture2D Tex;
    /// <summary>
    /// Inactive root for templates: anything parented under it is inactive in the hierarchy, so its
    /// components do not Awake or Update while it sits here.
    /// </summary>
    static Transform Prefabs;
    /// <summary>
    /// Target of every hover trigger that Hint adds; it is assigned in Build before the first Hint
    /// call.
    /// </summary>
    static TutorialManager TM;
    /// <summary>
    /// Hint areas by hint number, filled by Hint and later handed to TutorialManager.AllHinters.
    /// Its size is 14 because Build uses each index from 0 to 13 exactly once.
    /// </summary>
    static Transform[] Hinters;

    /// <summary>
    /// Runs once at start. The order of the steps is what lets later steps use the fields that
    /// earlier steps set, such as ES from BuildWorld and the Hinters array before the first Hint
    /// call.
    /// </summary>
    public static void Build()
    {
        // Created first, because every sprite that the helpers make is cut from it.
        Tex = new Texture2D(32, 32);
        Prefabs = new GameObject("Prefabs").transform;
        // Deactivated at once, so every template parented here later is inactive from the moment
        // it is made.
        Prefabs.gameObject.SetActive(false);

        // The first active object: its Awake wakes every other manager in their order.
        GameObject Game = Obj("ManagerOfTheGame", null, 0, 0, typeof(ManagerOfTheGame), typeof(SaveLoadManager),
            typeof(DatabaseManager), typeof(ManagerOfSteam), typeof(PlayerManager), typeof(AchievementManager));
        // Reaches into the object that was just made to set its cursor sprite.
        ManagerOfTheGame MG = Game.GetComponent<ManagerOfTheGame>();
        MG.BookCursor = Spr("BookCursor");

        // Tagged MainCamera so that Camera.main finds it, which FunctionsNeeded.MouseWorldPosition
        // relies on. At z -10 it looks at the objects placed on z = 0.
        GameObject Cam = Obj("MainCamera", null, 0, 0, typeof(Camera));
        Cam.tag = "MainCamera";
        Cam.transform.position = new Vector3(0, 0, -10);

        // Each manager sits on its own root object named after it, since scripts look some of them
        // up by name; SaveLoadManager finds InventoryManager and ShopManager this way.
        UIManager UI = Obj("UIManager", null, 0, 0, typeof(UIManager)).GetComponent<UIManager>();
        // Kept in the static field so that Hint can wire its triggers to it.
        TM = Obj("TutorialManager", null, 0, 0, typeof(TutorialManager)).GetComponent<TutorialManager>();
        InventoryManager IM = Obj("InventoryManager", null, 0, 0, typeof(InventoryManager)).GetComponent<InventoryManager>();
        ShopManager SM = Obj("ShopManager", null, 0, 0, typeof(ShopManager)).GetComponent<ShopManager>();
        CastingManager CM = Obj("CastingManager", null, 0, 0, typeof(CastingManager)).GetComponent<CastingManager>();
        TreeManager TrM = Obj("TreeManager", null, 0, 0, typeof(TreeManager)).GetComponent<TreeManager>();
        ResetManager RM = Obj("ResetManager", null, 0, 0, typeof(ResetManager)).GetComponent<ResetManager>();
        FloatingNumbersManager FNM = Obj("FloatingNumbersManager", null, 0, 0, typeof(FloatingNumbersManager)).GetComponent<FloatingNumbersManager>();
        // Two tooltips are built: the plain one, and the comparer built with IsComparer set to
        // true.
        Tooltip("TooltipManager", false);
        Tooltip("TooltipManagerComparer", true);

        // Built before the canvas because the canvas code fills ES's casting, timer and idle-mode
        // fields.
        BuildWorld(Game, FNM, out EnemySelfer ES);

        // The canvas: the HUD that is always shown, and one panel per MenuEnum value.
        Transform C = Ui("Canvas", null, 0, 0, 1920, 1080, typeof(Canvas)).transform;
        // Created just before the first Hint call on the next line.
        Hinters = new Transform[14];
        // Hint returns the same text it was given, so the field gets the label, and the label is
        // also hint area 8.
        UI.GoldText = Hint(Tmp("GoldText", C, -780, 500), 8);
        UI.LevelText = Tmp("LevelText", C, 0, 500);
        UI.EnemyCounterText = Tmp("KillCounterText", C, 0, 460);
        TM.MilestoneText = Tmp("MilestoneText", C, 0, 420, 900);
        // A 500x60 group holding both arrow buttons, placed at the same height as the level text.
        UI.LevelArrowsGO = Ui("LevelArrows", C, 0, 500, 500, 60);
        // Both arrows call the same method; the bool argument tells which way to go, false for the
        // previous level and true for the next.
        UI.PreviousLevelButton = Btn("PrevLevel", UI.LevelArrowsGO.transform, -200, 0, UI, "GoToNextOrPreviousLevel", false);
        UI.NextLevelButton = Btn("NextLevel", UI.LevelArrowsGO.transform, 200, 0, UI, "GoToNextOrPreviousLevel", true);

        // The generator's bar, text and button are grouped so that ES.CastingGO can handle them as
        // one object.
        GameObject Casting = Ui("Casting", C, -700, 330, 300, 120);
        CM.CastingBar = Img("CastingBar", Casting.transform, 0, 30, 280, 20, new Color(0.4f, 0.6f, 1f));
        CM.CastingText = Tmp("CastingText", Casting.transform, 0, 0);
        CM.CastingButton = Btn("Cast", Casting.transform, 0, -40, CM, "DoCastingResult");
        ES.CastingGO = Casting;

        // The boss timer starts hidden; the bar and the text share the group's centre.
        ES.TimerParent = Ui("BossTimer", C, 0, 330, 300, 60);
        ES.TimeBar = Img("BossTimeBar", ES.TimerParent.transform, 0, 0, 280, 20, new Color(1f, 0.8f, 0.2f));
        ES.MyTimeText = Label("BossTimeText", ES.TimerParent.transform, 0, 0);
        ES.TimerParent.SetActive(false);

        // The potion slots, one per Rarity in its order; the locks over the rare ones are hinters
        // 4 to 6, which TutorialManager.CheckLocks shows while the rarity is locked.
        IM.CardsParent = new Transform[4];
        // The slots sit 100 apart along y -400, e.g. Epic (i 2) at x -150 + 200 = 50.
        for (int i = 0; i < 4; i++)
        {
            Rarity R = (Rarity)i;
            IM.CardsParent[i] = Img(R + "Potions", C, -150 + 100 * i, -400, 90, 90, new Color(0.3f, 0.3f, 0.3f)).transform;
            // Normal, at index 0, gets no lock. The lock is a child of its slot at local (0, 0),
            // so it covers the slot exactly; its hint number is 3 + i, and the lock starts hidden.
            if (i > 0)
            {
                Hint(Img(R + "Lock", IM.CardsParent[i], 0, 0, 90, 90, new Color(0, 0, 0, 0.7f)), 3 + i).gameObject.SetActive(false);
            }
        }
        // Hint area 13 sits on the button itself.
        Hint(Btn("UseAllPotions", C, 300, -400, IM, "UseAllCards"), 13);

        // Debug buttons.
        Transform Dbg = Ui("Debug", C, -850, -100, 180, 400).transform;
        // Debug buttons step down by 60, from y 150 to y -150.
        Btn("DropPotion", Dbg, 0, 150, ES, "TEST_DropPotion");
        Btn("DropEquipment", Dbg, 0, 90, ES, "TEST_DropEquipment");
        Btn("DropBook", Dbg, 0, 30, ES, "TEST_DropBook");
        Btn("InstaKill", Dbg, 0, -30, ES, "InstaKill");
        // Hint areas 3 and 2 are debug buttons themselves.
        Hint(Btn("AutoClicker", Dbg, 0, -90, ES, "ActivateAutoClicker"), 3);
        Hint(Btn("AddColumn", Dbg, 0, -150, SM, "AddAnotherColumn"), 2);

        // The menu buttons and their panels (UIManager.Panels, in MenuEnum order).
        string[] Menus = Enum.GetNames(typeof(MenuEnum));
        UI.Panels = new GameObject[Menus.Length];
        Button[] MenuButtons = new Button[Menus.Length];
        // Button i passes i as its int argument and sits at x -600 + 200i, so Inventory is at -600
        // and Options, index 6, is at 600. Every panel is placed at (650, 50), so they overlap.
        for (int i = 0; i < Menus.Length; i++)
        {
            MenuButtons[i] = Btn(Menus[i], C, -600 + 200 * i, -500, UI, "MainUIButtonsPresses", i);
            UI.Panels[i] = Ui(Menus[i] + "Panel", C, 650, 50, 560, 760);
        }
        // UIManager is given the button's GameObject, not the Button component.
        UI.MerchantButtonGO = MenuButtons[(int)MenuEnum.Merchant].gameObject;
        Hint(MenuButtons[(int)MenuEnum.Options], 11);

        // Inventory: tabs, the 5x3 grid of each tab (its corners X1Y1, X2Y1, X1Y2) and the relic
        // slots, one per EquipmentType in its order.
        Transform Inv = UI.Panels[(int)MenuEnum.Inventory].transform;
        // Tabs and the item area are separate children of the inventory panel, with the tabs above
        // the items.
        IM.TabsParent = Ui("Tabs", Inv, 0, 230, 500, 50).transform;
        IM.ItemsParent = Ui("Items", Inv, 0, 0, 500, 320).transform;
        // X1Y1 to X2Y1 is 100 across and X1Y1 to X1Y2 is 100 down, so these three points set the
        // grid's origin and its spacing.
        IM.X1Y1 = Obj("X1Y1", Inv, -200, 130).transform;
        IM.X2Y1 = Obj("X2Y1", Inv, -100, 130).transform;
        IM.X1Y2 = Obj("X1Y2", Inv, -200, 30).transform;
        // Hint areas 12 and 10 are the sort and sell buttons; hint areas 0 and 1 are bare 40x40
        // hover squares with no control on them.
        Hint(Btn("Sort", Inv, -200, 300, IM, "SortInventory"), 12);
        Hint(Btn("SellAllEquipment", Inv, 0, 300, IM, "SellAllEquipmentInInvertory"), 10);
        Hint(Ui("SellHint", Inv, 200, 300, 40, 40), 0);
        Hint(Ui("TabHint", Inv, 220, 230, 40, 40), 1);
        IM.RelicParent = new Transform[5];
        // Relic slots sit 100 apart along y -200, from Helmet at x -200 to Ring at x 200.
        for (int i = 0; i < 5; i++)
        {
            IM.RelicParent[i] = Img((EquipmentType)i + "Slot", Inv, -200 + 100 * i, -200, 90, 90, new Color(0.3f, 0.3f, 0.3f)).transform;
        }
        IM.TabHighlightColor = new Color(1f, 0.85f, 0.4f);
        IM.TabOriginalColor = new Color(0.7f, 0.7f, 0.7f);

        // Stats, with the idle mode (clicks off, double attack speed) that unlocks later.
        Transform Stats = UI.Panels[(int)MenuEnum.Stats].transform;
        UI.StatsText = Tmp("StatsText", Stats, 0, 120, 500, 320);
        Hint(Ui("ClickDamageHint", Stats, -240, 300, 40, 40), 7);
        // The idle-mode group belongs to the Stats panel but is handed to ES; its toggle passes
        // its new bool to MG.IsDisableClickAndDoubleAttackSpeed.
        ES.IdleModeGO = Ui("IdleModeGroup", Stats, 0, -150, 300, 60);
        UI.DisableClickToggle = Tog("IdleMode", ES.IdleModeGO.transform, 0, 0, MG, "IsDisableClickAndDoubleAttackSpeed");

        // Merchant: one row of ShopColumns slots, on a panel wide enough for four more columns (AddColumn).
        Transform Shop = UI.Panels[(int)MenuEnum.Merchant].transform;
        // The panel's RectTransform comes from Ui. The panel is moved from the shared (650, 50) to
        // (430, 50) and widened from 560 to 1000, so it keeps the same right edge at 930.
        SM.BGRect = Shop.GetComponent<RectTransform>();
        Shop.localPosition = new Vector3(430, 50, 0);
        SM.BGRect.sizeDelta = new Vector2(1000, 760);
        SM.ItemsParent = Ui("ShopItems", Shop, 0, 0, 960, 200).transform;
        // Items and slots share one parent transform.
        SM.SlotsParent = SM.ItemsParent;
        // Shop cells are 95 apart across (-430 to -335) and 100 apart down.
        SM.X1Y1 = Obj("ShopX1Y1", Shop, -430, 130).transform;
        SM.X2Y1 = Obj("ShopX2Y1", Shop, -335, 130).transform;
        SM.X1Y2 = Obj("ShopX1Y2", Shop, -430, 30).transform;
        Btn("Refresh", Shop, -400, 300, SM, "BuyRefresh");
        UI.RefreshShopPriceText = Tmp("RefreshPriceText", Shop, -120, 300);
        Btn("Frame", Shop, -400, 240, SM, "ShowFrame");
        // The frame's GameObject is stored, not its Image component.
        SM.ShopFrameGo = Img("ShopFrame", Shop, 0, 130, 960, 140, new Color(0.6f, 0.5f, 0.3f, 0.5f)).gameObject;

        // Worlds: knowledge and rebirth.
        Transform Worlds = UI.Panels[(int)MenuEnum.Worlds].transform;
        // The knowledge text is also hint area 9.
        UI.KnowledgeText = Hint(Tmp("KnowledgeText", Worlds, 0, 200, 500, 120), 9);
        // Rebirth calls ResetInventory on ResetManager.
        UI.ResetWorldButtonGO = Btn("Rebirth", Worlds, 0, 0, RM, "ResetInventory").gameObject;

        // Knowledge tree: three trees sharing eight places.
        Transform Tree = UI.Panels[(int)MenuEnum.KnowledgeTree].transform;
        TrM.SkillsParents = new Transform[3];
        // The three tree columns sit 180 apart: x -180, 0 and 180.
        for (int i = 0; i < 3; i++)
        {
            TrM.SkillsParents[i] = Ui("Tree" + i, Tree, -180 + 180 * i, 0, 170, 600).transform;
        }
        Transform Places = Obj("Places", Tree, 0, 0).transform;
        // Laid out in rows of 1, 3, 3 and 1 points, 120 apart vertically, with the side points at
        // x ±55.
        float[,] PlacePos = { { 0, 250 }, { -55, 130 }, { 0, 130 }, { 55, 130 }, { -55, 10 }, { 0, 10 }, { 55, 10 }, { 0, -110 } };
        TrM.AllPlaces = new Transform[8];
        for (int j = 0; j < 8; j++)
        {
            TrM.AllPlaces[j] = Obj("Place" + j, Places, PlacePos[j, 0], PlacePos[j, 1]).transform;
        }
        // One colour per tree, in the same order as SkillsParents.
        TrM.ColorsOfTrees = new[] { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.8f, 0.3f), new Color(0.3f, 0.5f, 0.95f) };
        TrM.SpecialPointShape = Spr("SpecialPoint");
        TrM.TreeResetButton = Btn("ResetTree", Tree, 0, -330, TrM, "RemoveALLTree");
        // Both managers share the same reset button object.
        RM.TreeResetButton = TrM.TreeResetButton;

        // Achievements.
        Transform Achs = UI.Panels[(int)MenuEnum.Achievements].transform;
        // AchievementManager lives on the ManagerOfTheGame object, not on a root of its own.
        AchievementManager AM = Game.GetComponent<AchievementManager>();
        AM.AchParent = Ui("AchievementsList", Achs, 0, 0, 500, 700).transform;
        // The scrollbar sits at x 265, just inside the panel's right edge at 280.
        Ui("AchievementsScrollbar", Achs, 265, 0, 20, 700, typeof(Scrollbar), typeof(SetScrollBar));

        // Options.
        Transform Opt = UI.Panels[(int)MenuEnum.Options].transform;
        UI.ResolutionDropdown = Ui("Resolution", Opt, 0, 250, 300, 50, typeof(Dropdown)).GetComponent<Dropdown>();
        // The dropdown value sent to ChangeResolution is the index of the chosen option; for
        // example 0 is 1920x1080 and 4 is 1176x664.
        foreach (string Res in new[] { "1920x1080", "1768x992", "1600x900", "1366x768", "1176x664" })
        {
            UI.ResolutionDropdown.options.Add(new Dropdown.OptionData(Res));
        }
        UI.ResolutionDropdown.onValueChanged.AddPersistentCall(MG, "ChangeResolution");
        // Each toggle passes its new bool to the ManagerOfTheGame method named here.
        UI.FullscreenToggle = Tog("Fullscreen", Opt, 0, 190, MG, "FullScreener");
        UI.ShakeOnCritToggle = Tog("ShakeOnCrit", Opt, 0, 130, MG, "IsShakeScreenOnCrit");
        UI.SaveEveryTenMinutesToggle = Tog("SaveEveryTenMinutes", Opt, 0, 70, MG, "SaveEveryTenMinutes");
        // The slider's float value is sent to SoundMuter.
        UI.VolumeSlider = Ui("Volume", Opt, 0, 10, 300, 30, typeof(Slider)).GetComponent<Slider>();
        UI.VolumeSlider.onValueChanged.AddPersistentCall(MG, "SoundMuter");
        Btn("Save", Opt, 0, -100, MG, "ManualSave");
        Btn("HardReset", Opt, 0, -170, MG, "HardRestALLData");
        Btn("Quit", Opt, 0, -240, MG, "QuitGame");

        // The loop starts at 1, so Inventory, MenuEnum value 0, is the only panel left open. The
        // panels are hidden only after their children have been built.
        for (int i = 1; i < Menus.Length; i++)
        {
            UI.Panels[i].SetActive(false);
        }

        // Overlays: message box, offline bonus, tutorial panel, hint tooltip (parked off screen).
        UI.MessageBoxGO = Img("MessageBox", C, 0, -200, 600, 160, new Color(0.15f, 0.1f, 0.1f)).gameObject;
        UI.MessageText = Tmp("MessageText", UI.MessageBoxGO.transform, 0, 20, 560, 80);
        Btn("CloseMessage", UI.MessageBoxGO.transform, 0, -50, UI, "HideMessage");
        UI.MessageBoxGO.SetActive(false);
        UI.IdleInfoGO = Img("IdleInfo", C, 0, 0, 600, 300, new Color(0.1f, 0.1f, 0.15f)).gameObject;
        UI.IdleInfoText = Tmp("IdleInfoText", UI.IdleInfoGO.transform, 0, 40, 560, 180);
        // Closing the offline info calls ShowIdleInfo with false as its argument.
        Btn("CloseIdleInfo", UI.IdleInfoGO.transform, 0, -110, UI, "ShowIdleInfo", false);
        UI.IdleInfoGO.SetActive(false);
        TM.MainTutorialBGRect = Img("TutorialPanel", C, 0, 0, 500, 450, new Color(0.1f, 0.15f, 0.1f)).GetComponent<RectTransform>();
        TM.MainTutorialText = Tmp("TutorialText", TM.MainTutorialBGRect, 0, 30, 400, 350);
        Btn("CloseTutorial", TM.MainTutorialBGRect, 0, -190, TM, "HideTutorialMessage");
        TM.MainTutorialBGRect.gameObject.SetActive(false);
        // Placed at (5000, 5000), well outside the canvas's ±960 by ±540, so it is out of sight
        // until it is moved.
        TM.TooltipBGRect = Img("HintTooltip", C, 5000, 5000, 300, 80, new Color(0, 0, 0, 0.85f)).GetComponent<RectTransform>();
        TM.TooltipText = Tmp("HintText", TM.TooltipBGRect, 0, 0, 280, 60);
        // By now Hint has filled all 14 entries.
        TM.AllHinters = Hinters;

        // Runs last, once the Prefabs root, the managers and TM exist.
        BuildPrefabs(Game, IM, SM, TrM, AM, FNM);
    }

    /// <summary>
    /// The background, the world expander, mist and meteor, the enemy and the hero.
    /// </summary>
    static void BuildWorld(GameObject Game, FloatingNumbersManager FNM, out EnemySelfer ES)
    {
        // The background object carries the CameraShaker component.
        SR("AllBG", null, 0, 0, typeof(CameraShaker));
        // Starts with zero width and height, so nothing is seen until something scales it up.
        SR("ExpanderManager", null, 0, 100, typeof(ExpanderManager)).transform.localScale = new Vector3(0, 0, 1);

        // Half transparent, with its movement and timing numbers set here.
        MistMover Mist = SR("Mist", null, -700, 250, typeof(MistMover)).GetComponent<MistMover>();
        Mist.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
        Mist.MovingSpeed = 15;
        Mist.AppearingRate = 0.25f;
        Mist.TimeThenStop = 40;
        Mist.TimeToHappenAgain = 20;

        MeteorManager MM = Obj("MeteorManager", null, 0, 0, typeof(MeteorManager)).GetComponent<MeteorManager>();
        // Starts at x -1000, left of the canvas edge at -960, as a child of its manager.
        MeteorSelfer Meteor = SR("Meteor", MM.transform, -1000, 420, typeof(MeteorSelfer)).GetComponent<MeteorSelfer>();
        Meteor.XSpeedRange = new Vector2(400, 600);
        Meteor.YSpeedRange = new Vector2(50, 150);
        Meteor.YDeccelerationRange = new Vector2(30, 80);
        MM.Meteor = Meteor.gameObject;
        // MeteorManager is given the meteor, a start time of 20 and a repeat time of 45.
        MM.StartTime = 20;
        MM.RepeatTime = 45;

        // The enemy: a click hurts it, arrows hit its collider; EnemySelfer puts it at x -375 alone
        // or at x 0 once the hero stands at its left.
        GameObject Enemy = Obj("Enemy", null, -375, 100, typeof(EnemySelfer), typeof(BoxCollider2D));
        // Given the Enemy tag; its collider is 260x260, the same width as its health bar.
        Enemy.tag = "Enemy";
        Enemy.GetComponent<BoxCollider2D>().size = new Vector2(260, 260);
        ES = Enemy.GetComponent<EnemySelfer>();
        // A click on the collider calls ClickOnMonsterToTakeDamage through the EventTrigger.
        On(Enemy, EventTriggerType.PointerClick, ES, "ClickOnMonsterToTakeDamage");
        // The sprites sit on a child that EnemyFly moves, so the bobbing leaves the collider and
        // the health bar in place.
        Transform Graphics = Obj("EnemyGraphics", Enemy.transform, 0, 0, typeof(EnemyFly)).transform;
        ES.GraphicsFlyer = Graphics.GetComponent<EnemyFly>();
        // The left and right halves sit 60 to each side of centre, and the wings 20 up with their
        // own Animator.
        ES.LeftSR = SR("EnemyLeft", Graphics, -60, 0);
        ES.RightSR = SR("EnemyRight", Graphics, 60, 0);
        ES.WingSR = SR("EnemyWings", Graphics, 0, 20, typeof(Animator));
        ES.WingAnimator = ES.WingSR.GetComponent<Animator>();
        // The bar and its text share a spot 170 above the enemy's centre.
        ES.HealthBar = Img("EnemyHealthBar", Enemy.transform, 0, 170, 260, 24, new Color(0.8f, 0.1f, 0.1f));
        ES.MyHealthText = Label("EnemyHealthText", Enemy.transform, 0, 170);
        // Three enemy looks. The three arrays are filled in step, so index i is one matching set
        // of halves, wings and wing clip.
        ES.AimsSprite = new TwoSprite[3];
        ES.WingsSprite = new Sprite[3];
        ES.WingsAnimation = new RuntimeAnimatorController[3];
        for (int i = 0; i < 3; i++)
        {
            ES.AimsSprite[i] = new TwoSprite(Spr("EnemyLeft" + i), Spr("EnemyRight" + i));
            ES.WingsSprite[i] = Spr("Wings" + i);
            ES.WingsAnimation[i] = new RuntimeAnimatorController(new AnimationClip { name = "Wings" + i, length = 0.6f }, null);
        }
        // FadingRate is 2.5, and ES shares the floating-number manager.
        ES.FadingRate = 2.5f;
        ES.AccFNM = FNM;

        // The hero: its looping attack clip calls Attack once a second at attack speed 100.
        GameObject Hero = SR("Hero", null, -650, 60, typeof(Animator), typeof(PlayerController)).gameObject;
        PlayerController PC = Hero.GetComponent<PlayerController>();
        // A 1-second clip with the Attack event at its midpoint.
        PC.AttackingClip = new AnimationClip { name = "Attack", length = 1f };
        PC.AttackingClip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "Attack" });
        // The controller is built from the clip and the name AttackSpeed.
        Hero.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(PC.AttackingClip, "AttackSpeed");
        // Arrows start 90 right of and 40 above the hero.
        PC.ArrowStartPos = Obj("ArrowStartPos", Hero.transform, 90, 40).transform;
        // A template under Prefabs with a Rigidbody2D, a 60x10 collider and a speed of 1500.
        GameObject Arrow = SR("Arrow", Prefabs, 0, 0, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(ArrowSelfer)).gameObject;
        Arrow.GetComponent<BoxCollider2D>().size = new Vector2(60, 10);
        Arrow.GetComponent<ArrowSelfer>().ArrowSpeed = 1500;
        PC.ArrowPrefab = Arrow;
        ES.PlayerGo = Hero;

        // PlayerManager gets references to the floating numbers, the hero and the enemy.
        PlayerManager PM = Game.GetComponent<PlayerManager>();
        PM.AccFNM = FNM;
        PM.AccPC = PC;
        PM.AccES = ES;
    }

    /// <summary>
    /// The prefabs the scripts instantiate, kept under the inactive root, and the tree hoverer.
    /// </summary>
    static void BuildPrefabs(GameObject Game, InventoryManager IM, ShopManager SM, TreeManager TrM, AchievementManager AM, FloatingNumbersManager FNM)
    {
        // An item: its sprite, a stack count and the "new" marker.
        ItemSelfer Item = Obj("Item", Prefabs, 0, 0, typeof(SpriteRenderer), typeof(ItemSelfer)).GetComponent<ItemSelfer>();
        // The stack count sits at the bottom right and the marker at the top left.
        Item.StackText = Tmp("Stack", Item.transform, 30, -30, 40, 30);
        Item.NewItemText = Img("New", Item.transform, -30, 30, 30, 20, new Color(1f, 0.9f, 0.2f));
        // Both inventories clone this same template.
        IM.ItemGoPrefab = Item.gameObject;
        SM.ItemGoPrefab = Item.gameObject;

        // A tab: its button calls ClickedOnTab on the tab itself (each clone on its own).
        GameObject Tab = Ui("Tab", Prefabs, 0, 0, 60, 40, typeof(Image), typeof(Button), typeof(TabSelfer));
        Wire(Tab.GetComponent<Button>(), Tab.GetComponent<TabSelfer>(), "ClickedOnTab");
        Label("Text", Tab.transform, 0, 0);
        IM.TabPrefab = Tab;
        // Template for each tab's item area, the same 500x320 as Items.
        IM.ItemsParentPrefab = Ui("ItemsTab", Prefabs, 0, 0, 500, 320);

        // A knowledge tree point: click to level it up, hover for its tooltip.
        GameObject Point = Ui("SkillPoint", Prefabs, 0, 0, 50, 50, typeof(Image), typeof(Button), typeof(TreeSelfer));
        TreeSelfer TS = Point.GetComponent<TreeSelfer>();
        Point.GetComponent<Image>().sprite = Spr("SkillPoint");
        // A click calls LevelingUp, and the enter and exit triggers call the hover methods on the
        // same TreeSelfer.
        Wire(Point.GetComponent<Button>(), TS, "LevelingUp");
        On(Point, EventTriggerType.PointerEnter, TS, "WhenMouseIsOnMe");
        On(Point, EventTriggerType.PointerExit, TS, "WhemMouseLeaves");
        // The progress overlay starts empty, with fillAmount 0.
        Img("Progress", Point.transform, 0, 0, 50, 50, new Color(1, 1, 1, 0.6f)).fillAmount = 0;
        Tmp("Name", Point.transform, 0, -40, 80, 30);
        TrM.SkillPointPrefab = Point;

        // Built at the root, not under Prefabs, so it is active; its tooltip is placed off screen
        // at (5000, 5000).
        TreeHoverer TH = Obj("TreeHoverer", null, 0, 0, typeof(TreeHoverer)).GetComponent<TreeHoverer>();
        TH.HovererFather = Ui("TreeTooltip", TH.transform, 5000, 5000, 400, 50).transform;
        TH.BackgroundRect = Img("TreeTooltipBG", TH.HovererFather, 0, 0, 400, 50, new Color(0, 0, 0, 0.85f)).GetComponent<RectTransform>();
        TH.DescriptionText = Tmp("TreeTooltipText", TH.HovererFather, 0, 0, 350, 30);
        TH.DescriptionText.fontSize = 20;
        TH.DescriptionText.lineSpacing = 10;
        TH.DescTextRect = TH.DescriptionText.GetComponent<RectTransform>();
        TH.LevelText = Tmp("TreeTooltipLevel", TH.HovererFather, 150, 20, 100, 30);

        // An achievement row.
        GameObject Ach = Img("Achievement", Prefabs, 0, 0, 500, 100, new Color(0.2f, 0.2f, 0.25f)).gameObject;
        // Name, description, reward and the Darker overlay are found among the row's children by
        // AchSelfer.
        Ach.AddComponent<AchSelfer>();
        Tmp("AchName", Ach.transform, -90, 25);
        Tmp("AchDesc", Ach.transform, -90, -15);
        Tmp("AchReward", Img("RewardFrame", Ach.transform, 180, 0, 120, 80, new Color(0.4f, 0.35f, 0.2f)).transform, 0, 0, 120, 80);
        // Added last, so it is drawn over the rest of the row.
        Img("Darker", Ach.transform, 0, 0, 500, 100, new Color(0, 0, 0, 0.5f));
        AM.AchPrefab = Ach;

        // Floating numbers, in FloatingNumbersManager's order: idle/dead, critical, normal, dodge.
        FNM.FloatingNormal = new List<GameObject>
        {
            Floating("FloatingIdle", new Color(0.8f, 0.8f, 0.8f), true, false, false),
            Floating("FloatingCritical", new Color(1f, 0.5f, 0.1f), true, true, true),
            Floating("FloatingNumber", Color.white, true, true, true),
            Floating("FloatingDodge", new Color(0.5f, 0.8f, 1f), true, false, false),
        };

        // GFXManager and SoundManager are active root objects that hold templates built under
        // Prefabs.
        GFXManager GFX = Obj("GFXManager", null, 0, 0, typeof(GFXManager)).GetComponent<GFXManager>();
        GFX.ClickGFX = Particles("ClickParticles", GFXTypes.Click);
        GFX.ItemUseGFX = Particles("ItemUseParticles", GFXTypes.ItemUsing);

        SoundManager SoM = Obj("SoundManager", null, 0, 0, typeof(SoundManager)).GetComponent<SoundManager>();
        SoM.ClickAttackPrefab = Sound(SoundType.ClickAttack);
        SoM.ArrowHitPrefab = Sound(SoundType.ArrowHit);
        SoM.MonsterDeathPrefab = Sound(SoundType.MonsterDeath);
        SoM.PotionUsagePrefab = Sound(SoundType.PotionUsage);
        SoM.ButtonsClickPrefab = Sound(SoundType.ButtonsClick);
        SoM.BookUsagePrefab = Sound(SoundType.BookUsage);
        SoM.EquipmentGearPrefab = Sound(SoundType.EquipmentUsage);
        SoM.ShopBuyPrefab = Sound(SoundType.ShopBuying);
    }

    #region Helpers
    static Sprite Spr(string Name)
    {
        // Every sprite is the same 32x32 picture with a centred pivot; only the name differs.
        Sprite S = Sprite.Create(Tex, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f));
        S.name = Name;
        return S;
    }

    /// <summary>
    /// An object under Parent (a root when null) at the local position (X, Y).
    /// </summary>
    static GameObject Obj(string Name, Transform Parent, float X, float Y, params Type[] Components)
    {
        // Passing the types to the constructor adds them in that order when the object is made.
        GameObject Go = new GameObject(Name, Components);
        if (Parent != null)
        {
            // With false, the local values are kept, so the position set next is always local to
            // Parent.
            Go.transform.SetParent(Parent, false);
        }
        Go.transform.localPosition = new Vector3(X, Y, 0);
        return Go;
    }

    /// <summary>
    /// A UI object: its transform is a RectTransform of size W x H.
    /// </summary>
    static GameObject Ui(string Name, Transform Parent, float X, float Y, float W, float H, params Type[] Components)
    {
        // RectTransform goes first, so the object is made with it in place of a plain Transform
        // before components such as Image are added.
        List<Type> All = new List<Type> { typeof(RectTransform) };
        All.AddRange(Components);
        GameObject Go = Obj(Name, Parent, X, Y, All.ToArray());
        Go.GetComponent<RectTransform>().sizeDelta = new Vector2(W, H);
        return Go;
    }

    static TextMeshProUGUI Tmp(string Name, Transform Parent, float X, float Y, float W = 300, float H = 40)
    {
        // Defaults to 300x40 with a font size of 24; callers widen it for longer texts.
        TextMeshProUGUI T = Ui(Name, Parent, X, Y, W, H, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        T.fontSize = 24;
        return T;
    }

    static Text Label(string Name, Transform Parent, float X, float Y)
    {
        // A legacy Text at a fixed 200x40.
        return Ui(Name, Parent, X, Y, 200, 40, typeof(Text)).GetComponent<Text>();
    }

    static Image Img(string Name, Transform Parent, float X, float Y, float W, float H, Color Colour)
    {
        Image I = Ui(Name, Parent, X, Y, W, H, typeof(Image)).GetComponent<Image>();
        I.color = Colour;
        // Each image gets its own placeholder sprite named after the object.
        I.sprite = Spr(Name);
        return I;
    }

    /// <summary>
    /// A world object showing a placeholder sprite named after it.
    /// </summary>
    static SpriteRenderer SR(string Name, Transform Parent, float X, float Y, params Type[] Components)
    {
        List<Type> All = new List<Type> { typeof(SpriteRenderer) };
        All.AddRange(Components);
        SpriteRenderer R = Obj(Name, Parent, X, Y, All.ToArray()).GetComponent<SpriteRenderer>();
        R.sprite = Spr(Name);
        return R;
    }

    /// <summary>
    /// A persistent call on the button: Method on Target, with Arg when one is given.
    /// </summary>
    static Button Wire(Button B, Object Target, string Method, object Arg = null)
    {
        // A boxed false or 0 is not null, so calls such as PrevLevel's false and the Inventory
        // menu button's 0 take the argument branch.
        if (Arg == null)
        {
            B.onClick.AddPersistentCall(Target, Method);
        }
        else
        {
            B.onClick.AddPersistentCall(Target, Method, Arg);
        }
        return B;
    }

    static Button Btn(string Name, Transform Parent, float X, float Y, Object Target, string Method, object Arg = null)
    {
        // Every button is 160x50 with an Image and a Button.
        return Wire(Ui(Name, Parent, X, Y, 160, 50, typeof(Image), typeof(Button)).GetComponent<Button>(), Target, Method, Arg);
    }

    /// <summary>
    /// A toggle whose new state goes to Method on Target.
    /// </summary>
    static Toggle Tog(string Name, Transform Parent, float X, float Y, Object Target, string Method)
    {
        Toggle T = Ui(Name, Parent, X, Y, 40, 40, typeof(Toggle)).GetComponent<Toggle>();
        // The toggle's new bool is passed to Method on Target.
        T.onValueChanged.AddPersistentCall(Target, Method);
        return T;
    }

    /// <summary>
    /// An EventTrigger entry on Go calling Method on Target, with Arg when one is given.
    /// </summary>
    static void On(GameObject Go, EventTriggerType Type, Object Target, string Method, object Arg = null)
    {
        // An existing EventTrigger is reused, so the two Hint entries on one object share a single
        // component.
        EventTrigger ET = Go.GetComponent<EventTrigger>();
        if (ET == null)
        {
            ET = Go.AddComponent<EventTrigger>();
        }
        // Each call adds a new entry, even when the same event type is already wired.
        EventTrigger.Entry E = new EventTrigger.Entry { eventID = Type, callback = new EventTrigger.TriggerEvent() };
        if (Arg == null)
        {
            E.callback.AddPersistentCall(Target, Method);
        }
        else
        {
            E.callback.AddPersistentCall(Target, Method, Arg);
        }
        ET.triggers.Add(E);
    }

    /// <summary>
    /// Makes the object hint area number Index: hovering it shows TutorialManager's hint.
    /// </summary>
    static T Hint<T>(T Area, int Index) where T : Component
    {
        // The index is passed as a boxed int, so hint 0 is sent with its argument too.
        On(Area.gameObject, EventTriggerType.PointerEnter, TM, "CallMessager", Index);
        On(Area.gameObject, EventTriggerType.PointerExit, TM, "HideMessanger");
        // A repeated index would replace the earlier area.
        Hinters[Index] = Area.transform;
        return Area;
    }

    static GameObject Hint(GameObject Area, int Index)
    {
        return Hint(Area.transform, Index).gameObject;
    }

    /// <summary>
    /// An item tooltip, parked off screen; the comparer shows the equipped relic beside it.
    /// </summary>
    static void Tooltip(string Name, bool IsComparer)
    {
        // Built at the root and parked at (5000, 5000).
        TooltipManager T = Ui(Name, null, 5000, 5000, 500, 150, typeof(TooltipManager)).GetComponent<TooltipManager>();
        T.IsComparer = IsComparer;
        Img("Background", T.transform, 0, 0, 500, 150, new Color(0.1f, 0.1f, 0.1f, 0.9f));
        T.NameText = Tmp("Name", T.transform, 0, 50);
        T.RarityText = Tmp("Rarity", T.transform, 0, 20);
        T.ModsText = Tmp("Mods", T.transform, -60, -20, 360, 40);
        T.ModsText.lineSpacing = 50;
        T.ModsRangesText = Tmp("Ranges", T.transform, 180, -20, 120, 40);
        // Level and price share a lower row so they can be moved together.
        T.LowerPartTransform = Ui("LowerPart", T.transform, 0, -60, 500, 40).transform;
        T.LevelText = Tmp("Level", T.LowerPartTransform, -120, 0, 200, 40);
        T.PriceText = Tmp("Price", T.LowerPartTransform, 120, 0, 200, 40);
    }

    static GameObject Floating(string Name, Color Colour, bool Up, bool Right, bool Left)
    {
        // The three flags set which way the text drifts; idle and dodge numbers only go up.
        GameObject Go = Ui(Name, Prefabs, 0, 0, 200, 50, typeof(TextMeshProUGUI), typeof(TextSelfFloating));
        Go.GetComponent<TextMeshProUGUI>().color = Colour;
        TextSelfFloating T = Go.GetComponent<TextSelfFloating>();
        T.FloatUp = Up;
        T.FloatRight = Right;
        T.FloatLeft = Left;
        return Go;
    }

    static GameObject Particles(string Name, GFXTypes Type)
    {
        GameObject Go = Obj(Name, Prefabs, 0, 0, typeof(ParticleSystem), typeof(ParticleSelfer));
        Go.GetComponent<ParticleSystem>().main.duration = 0.5f;
        Go.GetComponent<ParticleSelfer>().MyGFX = Type;
        return Go;
    }

    static GameObject Sound(SoundType Type)
    {
        GameObject Go = Obj("Sound" + Type, Prefabs, 0, 0, typeof(AudioSource), typeof(SoundSelfer));
        // 8820 samples at 44100 Hz, one channel, makes a 0.2-second clip named after the sound
        // type.
        Go.GetComponent<AudioSource>().clip = AudioClip.Create(Type.ToString(), 8820, 1, 44100, false);
        Go.GetComponent<SoundSelfer>().MyType = Type;
        return Go;
    }
    #endregion
}
