using System;
using System.IO;
using System.Linq;
using Xunit;

public class DebugTests : GameTest
{
    [Fact]
    public void TheDebugButtonsDropItemsToggleTheAutoClickerAndAskForAColumn()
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
        Assert.Equal(Kills, PD.HowManyMonstersKilled);

        StringWriter Log = new StringWriter();
        TextWriter Error = Console.Error;
        Console.SetError(Log);
        Do("click AddColumn");
        Console.SetError(Error);
        Assert.Contains("Fix Shop", Log.ToString());
    }
}
