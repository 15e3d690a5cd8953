/*
 * Covers the save and load cycle. Each test changes progress, triggers a save by button, timer,
 * quit or hard reset, then restarts with StartGame and checks what was loaded. Progress sets the
 * current and highest level together and adds gold through ChangeGold, so the gold display updates
 * as it does in play. The item test compares a normalised text dump of the screens taken before
 * and after the restart.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    string SaveFile => Path.Combine(SaveFolder, "save.dat");

    void Progress(int Level, int Gold)
    {
        PD.EnemiesMaxReachedLevel = PD.EnemiesCurrentLevel = Level;
        PlayerManager.instance.ChangeGold(Gold);
    }

    [Fact]
    public void TheSaveButtonWritesAnEncryptedSaveThatTheNextStartLoads()
    {
        Progress(12, 300);
        Do("click Options");
        Do("click Save");

        // The saved file must not hold the field name as plain text.
        Assert.DoesNotContain("PlayerGold", File.ReadAllText(SaveFile));
        StartGame();

        Assert.Equal(12, PD.EnemiesMaxReachedLevel);
        Assert.Equal("Gold: 300", Text("GoldText"));
        Assert.Equal("Level 12", Text("LevelText"));
    }

    [Fact]
    public void TheGameSavesEveryTenMinutesAndOnQuit()
    {
        Progress(6, 40);
        Do("wait 599");
        Assert.False(File.Exists(SaveFile));
        // 599 seconds stay below the ten-minute mark and two more cross it, so the file appears
        // only after the second wait.
        Do("wait 2");
        StartGame();
        Assert.Equal(40, PD.PlayerGold);

        PlayerManager.instance.ChangeGold(2);
        Do("quit");
        StartGame();
        Assert.Equal(42, PD.PlayerGold);
    }

    [Fact]
    public void EveryItemKindComesBackAfterSaveAndANewStart()
    {
        Do("click DropPotion");
        AtLevelOneKillShort(PD.EquipmentUnlockLevel - 1);
        Do("click InstaKill");
        Do("click DropPotion");
        Do("click DropBook");
        Do("click DropBook");
        Do("click DropEquipment");
        Find("Enemy").GetComponent<EnemySelfer>().DropDungeon();
        // Equipping the relic here makes the equipped list part of what gets saved.
        Do("rclick " + Id(InventoryManager.Inventory.Values.First(I => I.TheItem.TheRelic != null).TheGameObject));
        Assert.NotEmpty(PD.SavedEquipmentInventory);
        Assert.Contains(InventoryManager.Inventory.Values, I => I.TheItem.TheRelic != null);
        Assert.Contains(InventoryManager.Inventory.Values, I => I.TheItem.TheWorld != null);
        Assert.Contains(InventoryManager.Inventory.Values, I => I.TheItem.TheCurrency != null);
        Assert.NotEmpty(ShopManager.ShopInventory);
        // Two part stacks of one book: a full one with a book taken out, and the rest.
        for (int i = 0; i < 100; i++)
        {
            Find("Enemy").GetComponent<EnemySelfer>().DropBook((int)TypesOfCurrencies.RerollTheStats);
        }
        Do("rclick " + Slot(PD.SavedMainInventory.First(S => S.Value.StackSize == 99).Key));
        Do("lclick " + Id(InventoryManager.Inventory.Values.First(I => I.TheItem.TheRelic != null).TheGameObject));
        Assert.Contains(PD.SavedMainInventory.Values, S => S.StackSize == 98);
        // The multiplier is compared after the restart because the screen text alone would not
        // show a stat that failed to load.
        double Multiplier = PD.PlayerTotalDamageMultiplier;
        string Before = Screen();
        Do("click Options");
        Do("click Save");

        StartGame();

        Assert.Equal(Before, Screen());
        Assert.Equal(Multiplier, PD.PlayerTotalDamageMultiplier);
    }

    /// <summary>
    /// The potion slots, the inventory and the merchant as shown, without the object ids and the
    /// "new" markers (a loaded item is not new), in order.
    /// </summary>
    string Screen()
    {
        // Reads one Canvas potion object for every Rarity name, in enum order.
        string Shown = string.Concat(Enum.GetNames(typeof(Rarity)).Select(R => Do("show Canvas/" + R + "Potions")));
        Do("click Inventory");
        Shown += Do("show Canvas/InventoryPanel");
        Do("click Merchant");
        Shown += Do("show Canvas/MerchantPanel");
        // The regex drops object ids such as "#-12 " or "#7 ", and lines with "/New " are removed.
        // Sorting the lines makes the result independent of the order the objects are listed in.
        return string.Join("\n", Regex.Replace(Shown, "#-?\\d+ ", "").Split('\n').Where(L => !L.Contains("/New ")).OrderBy(L => L));
    }

    [Fact]
    public void AStartAfterAnHourAwaySimulatesTheKillsAndShowsTheIdleInfo()
    {
        Progress(10, 0);
        Do("click Options");
        Do("click Save");
        StartGame();
        Assert.False(Find("IdleInfo").activeSelf);

        // Moving the close time back an hour and saving it makes the next start see an hour away.
        PD.TimeWhenGameIsClosed = DateTime.Now.AddHours(-1);
        SaveLoadManager.instance.Save();
        StartGame();

        // The hero's 2 damage a second takes 21.5 s for a level 9 monster of 43 health: 167 kills.
        string Info = Text("IdleInfoText");
        // 3600 s / 21.5 s = 167.4, so the partial kill is not counted.
        Assert.StartsWith("While you were away (1h 0m 0s):\nMonsters killed: 167\nGold earned: " + PD.PlayerGold + "\nPotions found: ", Info);
        Assert.True(PD.PlayerGold > 0);
        Do("click CloseIdleInfo");
        Assert.False(Find("IdleInfo").activeSelf);
    }

    [Fact]
    public void AfterAHardResetTheNextStartIsANewGame()
    {
        Progress(20, 500);
        Do("click DropEquipment");
        Do("click Options");
        Do("click HardReset");

        StartGame();

        Assert.Equal(1, PD.EnemiesMaxReachedLevel);
        Assert.Equal(0, PD.PlayerGold);
        Assert.Empty(InventoryManager.Inventory);
        // The flag that caused the reset must be cleared again by the start.
        Assert.False(PD.IsResetEverythingWhenTheGameRestart);
    }

    [Fact]
    public void TheQuitButtonSavesAndEnds()
    {
        Progress(4, 25);
        Do("click Options");
        Do("click Quit");

        Assert.True(Engine.QuitRequested);
        StartGame();
        Assert.Equal(25, PD.PlayerGold);
        // Quitting records the close time, checked here to within a minute of now.
        Assert.True((DateTime.Now - PD.TimeWhenGameIsClosed).TotalSeconds < 60);
    }
}
