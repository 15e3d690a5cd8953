/*
 * Checks UI feedback: achievement rows and their Steam state, one-time tutorials and milestone
 * text, hover hints, rarity locks, and the item tooltip with its equipped comparer. A hidden
 * tooltip sits at x 5000, so several asserts read the x position to tell shown from hidden. The
 * tooltip test builds its scene in steps. It equips one relic, drops more until one shares its
 * slot, then refills the inventory so the swapped relic lands lower on screen.
 */
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
    [Fact]
    public void AnAchievementUnlocksWhenItsCounterIsReachedAndIsSetInSteam()
    {
        Do("click Achievements");
        // Single throws unless exactly one row carries this name.
        Transform Row = Find("Canvas/AchievementsPanel/AchievementsList").transform.Cast<Transform>()
            .Single(R => R.Find("AchName").GetComponent<TextMeshProUGUI>().text == "Kills Apprentice");
        // A local function, so each call rereads the text after later changes.
        string Progress() => Row.Find("RewardFrame/AchReward").GetComponent<TextMeshProUGUI>().text;
        Assert.Equal("Progress:\n0", Progress());
        // One below the 100 kill achievement, so the single kill that follows reaches the count
        // while 1000 stays locked.
        PD.HowManyMonstersKilled = 99;

        Do("click InstaKill");

        Assert.True(PD.IsGotAchievement["ACH_KILLS_100"]);
        Assert.False(PD.IsGotAchievement["ACH_KILLS_1000"]);
        // Reads the achievement back from SteamUserStats to show the unlock reached Steam and not
        // only the saved flags.
        SteamUserStats.GetAchievement("ACH_KILLS_100", out bool IsSet);
        Assert.True(IsSet);
        Assert.Equal("Completed", Progress());
        // Transform.Find returns null here, so the row's darkening child is gone once the
        // achievement is completed.
        Assert.Null(Row.Find("Darker"));
    }

    [Fact]
    public void TutorialsShowOnceTheMilestoneMovesOnAndHintsAndLocksFollowTheLevel()
    {
        Assert.Equal("{Beat level 2 to unlock the Hero}", Text("MilestoneText"));

        Do("click DropPotion");
        // The wait gives the tutorial time to open before it is checked.
        Do("wait 0.6");
        Assert.Contains("Potions", Text("TutorialText"));
        Do("click CloseTutorial");
        Assert.False(Find("TutorialPanel").activeSelf);
        Do("click DropPotion");
        Do("wait 0.6");
        // A second potion drop shows no tutorial, so each tutorial opens only once.
        Assert.False(Find("TutorialPanel").activeSelf);

        Do("hover GoldText");
        Assert.Equal("Total Gold. Spend it on the merchant (Unlocks Level 8).", Text("HintText"));
        Assert.NotEqual(5000f, Find("HintTooltip").transform.position.x);
        Do("unhover");
        Assert.Equal(5000f, Find("HintTooltip").transform.position.x);

        Assert.True(Find("RareLock").activeSelf);
        AtLevelOneKillShort(PD.RareUnlockLevel - 1);
        Do("click InstaKill");
        Assert.False(Find("RareLock").activeSelf);
        Assert.True(PD.RarityChanceToDrop[Rarity.Rare] > 0);
        Assert.Equal("{Beat level 7 to unlock Equipments and the Merchant}", Text("MilestoneText"));
    }

    [Fact]
    public void HoveringAnItemShowsItsTooltipTheEquippedRelicBesideItAndAltPercentagesForPotions()
    {
        Do("click DropEquipment");
        CustomALLItemTypesAndGo Equipped = InventoryManager.Inventory.Values.Single();
        Do("rclick " + Id(Equipped.TheGameObject));
        EquipmentType Slot = Equipped.TheItem.TheRelic.EQType;
        CustomALLItemTypesAndGo Same = null;
        // Up to 14 more drops look for a relic in the equipped slot. If none turns up, Same stays
        // null and the hover below throws.
        for (int i = 0; Same == null && i < 14; i++)
        {
            Do("click DropEquipment");
            Same = InventoryManager.Inventory.Values.FirstOrDefault(I => I.TheItem.TheRelic.EQType == Slot);
        }

        Do("hover " + Id(Same.TheGameObject));

        Relic Hovered = Same.TheItem.TheRelic;
        Assert.Equal(Slot.ToString(), Text("TooltipManager/Name"));
        Assert.Equal(Hovered.ItemRarity.ToString(), Text("TooltipManager/Rarity"));
        Assert.Equal(string.Join("\n", Hovered.MyMods.Select(M => M.ModDisplayCorrected)), Text("TooltipManager/Mods"));
        Assert.Equal(string.Join("\n", Hovered.MyMods.Select(M => M.GetValueRanges())), Text("TooltipManager/Ranges"));
        Assert.Equal("Level: 1", Text("TooltipManager/LowerPart/Level"));
        Assert.Equal("<sprite=0>" + Same.TheGameObject.GetComponent<ItemSelfer>().PriceWhenSold, Text("TooltipManager/LowerPart/Price"));
        Assert.Equal(Slot + " (Equipped)", Text("TooltipManagerComparer/Name"));
        Assert.True(Find("TooltipManagerComparer").transform.position.x < 5000);
        // While an item of the same slot is hovered, the comparer sits 515 to the right of the
        // tooltip.
        Assert.Equal(515f, Find("TooltipManagerComparer").transform.position.x - Find("TooltipManager").transform.position.x);
        Do("unhover");
        Assert.Equal(5000f, Find("TooltipManager").transform.position.x);

        // With the first ten slots full, the swapped-out relic goes to the third row, below the
        // middle of the screen; the comparer still sits a width plus 15 beyond the tooltip.
        while (InventoryManager.Inventory.Count < 10)
        {
            Do("click DropEquipment");
        }
        Do("rclick " + Id(Same.TheGameObject));
        // Looked up by its item, as the swap returns the earlier relic to the inventory.
        GameObject Back = InventoryManager.Inventory.Values.Single(I => I.TheItem == Equipped.TheItem).TheGameObject;
        Assert.True(Back.transform.position.y < 0);
        Do("hover " + Id(Back));
        Assert.Equal(515f, Find("TooltipManagerComparer").transform.position.x - Find("TooltipManager").transform.position.x);
        Do("unhover");

        PD.EnemiesMaxReachedLevel = PD.EnemiesCurrentLevel = 16;
        Do("click DropPotion");
        Do("hover Canvas/NormalPotions/Item(Clone)");
        // Without Alt the mods show flat values, one Click Damage line and one Hero Damage line.
        Assert.Matches(@"^\+ [\d.]+ Click Damage\n\+ [\d.]+ Hero Damage$", Text("TooltipManager/Mods"));
        Assert.Equal("(ALT) for %", Text("TooltipManager/LowerPart/Price"));
        Do("key LeftAlt");
        Card Potion = PD.SavedPotionsInventory[Rarity.Normal][0].TheCard;
        // With Alt held, the mods show the potion's percentages, each rounded to a whole number by
        // the "0" format.
        Assert.Equal("(" + Potion.ClickPercentage.ToString("0") + "%)  Click Damage\n(" + Potion.HeroPercentage.ToString("0") + "%)  Hero Damage", Text("TooltipManager/Mods"));
        Assert.Equal("(75% - 125%)\n(75% - 125%)", Text("TooltipManager/Ranges"));
    }
}
