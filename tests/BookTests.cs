/*
 * Each test drives book items through clicks: UseBook drops a book with the EnemySelfer on the
 * object named Enemy, right-clicks its slot to arm it, then left-clicks the target. The relic R
 * read from inventory key 0 is kept by reference, so each later assertion sees the changes the
 * books make to it in place. Book counts come from PD.SavedMainInventory while slots come from
 * InventoryManager.Inventory, and success or refusal is read from counters such as
 * PD.HowManyBookUsed.
 */
using System.Linq;
using Xunit;

/// <summary>A book armed by a right-click and spent on the item left-clicked next, its refusals, and Book of Senah.</summary>
public class BookTests : GameTest
{
    EnemySelfer ES => Find("Enemy").GetComponent<EnemySelfer>();

    /// <summary>
    /// Sums stack sizes rather than counting stacks, so a kind held in no stack gives 0 and two
    /// stacks of one give 2; items that are not currencies are skipped by the null check.
    /// </summary>
    static int Books(TypesOfCurrencies Kind) => PD.SavedMainInventory.Values.Where(s => s.TheItem.TheCurrency != null && s.TheItem.TheCurrency.MyCurrencyType == Kind).Sum(s => s.StackSize);

    /// <summary>
    /// Takes the first inventory entry holding a book of that kind; Enumerable.First throws when
    /// none is held, so UseBook fails at once if a drop did not land.
    /// </summary>
    static string BookSlot(TypesOfCurrencies Kind) => Slot(InventoryManager.Inventory.First(v => v.Value.TheItem.TheCurrency != null && v.Value.TheItem.TheCurrency.MyCurrencyType == Kind).Key);

    /// <summary>Drops a book of that kind, right-clicks it, then left-clicks the target.</summary>
    void UseBook(TypesOfCurrencies Kind, string Target)
    {
        ES.DropBook((int)Kind);
        Do("rclick " + BookSlot(Kind));
        Assert.True(ItemSelfer.IsClickedOnCurrency);
        Do("lclick " + Target);
    }

    /// <summary>
    /// Every rarity change is checked the same way: the mod count must equal the table entry for
    /// the new rarity, the first mod must be AddiDamage, and no mod name may repeat.
    /// </summary>
    static void AssertModsFitRarity(Relic R)
    {
        Assert.Equal(DatabaseManager.NumberOfModsPerRarity[R.ItemRarity], R.MyMods.Count);
        Assert.Equal("AddiDamage", R.MyMods[0].TheMod.ModFunctionName);
        Assert.Equal(R.MyMods.Count, R.MyMods.Select(m => m.TheMod.ModFunctionName).Distinct().Count());
    }

    [Fact]
    public void EachBookChangesTheItemItIsUsedOn()
    {
        Do("click DropEquipment");
        Relic R = InventoryManager.Inventory[0].TheItem.TheRelic;
        string Target = Slot(0);
        Assert.Equal(Rarity.Normal, R.ItemRarity);

        UseBook(TypesOfCurrencies.RarityChangerToRare, Target);
        Assert.Equal(Rarity.Rare, R.ItemRarity);
        AssertModsFitRarity(R);
        Assert.Equal(1, PD.HowManyBookUsed);
        Assert.Equal(0, Books(TypesOfCurrencies.RarityChangerToRare));
        Assert.False(ItemSelfer.IsClickedOnCurrency);

        UseBook(TypesOfCurrencies.RarityChangerToEpic, Target);
        Assert.Equal(Rarity.Epic, R.ItemRarity);
        AssertModsFitRarity(R);

        // Raises the reached level to the unlock level so the Legendary book is accepted; the
        // refusal test leaves the level as it is and sees that book turned down.
        PD.EnemiesMaxReachedLevel = PD.LegendaryUnlockLevel;
        UseBook(TypesOfCurrencies.RarityChangerToLegendary, Target);
        Assert.Equal(Rarity.Legendary, R.ItemRarity);
        AssertModsFitRarity(R);
        Assert.Equal(1, PD.HowManyLegendaryGained);

        // Names and values are captured first, because the values book must keep every mod name in
        // order while changing at least one value.
        var Names = R.MyMods.Select(m => m.TheMod.ModFunctionName).ToList();
        var Values = R.MyMods.Select(m => m.TheFloatValue).ToList();
        UseBook(TypesOfCurrencies.ValuesChangerInsideRanges, Target);
        Assert.Equal(Names, R.MyMods.Select(m => m.TheMod.ModFunctionName));
        Assert.NotEqual(Values, R.MyMods.Select(m => m.TheFloatValue));

        UseBook(TypesOfCurrencies.RerollTheStats, Target);
        Assert.Equal(Rarity.Legendary, R.ItemRarity);
        AssertModsFitRarity(R);

        // With only Normal unlocked at level 1, a reroll comes down to Normal and its single mod.
        UseBook(TypesOfCurrencies.ReRollTheRarity, Target);
        Assert.Equal(Rarity.Normal, R.ItemRarity);
        AssertModsFitRarity(R);
        // Six books were spent: Rare, Epic, Legendary, values, stats reroll and rarity reroll.
        Assert.Equal(6, PD.HowManyBookUsed);

        // On a potion the book takes it out and puts it back under its new rarity.
        Do("click DropPotion");
        UseBook(TypesOfCurrencies.RarityChangerToEpic, "Canvas/NormalPotions/Item(Clone)");
        Assert.Equal(0, PD.PotionsStackSize[Rarity.Normal]);
        Assert.Equal(1, PD.PotionsStackSize[Rarity.Epic]);
        Assert.NotNull(Find("Canvas/EpicPotions/Item(Clone)"));
        Assert.Equal(Rarity.Epic, PD.SavedPotionsInventory[Rarity.Epic][0].TheCard.ItemRarity);
    }

