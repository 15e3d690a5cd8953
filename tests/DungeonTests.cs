/*
 * Drops dungeons from the enemy, enters one with a right click on its inventory slot, and checks
 * the level display and the dungeon state while it runs and after all its monsters die.
 * ClearDungeon is the shared kill loop. The second test first changes the dungeon's rarity with
 * three books in turn. It then compares each reward mod's value with what the potion stacks, the
 * inventory and the saved books hold after leaving.
 */
using System.Linq;
using Xunit;

/// <summary>Running a dungeon from the inventory, its refusal while one runs, its mods and its rewards.</summary>
public class DungeonTests : GameTest
{
    /// <summary>
    /// Looked up on each use rather than cached, so it follows the scene that the latest StartGame
    /// built.
    /// </summary>
    EnemySelfer ES => Find("Enemy").GetComponent<EnemySelfer>();

    /// <summary>Kills the dungeon's monsters one by one; each kill in a level-1 dungeon drops a potion.</summary>
    void ClearDungeon(World W)
    {
        // The checks run only before the last kill: that kill ends the dungeon, which resets the
        // counter and pays the mods, so the potion count can rise by more than one.
        for (int Kill = 1; Kill <= W.NumberOfMonsters; Kill++)
        {
            Assert.True(PD.IsInDungeon);
            // Taken before the kill so the check below can expect exactly one more, for example 4
            // before and 5 after.
            int Potions = PD.PotionsStackSize.Values.Sum();
            Do("click InstaKill");
            Do("wait 0.5");
            if (Kill < W.NumberOfMonsters)
            {
                Assert.Equal(Kill + " / " + W.NumberOfMonsters, Text("KillCounterText"));
                Assert.Equal(Potions + 1, PD.PotionsStackSize.Values.Sum());
            }
        }
    }

    [Fact]
    public void ADungeonRunsItsMonstersAndRefusesAnotherWhileItRuns()
    {
        // Two dungeons land in slots 0 and 1; the second one is there only to be refused while the
        // first runs.
        ES.DropDungeon();
        ES.DropDungeon();
        World W = InventoryManager.Inventory[0].TheItem.TheWorld;
        Assert.Equal(Rarity.Normal, W.ItemRarity);
        Assert.Equal("CardReward", W.MyMods.Single().TheMod.ModFunctionName);

        // Entering takes the dungeon out of slot 0, switches the level and kill texts to the
        // dungeon's, and hides the level arrows.
        Do("rclick " + Slot(0));
        Assert.True(PD.IsInDungeon);
        Assert.Same(W, PD.DungoenCurrentlyRunning);
        Assert.False(InventoryManager.Inventory.ContainsKey(0));
        Assert.Equal("Dungeon (Level 1)", Text("LevelText"));
        Assert.Equal("0 / " + W.NumberOfMonsters, Text("KillCounterText"));
        Assert.False(Find("Canvas/LevelArrows").activeSelf);

        // A second right click from inside must leave slot 1 in place and keep the entered count
        // at 1.
        Do("rclick " + Slot(1));
        Assert.Equal("You are already in a dungeon. Finish it first.", Text("MessageText"));
        Assert.True(InventoryManager.Inventory.ContainsKey(1));
        Assert.Equal(1, PD.HowManyDungeonEntered);

        ClearDungeon(W);
        Assert.False(PD.IsInDungeon);
        Assert.Equal("Level 1", Text("LevelText"));
        Assert.True(Find("Canvas/LevelArrows").activeSelf);
        Assert.Equal(0, PD.EnemiesKilledInThisLevelOutOfMax);
        // At rarity Normal the only mod is CardReward, so Normal potions are one per monster plus
        // its value; for example 5 monsters and a value of 3 give 8.
        Assert.Equal(W.NumberOfMonsters + (int)W.MyMods[0].TheFloatValue, PD.PotionsStackSize[Rarity.Normal]);
    }

