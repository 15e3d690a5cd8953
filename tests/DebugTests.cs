/*
 * Clicks the debug buttons and checks their effects: one item of each dropped kind, kills that
 * rise only while the auto clicker is on, and a ShopManager.ShopInventory count of 7 that survives
 * saving and StartGame.
 */
using System.Linq;
using Xunit;

public class DebugTests : GameTest
{
    [Fact]
    public void TheDebugButtonsDropItemsToggleTheAutoClickerAndAddAMerchantColumn()
    {
        Do("click DropPotion");
        Do("click DropEquipment");
        Do("click DropBook");
        Assert.Equal(1, PD.PotionsStackSize.Values.Sum());
        Assert.Single(InventoryManager.Inventory.Values, I => I.TheItem.TheRelic != null);
        Assert.Single(InventoryManager.Inventory.Values, I => I.TheItem.TheCurrency != null);

        Do("wait 1");
        Assert.Equal(0, PD.HowManyMonstersKilled);
        Do("click AutoClicker");
        Do("wait 1");
        int Kills = PD.HowManyMonstersKilled;
        Assert.True(Kills > 0);
        Do("click AutoClicker");
        Do("wait 1");
        // An unchanged kill count over the last second shows that the second click turned the auto
        // clicker off.
        Assert.Equal(Kills, PD.HowManyMonstersKilled);

        Do("click AddColumn");
        Assert.Equal(7, ShopManager.ShopInventory.Count);
        Do("click Options");
        Do("click Save");
        StartGame();
        Assert.Equal(7, ShopManager.ShopInventory.Count);
    }
}
