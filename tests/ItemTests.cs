/*
 * Covers what a player does with items through clicks, keys and held modifiers: drinking Normal
 * potions one at a time or all at once, equipping and taking off relics, selling with S or Shift
 * held, selling all relics, and sorting. Potion damage is summed from the cards saved for Normal
 * potions, and each check compares the player's totals before and after with that sum. Slots are
 * found by predicate and turned into command targets through their object's id. The last test
 * reaches unlock levels to add an inventory tab and raise the potion stack limit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Drinking potions, equipping relics, selling, and the inventory's sort, tabs and stacks.</summary>
public class ItemTests : GameTest
{
    /// <summary>
    /// Command path to the object shown for the Normal potion stack; Find gives null once the stack
    /// is empty.
    /// </summary>
    const string NormalPotion = "Canvas/NormalPotions/Item(Clone)";

    /// <summary>
    /// Click damage still held in undrunk Normal potions; drinking one moves its share into the
    /// player's total.
    /// </summary>
    static double PotionsClickDamage => PD.SavedPotionsInventory[Rarity.Normal].Sum(c => c.TheCard.CardClickDamage);

    static double PotionsHeroDamage => PD.SavedPotionsInventory[Rarity.Normal].Sum(c => c.TheCard.CardHeroDamage);

    /// <summary>
    /// Throws when no slot matches, because First has no default.
    /// </summary>
    static int SlotOf(System.Func<ALLItemTypes, bool> Which) => InventoryManager.Inventory.First(v => Which(v.Value.TheItem)).Key;

    static ItemSelfer Selfer(int Index) => InventoryManager.Inventory[Index].TheGameObject.GetComponent<ItemSelfer>();

    [Fact]
    public void ARightClickDrinksAPotionAndUseAllDrinksThemAll()
    {
        Do("click DropPotion 3");
        Assert.Equal("3", Text(NormalPotion + "/Stack"));
        // Sums for all three potions before drinking; 2 is the starting click and hero damage.
        double Click = PotionsClickDamage, Hero = PotionsHeroDamage;

        Do("rclick " + NormalPotion);
        Assert.Equal(2, PD.PotionsStackSize[Rarity.Normal]);
        Assert.Equal("2", Text(NormalPotion + "/Stack"));
        Assert.Equal(1, PD.HowManyPotionUsed);
        // Drunk damage is what left the list: with 3 potions worth 10 and 2 left worth 6, the
        // total is 2 + 10 - 6 = 6, checked to 6 decimals.
        Assert.Equal(2 + Click - PotionsClickDamage, PD.PlayerTotalClickDamage, 6);
        Assert.Equal(2 + Hero - PotionsHeroDamage, PD.PlayerTotalHeroDamage, 6);

        // Key A drinks every Normal potion, so the whole earlier sum is added and the stack object
        // is removed.
        Do("key A");
        Assert.Equal(0, PD.PotionsStackSize[Rarity.Normal]);
        Assert.Null(Find(NormalPotion));
        Assert.Equal(2 + Click, PD.PlayerTotalClickDamage, 6);
        Assert.Equal(2 + Hero, PD.PlayerTotalHeroDamage, 6);
        Assert.Contains("Click Damage: " + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(PD.PlayerTotalClickDamage), Text("StatsText"));

        Do("click DropPotion 2");
        // The expected total is computed before drinking: the current total plus everything the
        // two new potions carry.
        Click = PD.PlayerTotalClickDamage + PotionsClickDamage;
        Do("click UseAllPotions");
        Assert.Equal(0, PD.PotionsStackSize[Rarity.Normal]);
        Assert.Equal(Click, PD.PlayerTotalClickDamage, 6);
        // The count is 1 from the right click, plus 2 from key A, plus 2 from UseAllPotions.
        Assert.Equal(5, PD.HowManyPotionUsed);

        // After a load, the potion drunk is the highest one shown, wherever it is in the saved list.
        EnemySelfer ES = Find("Enemy").GetComponent<EnemySelfer>();
        // Potions of levels 3, 5 and 2 are saved in that order; after the restart the level-5 one
        // is drunk, and 3 and 2 stay in their saved order.
        ES.DropPotion(false, 3);
        ES.DropPotion(false, 5);
        ES.DropPotion(false, 2);
        Do("click Options");
        Do("click Save");
        // A restart on the same save folder, so only what was saved comes back.
        StartGame();
        Do("rclick " + NormalPotion);
        Assert.Equal(new[] { 3, 2 }, PD.SavedPotionsInventory[Rarity.Normal].Select(C => C.TheCard.CardLevel));
    }

    [Fact]
    public void ARightClickEquipsOrTakesOffARelicUnlessTheInventoryIsFull()
    {
        // Six relics hold two of one slot; at level 1 each is Normal with its one AddiDamage mod.
        Do("click DropEquipment 6");
        var Relics = InventoryManager.Inventory.Values.Select(v => v.TheItem).ToList();
        // First and Second are the earliest and the latest relic of that type in inventory order.
        EquipmentType Type = Relics.GroupBy(i => i.TheRelic.EQType).First(g => g.Count() > 1).Key;
        ALLItemTypes First = Relics.First(i => i.TheRelic.EQType == Type), Second = Relics.Last(i => i.TheRelic.EQType == Type);
        // The equipped relic's object sits under the panel slot named after its type.
        string Equipped = "Canvas/InventoryPanel/" + Type + "Slot/Item(Clone)";

        Do("rclick " + Slot(SlotOf(i => i == First)));
        Assert.Same(First, PD.SavedEquipmentInventory[Type].TheItem);
        // Equipping takes the relic out of the inventory, so 6 drops leave 5.
        Assert.Equal(5, InventoryManager.Inventory.Count);
        Assert.NotNull(Find(Equipped));
        Assert.Equal(First.TheRelic.MyMods[0].TheFloatValue, PD.DamageAdditive, 4);
        // The mod value acts as a percent: 20 makes the multiplier 1 + 20 / 100 = 1.2.
        Assert.Equal(1 + First.TheRelic.MyMods[0].TheFloatValue / 100, PD.PlayerTotalDamageMultiplier, 4);

        // The second relic of that slot sends the first back to the inventory.
        Do("rclick " + Slot(SlotOf(i => i == Second)));
        Assert.Same(Second, PD.SavedEquipmentInventory[Type].TheItem);
        Assert.Contains(InventoryManager.Inventory.Values, v => v.TheItem == First);
        Assert.Equal(Second.TheRelic.MyMods[0].TheFloatValue, PD.DamageAdditive, 4);

        // A right click on the equipped object takes the relic off into the inventory, which
        // removes the type's entry and its damage.
        Do("rclick " + Equipped);
        Assert.False(PD.SavedEquipmentInventory.ContainsKey(Type));
        Assert.Null(Find(Equipped));
        Assert.Equal(0, PD.DamageAdditive, 4);
        Assert.Equal(6, InventoryManager.Inventory.Count);

        // With every slot taken, neither the swap nor taking it off can go through.
        Do("rclick " + Slot(SlotOf(i => i == Second)));
        Do("click DropEquipment 10");
        Assert.Equal(15, InventoryManager.Inventory.Count);
        // Even this swap, which would keep the count at 15, is refused and the full-inventory
        // message shown.
        Do("rclick " + Slot(SlotOf(i => i == First)));
        Assert.Same(Second, PD.SavedEquipmentInventory[Type].TheItem);
        Assert.Equal("Your inventory is full. Sell or use some items first.", Text("MessageText"));
        Do("click CloseMessage");
        // Taking the relic off is refused too and brings the message box back.
        Do("rclick " + Equipped);
        Assert.Same(Second, PD.SavedEquipmentInventory[Type].TheItem);
        Assert.True(Find("Canvas/MessageBox").activeSelf);
        Assert.Equal(Second.TheRelic.MyMods[0].TheFloatValue, PD.DamageAdditive, 4);
    }

    [Fact]
    public void HoldingSOrShiftSellsAnItemAndSellAllSellsTheEquipment()
    {
        EnemySelfer ES = Find("Enemy").GetComponent<EnemySelfer>();
        Do("click DropEquipment 2");
        // The two books stack in one slot, whose stack text reads 2.
        ES.DropBook(1);
        ES.DropBook(1);
        Do("click DropPotion");
        int Book = SlotOf(i => i.TheCurrency != null);
        Assert.Equal("2", Text(Id(Selfer(Book).StackText.gameObject)));

        // Slot 0 holds a relic, and its price must be above zero for the gold check to mean
        // anything.
        int Price = Selfer(0).PriceWhenSold;
        Assert.True(Price > 0);
        // Holding S turns a left click into a sale; releasing S afterwards keeps later clicks from
        // selling.
        Do("hold S");
        Do("lclick " + Slot(0));
        Do("release S");
        Assert.Equal(Price, PD.PlayerGold);
        Assert.False(InventoryManager.Inventory.ContainsKey(0));

        // A book stack sells one book; a potion can't be sold.
        int BookPrice = Selfer(Book).PriceWhenSold;
        Do("hold LeftShift");
        Do("lclick " + Slot(Book));
        Assert.Equal(Price + BookPrice, PD.PlayerGold);
        Assert.Equal(1, PD.SavedMainInventory[Book].StackSize);
        // A single book shows an empty stack text, not 1.
        Assert.Equal("", Text(Id(Selfer(Book).StackText.gameObject)));
        // Shift is still held, yet clicking the potion sells nothing and the stack keeps its 1.
        Do("lclick " + NormalPotion);
        Do("release LeftShift");
        Assert.Equal(Price + BookPrice, PD.PlayerGold);
        Assert.Equal(1, PD.PotionsStackSize[Rarity.Normal]);

        // Slot 1 holds the only relic left, so SellAllEquipment must pay exactly its price and
        // leave the book in place.
        int RelicPrice = Selfer(1).PriceWhenSold;
        Do("click SellAllEquipment");
        Assert.Equal(Price + BookPrice + RelicPrice, PD.PlayerGold);
        Assert.DoesNotContain(InventoryManager.Inventory.Values, v => v.TheItem.TheRelic != null);
        Assert.True(InventoryManager.Inventory.ContainsKey(Book));
    }

    [Fact]
    public void SortFillsTheGapsAndLevelsAddTabsAndLargerPotionStacks()
    {
        Do("click DropEquipment 3");
        // The item in slot 2 is the one Sort must move into slot 0 once slot 0 is sold.
        ALLItemTypes Last = InventoryManager.Inventory[2].TheItem;
        Vector3 FirstPlace = InventoryManager.Inventory[0].TheGameObject.transform.position;
        Do("hold S");
        Do("lclick " + Slot(0));
        Do("release S");
        Do("click Sort");
        // Sort packs the two items left into slots 0 and 1, and the moved item takes the place
        // slot 0 had.
        Assert.Equal(new[] { 0, 1 }, InventoryManager.Inventory.Keys.OrderBy(k => k));
        Assert.Same(Last, InventoryManager.Inventory[0].TheItem);
        Assert.Equal(FirstPlace, InventoryManager.Inventory[0].TheGameObject.transform.position);

        // A second tab at its level: its 15 slots take what the first tab can't hold.
        Transform Tabs = Find("Canvas/InventoryPanel/Tabs").transform;
        Assert.Equal(1, Tabs.childCount);
        // Reaching InventoryTabUnlockLevel[0] adds the second tab.
        ReachLevel(DatabaseManager.InventoryTabUnlockLevel[0]);
        Assert.Equal(2, PD.NumberOfTabs);
        Assert.Equal(2, Tabs.childCount);
        // Drops until slot 15, the first one past the first tab's 15, is filled.
        while (!InventoryManager.Inventory.ContainsKey(15))
        {
            Do("click DropEquipment");
        }
        GameObject Sixteenth = InventoryManager.Inventory[15].TheGameObject;
        // Slot 15 is on tab 2 and stays hidden until that tab's button is clicked; clicking tab 1
        // hides it and shows slot 0 again.
        Assert.False(Sixteenth.activeInHierarchy);
        Do("click " + Id(Tabs.GetChild(1).gameObject));
        Assert.True(Sixteenth.activeInHierarchy);
        Assert.False(InventoryManager.Inventory[0].TheGameObject.activeInHierarchy);
        Do("click " + Id(Tabs.GetChild(0).gameObject));
        Assert.True(InventoryManager.Inventory[0].TheGameObject.activeInHierarchy);

        // The stack limit starts at 30, and reaching CardStackSizeUnlockLevel[0] adds
        // StackOfPotionIncreases to it.
        Assert.Equal(30, PD.MaxNumberOfStacks);
        ReachLevel(DatabaseManager.CardStackSizeUnlockLevel[0]);
        Assert.Equal(30 + DatabaseManager.StackOfPotionIncreases, PD.MaxNumberOfStacks);
    }
}