    [Fact]
    public void BooksSetADungeonsModsByRarityAndItsModsArePaidOnLeaving()
    {
        ES.DropDungeon();
        World W = InventoryManager.Inventory[0].TheItem.TheWorld;
        string Target = Slot(0);
        var Before = W.MyMods.ToList();
        // Epic, then Rare, then Legendary moves the rarity up, down and up again, so both growing
        // and shrinking of the mod list get checked.
        foreach (TypesOfCurrencies Book in new[] { TypesOfCurrencies.RarityChangerToEpic, TypesOfCurrencies.RarityChangerToRare, TypesOfCurrencies.RarityChangerToLegendary })
        {
            PD.EnemiesMaxReachedLevel = PD.LegendaryUnlockLevel;
            ES.DropBook((int)Book);
            // Finds the book as the first slot holding a currency; a right click picks it up and
            // the left click on the dungeon applies it.
            Do("rclick " + Slot(InventoryManager.Inventory.First(v => v.Value.TheItem.TheCurrency != null).Key));
            Do("lclick " + Target);
            // Up adds new mods after the kept ones, down drops the last ones; the potion reward stays first.
            Assert.Equal(DatabaseManager.NumberOfModsPerRarity[W.ItemRarity], W.MyMods.Count);
            // Comparing prefixes of the shorter length covers both directions: when the list
            // grows, the old list must start the new one, and when it shrinks, the new list must
            // start the old one.
            Assert.Equal(Before.Take(W.MyMods.Count), W.MyMods.Take(Before.Count));
            // No mod function may appear twice in one dungeon.
            Assert.Equal(W.MyMods.Count, W.MyMods.Select(m => m.TheMod.ModFunctionName).Distinct().Count());
            Before = W.MyMods.ToList();
        }
        Assert.Equal(Rarity.Legendary, W.ItemRarity);
        Assert.Equal("CardReward", W.MyMods[0].TheMod.ModFunctionName);

        // Sums the int values of every mod with that function name, and gives 0 for a name the
        // dungeon doesn't have.
        int Reward(string Name) => W.MyMods.Where(m => m.TheMod.ModFunctionName == Name).Sum(m => (int)m.TheFloatValue);
        Do("rclick " + Target);
        ClearDungeon(W);
        Assert.False(PD.IsInDungeon);

        var Items = InventoryManager.Inventory.Values.Select(v => v.TheItem).ToList();
        // Books are read from the saved inventory with their StackSize, since one slot can hold
        // several books.
        var Books = PD.SavedMainInventory.Values.Where(s => s.TheItem.TheCurrency != null).ToList();
        Assert.Equal(W.NumberOfMonsters + Reward("CardReward"), PD.PotionsStackSize[Rarity.Normal]);
        // The rarity name plus Card, Equipment or World gives the mod name; for example Rare gives
        // RareCard, RareEquipment and RareWorld, which are checked against Rare potions, relics
        // and dungeons.
        foreach (Rarity R in new[] { Rarity.Rare, Rarity.Epic, Rarity.Legendary })
        {
            Assert.Equal(Reward(R + "Card"), PD.PotionsStackSize[R]);
            Assert.Equal(Reward(R + "Equipment"), Items.Count(i => i.TheRelic != null && i.TheRelic.ItemRarity == R));
            Assert.Equal(Reward(R + "World"), Items.Count(i => i.TheWorld != null && i.TheWorld.ItemRarity == R));
        }
        Assert.Equal(Reward("IdleReward"), Books.Where(s => s.TheItem.TheCurrency.MyCurrencyType == TypesOfCurrencies.GainIdleBonus).Sum(s => s.StackSize));
        Assert.Equal(Reward("BookReward"), Books.Where(s => s.TheItem.TheCurrency.MyCurrencyType != TypesOfCurrencies.GainIdleBonus).Sum(s => s.StackSize));
        // Each mod after the first CardReward must add up to a reward above zero once cast to int.
        Assert.Equal(W.MyMods.Count - 1, W.MyMods.Skip(1).Count(m => Reward(m.TheMod.ModFunctionName) > 0));
    }
}
