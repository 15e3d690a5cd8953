using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Singleton that owns the HUD: the gold, stats, knowledge and level texts, the level arrows, the
/// main panels, the message box, the offline bonus panel and the options controls. Every display
/// reads playerData, so calling a method again after a change brings it up to date.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance = null;

    public TextMeshProUGUI GoldText;
    public TextMeshProUGUI StatsText;
    public TextMeshProUGUI KnowledgeText;
    public TextMeshProUGUI LevelText;
    public TextMeshProUGUI EnemyCounterText;
    public TextMeshProUGUI RefreshShopPriceText;

    [Space(10)]
    public Button PreviousLevelButton;
    public Button NextLevelButton;
    /// <summary>
    /// The arrows' parent, hidden while a dungeon runs.
    /// </summary>
    public GameObject LevelArrowsGO;
    public GameObject MerchantButtonGO;
    public GameObject ResetWorldButtonGO;

    /// <summary>
    /// One panel per MenuEnum value, in the enum's order.
    /// </summary>
    [Space(10)]
    public GameObject[] Panels;

    [Space(10)]
    public GameObject MessageBoxGO;
    public TextMeshProUGUI MessageText;
    public GameObject IdleInfoGO;
    public TextMeshProUGUI IdleInfoText;

    [Space(10)]
    public Toggle FullscreenToggle;
    public Toggle SaveEveryTenMinutesToggle;
    public Toggle ShakeOnCritToggle;
    public Toggle DisableClickToggle;
    public Slider VolumeSlider;
    public Dropdown ResolutionDropdown;

    public void AwakeMe()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Brings every display up to date; run at start and after a rebirth.
    /// </summary>
    public void SetupALLManagers()
    {
        ScrapManager();
        RefreshDetailsStats();
        KnowledgeManager();
        CheckForShopAndCashShopAvailability();
        ChangeRefreshShopPrice();
        CheckResetWorldButton();
        ChangeSoundVolume();
        if (playerData.instance.IsInDungeon)
        {
            SetUIForWorld();
        }
        else
        {
            SetUIForNormalMap();
        }
    }

    public void ScrapManager()
    {
        GoldText.text = "Gold: " + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(playerData.instance.PlayerGold);
    }

    public void RefreshDetailsStats()
    {
        playerData PD = playerData.instance;
        FunctionsNeeded FN = FunctionsNeeded.instance;
        // Attack speed is stored in hundredths: 150 is 1.5 attacks per second.
        StatsText.text = "Hero Damage: " + FN.DisplayNumberAsNumberSuffix(PD.PlayerTotalHeroDamage)
            + "\nClick Damage: " + FN.DisplayNumberAsNumberSuffix(PD.PlayerTotalClickDamage)
            + "\nDamage Multiplier: x" + FN.DisplayNumberAsNumberSuffix(PD.PlayerTotalDamageMultiplier)
            + "\nAttack Speed: " + FN.DisplayNumberAsNumberSuffix(PD.PlayerAttackSpeed / 100f) + " per second"
            + "\nCritical Chance: " + FN.DisplayNumberAsNumberSuffix(PD.PlayerCriticalChance) + "%"
            + "\nCritical Multiplier: " + FN.DisplayNumberAsNumberSuffix(PD.PlayerCriticalMulti) + "%"
            + "\nGold Find: +" + FN.DisplayNumberAsNumberSuffix(PD.GoldFromSaleIncreases) + "%"
            + "\nRarity Find: +" + FN.DisplayNumberAsNumberSuffix(PD.RarityIncreases) + "%"
            + "\nCast Speed: " + FN.DisplayNumberAsNumberSuffix(PD.CastSpeed) + "%";
    }

    public void KnowledgeManager()
    {
        KnowledgeText.text = "Knowledge Level: " + playerData.instance.KnowledgeLevel
            + "\nExp: " + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(playerData.instance.CurrentKnowledgeExp)
            + " / " + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(playerData.instance.KnowledgeExpToReachLevel)
            + "\nKnowledge Points: " + playerData.instance.UnspentKnowledgePoint;
    }

    /// <summary>
    /// In a dungeon the counter shows its monsters killed out of its NumberOfMonsters.
    /// </summary>
    public void ChangeEnemyCounterLevelText()
    {
        if (playerData.instance.IsInDungeon)
        {
            LevelText.text = "Dungeon (Level " + playerData.instance.DungoenCurrentlyRunning.WorldLevel + ")";
            EnemyCounterText.text = playerData.instance.DungeonMonstersKilled + " / " + playerData.instance.DungoenCurrentlyRunning.NumberOfMonsters;
        }
        else
        {
            LevelText.text = "Level " + playerData.instance.EnemiesCurrentLevel;
            EnemyCounterText.text = playerData.instance.EnemiesKilledInThisLevelOutOfMax + " / " + playerData.instance.MaxNumberOfEnemiesPerMap;
        }
    }

    public void CheckLevelArrowsActivation()
    {
        PreviousLevelButton.interactable = playerData.instance.EnemiesCurrentLevel > 1;
        NextLevelButton.interactable = playerData.instance.EnemiesCurrentLevel < playerData.instance.EnemiesMaxReachedLevel;
    }

    /// <summary>
    /// Moves one level up (IsNext true, the next arrow) or down (the previous arrow, and a boss
    /// whose time ran out), never below 1 or above the highest level reached. The new level starts
    /// with no kills and a fresh enemy.
    /// </summary>
    public void GoToNextOrPreviousLevel(bool IsNext = false)
    {
        int NewLevel = playerData.instance.EnemiesCurrentLevel + (IsNext ? 1 : -1);
        if (NewLevel < 1 || NewLevel > playerData.instance.EnemiesMaxReachedLevel)
        {
            return;
        }

        playerData.instance.EnemiesCurrentLevel = NewLevel;
        playerData.instance.EnemiesKilledInThisLevelOutOfMax = 0;
        GameObject.Find("Enemy").GetComponent<EnemySelfer>().SummonMe();

        CheckLevelArrowsActivation();
        ChangeEnemyCounterLevelText();
    }

    /// <summary>
    /// The merchant's menu button shows from EquipmentUnlockLevel on; while locked its panel is
    /// closed too.
    /// </summary>
    public void CheckForShopAndCashShopAvailability()
    {
        bool IsUnlocked = playerData.instance.EnemiesMaxReachedLevel >= playerData.instance.EquipmentUnlockLevel;
        MerchantButtonGO.SetActive(IsUnlocked);
        if (!IsUnlocked)
        {
            Panels[(int)MenuEnum.Merchant].SetActive(false);
        }
    }

    public void ChangeRefreshShopPrice()
    {
        RefreshShopPriceText.text = "Refresh: " + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(DatabaseManager.GetPriceOfRefreshShop()) + " Gold";
    }

    public void CheckResetWorldButton()
    {
        ResetWorldButtonGO.SetActive(playerData.instance.EnemiesMaxReachedLevel >= playerData.instance.KnowledgeUnlockLevel || playerData.instance.HasDoneResetBefore);
    }

    public void ShowMessage(ErrorMessageBoxCallers Caller)
    {
        switch (Caller)
        {
            case ErrorMessageBoxCallers.NoEnoughScrap:
                MessageText.text = "You don't have enough gold.";
                break;
            case ErrorMessageBoxCallers.NoInventorySlotsLeft:
                MessageText.text = "Your inventory is full. Sell or use some items first.";
                break;
            case ErrorMessageBoxCallers.NoCardStackSlotLeft:
                MessageText.text = "Your potion stack is full. Drink some potions first.";
                break;
            case ErrorMessageBoxCallers.CurrentlyInWorld:
                MessageText.text = "You are already in a dungeon. Finish it first.";
                break;
            case ErrorMessageBoxCallers.ItemIsAlreadySameRarity:
                MessageText.text = "This item already has that rarity.";
                break;
        }
        MessageBoxGO.SetActive(true);
    }

    /// <summary>
    /// The message box's close button.
    /// </summary>
    public void HideMessage()
    {
        MessageBoxGO.SetActive(false);
    }

    /// <summary>
    /// The offline bonus panel; its close button passes false.
    /// </summary>
    public void ShowIdleInfo(bool IsShow)
    {
        IdleInfoGO.SetActive(IsShow);
    }

    public void SetIdleInfoValues(int Seconds, int Kills, int Gold, int Potions)
    {
        TimeSpan Away = TimeSpan.FromSeconds(Seconds);
        IdleInfoText.text = "While you were away (" + (int)Away.TotalHours + "h " + Away.Minutes + "m " + Away.Seconds + "s):"
            + "\nMonsters killed: " + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(Kills)
            + "\nGold earned: " + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(Gold)
            + "\nPotions found: " + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(Potions);
    }

    public void SetUIForWorld()
    {
        LevelArrowsGO.SetActive(false);
        ChangeEnemyCounterLevelText();
    }

    public void SetUIForNormalMap()
    {
        LevelArrowsGO.SetActive(true);
        CheckLevelArrowsActivation();
        ChangeEnemyCounterLevelText();
    }

    /// <summary>
    /// Shows the panel of that MenuEnum value and hides the others.
    /// </summary>
    public void MainUIButtonsPresses(int WhichMenu)
    {
        for (int i = 0; i < Panels.Length; i++)
        {
            Panels[i].SetActive(i == WhichMenu);
        }
    }

    /// <summary>
    /// Sets the options controls from playerData without firing their handlers.
    /// </summary>
    public void SetupAllToggles()
    {
        FullscreenToggle.SetIsOnWithoutNotify(playerData.instance.IsFullscreen);
        SaveEveryTenMinutesToggle.SetIsOnWithoutNotify(playerData.instance.IsSaveEveryTenMinutes);
        ShakeOnCritToggle.SetIsOnWithoutNotify(playerData.instance.IsShakeScreenOnCrit);
        DisableClickToggle.SetIsOnWithoutNotify(playerData.instance.IsDisableClickAndDoubleAttackSpeed);
        VolumeSlider.SetValueWithoutNotify(playerData.instance.SoundVolume);
        ResolutionDropdown.SetValueWithoutNotify(playerData.instance.CurrentResolutionOption);
    }

    public void ChangeSoundVolume()
    {
        AudioListener.volume = playerData.instance.SoundVolume;
    }
}
