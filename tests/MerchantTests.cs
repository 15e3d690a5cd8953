/*
 * Drives the merchant through UI command strings and checks gold, the shop's offer slots and the
 * inventory after each step. The three static helpers all read ShopManager.ShopInventory by slot
 * key, so they work only while that slot still holds an offer. Each test first reaches the
 * equipment unlock level. The first test is one chain, so each block depends on the gold and
 * offers left by the block before it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The merchant's unlock, refresh, buying with its gold and slot checks, the frame and the tree's price cut.</summary>
public class MerchantTests : GameTest
{
    /// <summary>
    /// Looks up the offer's game object by slot key; a bought slot has no key, so calling this for
    /// it throws KeyNotFoundException.
    /// </summary>
    static ItemSelfer Selfer(int Index) => ShopManager.ShopInventory[Index].TheGameObject.GetComponent<ItemSelfer>();

    /// <summary>
    /// Slot key of the first offer that does not stack. First throws if every offer stacks, and the
    /// result can change once a slot is bought.
    /// </summary>
    static int FirstNotStackable => ShopManager.ShopInventory.First(v => !v.Value.TheItem.TheItem.IsStackable).Key;

    static string Offer(int Index) => Id(ShopManager.ShopInventory[Index].TheGameObject);

    [Fact]
    public void TheMerchantOpensAtItsLevelRefreshesAndSellsForGold()
    {
        Assert.False(Find("Canvas/Merchant").activeSelf);
        ReachLevel(PD.EquipmentUnlockLevel);
        Assert.True(Find("Canvas/Merchant").activeSelf);
        Assert.Equal(DatabaseManager.BonusGoldForUnlockingEquipment, PD.PlayerGold);
        Do("click Merchant");
        Assert.True(Find("Canvas/MerchantPanel").activeSelf);
        Assert.False(Find("Canvas/InventoryPanel").activeSelf);
        Assert.Equal(PD.ShopColumns, ShopManager.ShopInventory.Count);
        Assert.Equal(PD.ShopColumns, PD.SavedShopInventory.Count);

        int Refresh = DatabaseManager.GetPriceOfRefreshShop();
        Assert.Equal("Refresh: " + Refresh + " Gold", Text("RefreshPriceText"));
        var Before = ShopManager.ShopInventory.Values.Select(v => v.TheItem).ToList();
        Do("click Refresh");
        // Gold was the unlock bonus before the refresh, so this 100 holds only while that bonus is
        // 100.
        Assert.Equal(100 - Refresh, PD.PlayerGold);
        Assert.Equal(PD.ShopColumns, ShopManager.ShopInventory.Count);
        // Intersect uses the items' default equality, so no earlier offer may survive the refresh.
        Assert.Empty(ShopManager.ShopInventory.Values.Select(v => v.TheItem).Intersect(Before));

        int Index = FirstNotStackable, Price = Selfer(Index).PriceToBuyFromShop;
        ALLItemTypes Bought = ShopManager.ShopInventory[Index].TheItem;
        Assert.Equal(DatabaseManager.GetPriceOfAnItem(Bought, true), Price);
        int Gold = PD.PlayerGold, Items = InventoryManager.Inventory.Count;
        Do("rclick " + Offer(Index));
        Assert.Equal(Gold - Price, PD.PlayerGold);
        // A bought offer takes its slot key out of the dictionary rather than leaving an empty
        // entry.
        Assert.False(ShopManager.ShopInventory.ContainsKey(Index));
        Assert.Equal(Items + 1, InventoryManager.Inventory.Count);
        Assert.Contains(InventoryManager.Inventory.Values, v => v.TheItem == Bought);

        // Without the gold neither a buy nor a refresh goes through.
        PD.PlayerGold = 0;
        // Picked again because the buy removed the earlier slot.
        Index = FirstNotStackable;
        Do("rclick " + Offer(Index));
        Assert.True(ShopManager.ShopInventory.ContainsKey(Index));
        Assert.Equal(Items + 1, InventoryManager.Inventory.Count);
        Assert.Equal("You don't have enough gold.", Text("MessageText"));
        Before = ShopManager.ShopInventory.Values.Select(v => v.TheItem).ToList();
        Do("click Refresh");
        // Equal compares the two sequences in order, so the failed refresh must leave the same
        // offers in the same slots.
        Assert.Equal(Before, ShopManager.ShopInventory.Values.Select(v => v.TheItem));

        Assert.True(Find("Canvas/MerchantPanel/ShopFrame").activeSelf);
        Do("click Frame");
        Assert.False(Find("Canvas/MerchantPanel/ShopFrame").activeSelf);
        Do("click Frame");
        Assert.True(Find("Canvas/MerchantPanel/ShopFrame").activeSelf);
    }

    [Fact]
    public void AFullInventoryRefusesTheBuy()
    {
        ReachLevel(PD.EquipmentUnlockLevel);
        while (InventoryManager.Inventory.Count < 15)
        {
            Do("click DropEquipment");
        }
        Do("click Merchant");
        int Index = FirstNotStackable;
        Do("rclick " + Offer(Index));
        Assert.Equal(DatabaseManager.BonusGoldForUnlockingEquipment, PD.PlayerGold);
        Assert.True(ShopManager.ShopInventory.ContainsKey(Index));
        Assert.Equal("Your inventory is full. Sell or use some items first.", Text("MessageText"));
    }

    [Fact]
    public void ThePricesFollowTheTreesReduction()
    {
        ReachLevel(PD.EquipmentUnlockLevel);
        // The tree's "Merchant items cost less" point, with its requirement met and a point to spend.
        PD.SecondTreeProgress[0] = 1;
        PD.SecondTreeProgress[2] = 5;
        PD.UnspentKnowledgePoint = 1;
        Do("click KnowledgeTree");
        Do("click " + Id(Find("Canvas/KnowledgeTreePanel/Tree1").transform.GetChild(5).gameObject));
        Assert.Equal(10, PD.Tree_ShopItemsCostReduction);

        Do("click Merchant");
        int Index = FirstNotStackable, Full = DatabaseManager.GetPriceOfAnItem(ShopManager.ShopInventory[Index].TheItem, true);
        Do("hover " + Offer(Index));
        // The 10 point reduction is applied as a 0.9 factor and then truncated by the int cast: a
        // full price of 55 gives 49.5, then 49.
        Assert.Equal((int)(Full * 0.9f), Selfer(Index).PriceToBuyFromShop);
        Assert.Contains(((int)(Full * 0.9f)).ToString(), Text("TooltipManager/LowerPart/Price"));
        Do("rclick " + Offer(Index));
        // Gold starts at the 100 from the unlock, so the buy takes exactly the reduced price.
        Assert.Equal(100 - (int)(Full * 0.9f), PD.PlayerGold);
    }
}
