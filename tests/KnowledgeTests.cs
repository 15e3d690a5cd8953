/*
 * Tests the knowledge experience that map clears give, rebirth, and the two knowledge trees. Tree
 * points are addressed by tree number and child index under the tree panel. Clicks and hovers on
 * them are checked through the progress arrays, the unspent points, the tooltips and the unlock
 * levels the points change. Rebirth is checked against the stats text captured at the start of a
 * new game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class KnowledgeTests : GameTest
{
    /// <summary>
    /// Place is the point's child index in that tree's object.
    /// </summary>
    string Point(int Tree, int Place) => Id(Find("Canvas/KnowledgeTreePanel/Tree" + Tree).transform.GetChild(Place).gameObject);

    [Fact]
    public void ClearingAMapPastTheKnowledgeLevelGivesExpThatCarriesOver()
    {
        // One kill short at KnowledgeUnlockLevel + 1, so the next kill clears a map past the
        // knowledge level.
        AtLevelOneKillShort(PD.KnowledgeUnlockLevel + 1);
        PD.CurrentKnowledgeExp = 30;

        Do("click InstaKill");

        // 30 + 42 (the level reached) pass the 50 of knowledge level 1; 22 carry on towards 141.
        Assert.Equal(1, PD.KnowledgeLevel);
        Assert.Equal(22f, PD.CurrentKnowledgeExp);
        Do("click Worlds");
        Assert.Contains("\"Knowledge Level: 1\\nExp: 22 / 141\\nKnowledge Points: 0\"", Do("show Canvas/WorldsPanel"));
    }

    [Fact]
    public void RebirthTurnsKnowledgeIntoPointsAndStartsTheRunAgain()
    {
        // Stats text of a fresh run, kept to compare with the text after rebirth.
        string NewGameStats = Text("StatsText");
        Do("click DropPotion");
        Do("rclick Canvas/NormalPotions/Item(Clone)");
        Assert.True(PD.PlayerTotalHeroDamage > PD.StartingPlayerHeroDamage);
        Do("click DropEquipment");
        PD.EnemiesMaxReachedLevel = PD.EnemiesCurrentLevel = 45;
        PD.KnowledgeLevel = 3;
        PD.Tree_StartingPotions = 2;
        PlayerManager.instance.ChangeGold(500);
        UIManager.instance.CheckResetWorldButton();

        Do("click Worlds");
        Do("click Rebirth");

        // Here 3 knowledge levels give 3 points, and the knowledge level itself is kept.
        Assert.Equal(3, PD.UnspentKnowledgePoint);
        Assert.Equal(3, PD.KnowledgeLevelFromLastReset);
        Assert.Equal(3, PD.KnowledgeLevel);
        Assert.Equal(2.5, PD.PotionsDamageMultiplier);
        Assert.Equal(1, PD.HowManyResetDone);
        Assert.Equal(1, PD.EnemiesMaxReachedLevel);
        Assert.Equal("Level 1", Text("LevelText"));
        Assert.Equal("Gold: 0", Text("GoldText"));
        Assert.Empty(InventoryManager.Inventory);
        Assert.Equal(PD.StartingPlayerHeroDamage, PD.PlayerTotalHeroDamage);
        Assert.Contains("Click Damage: 2\n", NewGameStats);
        Assert.Contains("Cast Speed: 100%", NewGameStats);
        Assert.Equal(NewGameStats, Text("StatsText"));
        // The two potions held after rebirth match Tree_StartingPotions, which was set to 2 above.
        Assert.Equal(2, PD.PotionsStackSize.Values.Sum());
        Assert.Contains("Knowledge Points: 3", Text("KnowledgeText"));
    }

    [Fact]
    public void ATreePointSpendsAPointAppliesItsBonusAndTheResetRefundsItOnce()
    {
        PD.UnspentKnowledgePoint = 2;
        Do("click KnowledgeTree");
        // Point 0 of tree 0 lowers the unlock level for equipment and the Merchant, as its tooltip
        // shows.
        string Merchant = Point(0, 0);

        Do("hover " + Merchant);
        Assert.Contains("Unlock</size>:\nEquipment and the Merchant unlock at level 7", Text("TreeTooltipText"));
        Assert.Equal("0 / 3", Text("TreeTooltipLevel"));

        Do("click " + Merchant);

        Assert.Equal(1, PD.FirstTreeProgress[0]);
        Assert.Equal(1, PD.UnspentKnowledgePoint);
        Assert.Equal(7, PD.EquipmentUnlockLevel);
        // Spending this point also gives 100 gold, which the tree reset takes back.
        Assert.Equal(100, PD.PlayerGold);
        Assert.Equal("1 / 3", Text("TreeTooltipLevel"));
        Assert.Contains("Next</size>:\nEquipment and the Merchant unlock at level 6", Text("TreeTooltipText"));
        Assert.Contains("Knowledge Points: 1", Text("KnowledgeText"));

        // The reset refunds the point, restores the database unlock level, takes back the gold,
        // and can't be used again in the same run.
        Do("click ResetTree");

        Assert.Equal(0, PD.FirstTreeProgress[0]);
        Assert.Equal(2, PD.UnspentKnowledgePoint);
        Assert.Equal(DatabaseManager.EquipmentUnlockLevel, PD.EquipmentUnlockLevel);
        Assert.Equal(0, PD.PlayerGold);
        Assert.True(PD.DidResetTreeThisReset);
        Assert.Contains("not interactable", Do("click ResetTree"));
    }

    [Fact]
    public void ATreePointIsRefusedWithoutPointsOrRequirementsAndStopsAtItsMaximum()
    {
        Do("click KnowledgeTree");

        // With no unspent points the click is refused.
        Do("click " + Point(1, 0));
        Assert.Equal(0, PD.SecondTreeProgress[0]);

        PD.UnspentKnowledgePoint = 10;
        // Point 1 needs point 0 at level 1, so even with 10 points the click is refused and
        // nothing is spent.
        Do("click " + Point(1, 1));
        Assert.Equal(0, PD.SecondTreeProgress[1]);
        Assert.Equal(10, PD.UnspentKnowledgePoint);
        Do("hover " + Point(1, 1));
        Assert.Contains("Requires:</size>\nI Level 1", Text("TreeTooltipText"));

        // Four clicks on a point whose maximum is 3 spend only 3 points, leaving 7, and fill its
        // progress bar.
        Do("click " + Point(1, 0) + " 4");
        Assert.Equal(3, PD.SecondTreeProgress[0]);
        Assert.Equal(7, PD.UnspentKnowledgePoint);
        Assert.Equal(15, PD.DungeonUnlockLevel);
        Assert.Equal(1f, Find(Point(1, 0)).transform.Find("Progress").GetComponent<Image>().fillAmount);

        Do("click " + Point(1, 1));
        Assert.Equal(1, PD.SecondTreeProgress[1]);
    }
}
