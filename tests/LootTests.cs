/*
 * Checks what kills drop and where it goes: potions into the slot of their rarity, and relics,
 * books and dungeons into the inventory, plus gold once unlocked. Kill is one InstaKill followed
 * by a half-second wait for the next enemy. The pity chance is followed through
 * EnemyChanceToDropItem as misses raise it and drops reset it. The last test fills the Normal
 * potion stack and then the inventory to check the refusal messages.
 */
using System.Linq;
using Xunit;

/// <summary>What kills drop and where it goes, the pity chance, and the full-inventory and full-stack refusals.</summary>
public class LootTests : GameTest
{
    static int Potions => PD.PotionsStackSize.Values.Sum();

    void Kill()
    {
        Do("click InstaKill");
        Do("wait 0.5");
    }

    [Fact]
    public void KillsDropPotionsIntoTheirSlotAndTheRestIntoTheInventory()
    {
        // Every kill drops something and, once unlocked, gold.
        ManagerOfTheGame.instance.StartCoroutine("DropChance", 100f);
        Assert.Equal(120, PD.EnemyChanceToDropItem);

        // Level 1: only potions, into the slot of their rarity, and no gold yet.
        Kill();
        Assert.Equal(1, PD.PotionsStackSize[Rarity.Normal]);
        Assert.NotNull(Find("Canvas/NormalPotions/Item(Clone)"));
        Assert.Empty(InventoryManager.Inventory);
        Assert.Equal(0, PD.PlayerGold);

        // Past the dungeon unlock, replaying level 31: equipment, books and dungeons go to the inventory.
        PD.EnemiesMaxReachedLevel = 32;
        PD.EnemiesCurrentLevel = 31;
        // Each kind of drop gets the same chance of 25.
        PD.PotionDropChance = PD.EquipmentDropChance = PD.BookDropChance = PD.DungeonDropChance = 25;
        for (int i = 0; i < 16; i++)
        {
            Kill();
        }
        var Items = InventoryManager.Inventory.Values.Select(v => v.TheItem).ToList();
        Assert.Contains(Items, i => i.TheRelic != null && i.TheRelic.RelicLevel == 31);
        Assert.Contains(Items, i => i.TheCurrency != null);
        Assert.Contains(Items, i => i.TheWorld != null && i.TheWorld.WorldLevel == 31);
        Assert.True(Potions > 1);
        // Inventory items sit two levels below the Items object, apart from the potions in their
        // own slots.
        Assert.All(InventoryManager.Inventory.Values, v => Assert.Equal("Items", v.TheGameObject.transform.parent.parent.name));
        // Gold is exact: each of the 16 kills pays the level-31 amount.
        Assert.Equal(16 * DatabaseManager.GoldOfEnemy(31), PD.PlayerGold);
        Assert.Equal("Gold: " + PD.PlayerGold, Text("GoldText"));
    }

    [Fact]
    public void ThePityChanceRisesOnMissesUpToItsCapAndResetsOnADrop()
    {
        // With a zero chance, the kill at level 1 drops nothing and the chance rises by the miss
        // increment.
        PD.EnemyChanceToDropItem = 0;
        Kill();
        Assert.Equal(0, Potions);
        Assert.Equal(DatabaseManager.DropChanceIncreaseIfNothingDropped, PD.EnemyChanceToDropItem);

        // The first kill from level 2 on is a sure drop, which resets the chance.
        PD.EnemiesMaxReachedLevel = PD.EnemiesCurrentLevel = 2;
        PD.EnemyChanceToDropItem = 0;
        Kill();
        Assert.Equal(1, Potions);
        Assert.True(PD.IsTookGuranteedLoot);
        Assert.Equal(DatabaseManager.EnemyChanceToDropSomething, PD.EnemyChanceToDropItem);

        // At the cap a miss adds nothing more.
        int Misses = 0, Drops = 0;
        // Each pass starts again at the cap, so after a kill the chance is the cap on a miss and
        // the base on a drop; the twenty tries must show both.
        for (int i = 0; i < 20; i++)
        {
            PD.EnemyChanceToDropItem = DatabaseManager.MaxChanceToDropSomthing;
            Kill();
            Assert.Contains(PD.EnemyChanceToDropItem, new[] { DatabaseManager.MaxChanceToDropSomthing, DatabaseManager.EnemyChanceToDropSomething });
            if (PD.EnemyChanceToDropItem == DatabaseManager.MaxChanceToDropSomthing) Misses++; else Drops++;
        }
        Assert.True(Misses > 0 && Drops > 0);
    }

    [Fact]
    public void AFullPotionStackOrInventoryRefusesTheDrop()
    {
        // Thirty potions fill the Normal stack with no message, and the thirty-first is refused.
        Do("click DropPotion 30");
        Assert.Equal(30, PD.PotionsStackSize[Rarity.Normal]);
        Assert.False(Find("Canvas/MessageBox").activeSelf);
        Do("click DropPotion");
        Assert.Equal(30, PD.PotionsStackSize[Rarity.Normal]);
        Assert.Equal(30, PD.SavedPotionsInventory[Rarity.Normal].Count);
        Assert.True(Find("Canvas/MessageBox").activeSelf);
        Assert.Equal("Your potion stack is full. Drink some potions first.", Text("MessageText"));
        Do("click CloseMessage");
        Assert.False(Find("Canvas/MessageBox").activeSelf);

        // Sixteen drops for 15 slots: the extra relic is lost without a message, while the refused
        // book sets the full-inventory text.
        Do("click DropEquipment 16");
        Assert.Equal(15, InventoryManager.Inventory.Count);
        Assert.False(Find("Canvas/MessageBox").activeSelf);
        Do("click DropBook");
        Assert.Equal(15, InventoryManager.Inventory.Count);
        Assert.DoesNotContain(InventoryManager.Inventory.Values, v => v.TheItem.TheCurrency != null);
        Assert.Equal("Your inventory is full. Sell or use some items first.", Text("MessageText"));
    }
}