    [Fact]
    public void ABookIsKeptWhenRefusedOrCancelled()
    {
        Do("click DropEquipment");
        Relic R = InventoryManager.Inventory[0].TheItem.TheRelic;
        string Target = Slot(0);

        // The Legendary book does nothing below its level.
        UseBook(TypesOfCurrencies.RarityChangerToLegendary, Target);
        Assert.Equal(Rarity.Normal, R.ItemRarity);
        Assert.Equal(1, Books(TypesOfCurrencies.RarityChangerToLegendary));
        Assert.Equal(0, PD.HowManyBookUsed);
        Do("wait 0.2");

        // A book of the rarity the item has is refused with a message.
        UseBook(TypesOfCurrencies.RarityChangerToRare, Target);
        // The call above lifts Normal to Rare and spends its book; this one meets an item that is
        // already Rare, so one Rare book remains and the count stays at 1.
        UseBook(TypesOfCurrencies.RarityChangerToRare, Target);
        Assert.Equal(Rarity.Rare, R.ItemRarity);
        Assert.Equal(1, Books(TypesOfCurrencies.RarityChangerToRare));
        Assert.Equal(1, PD.HowManyBookUsed);
        Assert.Equal("This item already has that rarity.", Text("MessageText"));

        // A right-click cancels an armed book: the relic is not equipped and the next left-click does nothing.
        var Names = R.MyMods.Select(m => m.TheMod.ModFunctionName).ToList();
        Do("rclick " + BookSlot(TypesOfCurrencies.RarityChangerToRare));
        Do("rclick " + Target);
        Assert.False(ItemSelfer.IsClickedOnCurrency);
        // Empty equipment shows that the right-click on the relic went to cancelling the book
        // rather than to equipping the relic.
        Assert.Empty(PD.SavedEquipmentInventory);
        Do("lclick " + Target);
        Assert.Equal(Rarity.Rare, R.ItemRarity);
        Assert.Equal(Names, R.MyMods.Select(m => m.TheMod.ModFunctionName));
        Assert.Equal(1, Books(TypesOfCurrencies.RarityChangerToRare));
    }

    [Fact]
    public void BookOfSenahGivesTheIdleBonusesAtOnce()
    {
        // At reached level 10 the test expects the description to read 10 minutes and the summary
        // header to read 0h 10m 0s.
        PD.EnemiesMaxReachedLevel = 10;
        ES.DropBook((int)TypesOfCurrencies.GainIdleBonus);
        Assert.Contains("10 minutes", InventoryManager.Inventory[0].TheItem.TheCurrency.CurrencyDescription);
        // This book acts on the right-click alone: it is never armed, and using it leaves the
        // inventory empty.
        Do("rclick " + BookSlot(TypesOfCurrencies.GainIdleBonus));
        Assert.False(ItemSelfer.IsClickedOnCurrency);
        Assert.Empty(InventoryManager.Inventory);
        Assert.Equal(1, PD.HowManyBookUsed);
        Assert.True(Find("Canvas/IdleInfo").activeSelf);
        string Info = Text("IdleInfoText");
        Assert.StartsWith("While you were away (0h 10m 0s)", Info);
        Assert.DoesNotContain("Monsters killed: 0", Info);
        Assert.Contains("Gold earned: " + PD.PlayerGold, Info);
        Do("click CloseIdleInfo");
        Assert.False(Find("Canvas/IdleInfo").activeSelf);
    }
}
