/*
 * Represents a book-style currency that either changes another item or grants an idle bonus. The
 * constructor copies name and stack flag from a parent Item and builds a description by matching
 * that name. The use methods instead dispatch on MyCurrencyType, so name and type are set
 * independently. Targeted uses forward to the rarity and reroll methods of a Relic, World or Card,
 * while the idle bonus is handled separately because it needs no target.
 */
using UnityEngine;

[System.Serializable]
public class Currency : Item {
    public string CurrencyDescription;
    public TypesOfCurrencies MyCurrencyType;
    Item MyRealFather;

    /// <summary>
    /// Cleared only for the Book of Senah, marking a currency that is used without choosing an
    /// item.
    /// </summary>
    public bool IsCurrencyUseableOnItems = true;

    public Currency(Item MyFather, TypesOfCurrencies type) {
        MyCurrencyType = type;
        if (MyFather != null) {
            MyRealFather = MyFather;
            ItemName = MyFather.ItemName;
            IsStackable = MyFather.IsStackable;
        }
        // The description is built once here, so the idle minutes in it use the tree bonus as it
        // stands at construction time.
        GetDescription();
    }

    public void GetDescription() {
        // A name not listed here leaves the description unset.
        if (ItemName == "Book of Ashwa") {
            CurrencyDescription = "Reroll the rarity of an item.";
        } else if (ItemName == "Book of Nader") {
            CurrencyDescription = "Change the rarity of an item to <color=#" + FunctionsNeeded.instance.ColorToHex(DatabaseManager.RarityColors[Rarity.Rare]) + ">Rare</color>.";
        } else if (ItemName == "Book of Harb") {
            CurrencyDescription = "Change the rarity of an item to <color=#" + FunctionsNeeded.instance.ColorToHex(DatabaseManager.RarityColors[Rarity.Epic]) + ">Epic</color>.";
        } else if (ItemName == "Book of Ostorah") {
            CurrencyDescription = "Change the rarity of an item to <color=#" + FunctionsNeeded.instance.ColorToHex(DatabaseManager.RarityColors[Rarity.Legendary]) + ">Legendary</color>.";
        } else if (ItemName == "Book of Bainain") {
            CurrencyDescription = "Reroll the values of the stats of an item.";
        } else if (ItemName == "Book of Tadil") {
            CurrencyDescription = "Reroll the stats of an item";
        } 
        else if(ItemName == "Book of Senah") {
            IsCurrencyUseableOnItems = false; // we dont need to select an item for this to work
            
            // For example, a tree bonus of 5 gives 15 minutes.
            CurrencyDescription = "Use to gain idle bonuses of " + (10f + playerData.instance.Tree_IdleBookAdditionalTimes) + " minutes" ;
        }
    }

    /// <summary>
    /// A type with no branch here, such as GainIdleBonus, leaves the relic unchanged.
    /// </summary>
    public void UseCurrencyOnRelic(Relic TheRelic) {
        if (MyCurrencyType == TypesOfCurrencies.ReRollTheRarity) {
            TheRelic.ChangeRarityToRandomOne();
        } else if (MyCurrencyType == TypesOfCurrencies.RarityChangerToRare) {
            TheRelic.ChangeRarityToASpecificOne(Rarity.Rare);
        } else if (MyCurrencyType == TypesOfCurrencies.RarityChangerToEpic) {
            TheRelic.ChangeRarityToASpecificOne(Rarity.Epic);
        } else if (MyCurrencyType == TypesOfCurrencies.RarityChangerToLegendary) {
            TheRelic.ChangeRarityToASpecificOne(Rarity.Legendary);
        } else if (MyCurrencyType == TypesOfCurrencies.ValuesChangerInsideRanges) {
            TheRelic.ChangeALLValuesInsideRange();
        } else if (MyCurrencyType == TypesOfCurrencies.RerollTheStats) {
            TheRelic.GainNewModsAndRemoveCurrent();
        }
    }
    /// <summary>
    /// Mirrors UseCurrencyOnRelic for worlds, with the same type-to-method mapping.
    /// </summary>
    public void UseCurrencyOnWorld(World TheWorld) {
        if (MyCurrencyType == TypesOfCurrencies.ReRollTheRarity) {
            TheWorld.ChangeRarityToRandomOne();
        } else if (MyCurrencyType == TypesOfCurrencies.RarityChangerToRare) {
            TheWorld.ChangeRarityToASpecificOne(Rarity.Rare);
        } else if (MyCurrencyType == TypesOfCurrencies.RarityChangerToEpic) {
            TheWorld.ChangeRarityToASpecificOne(Rarity.Epic);
        } else if (MyCurrencyType == TypesOfCurrencies.RarityChangerToLegendary) {
            TheWorld.ChangeRarityToASpecificOne(Rarity.Legendary);
        } else if (MyCurrencyType == TypesOfCurrencies.ValuesChangerInsideRanges) {
            TheWorld.ChangeALLValuesInsideRange();
        } else if (MyCurrencyType == TypesOfCurrencies.RerollTheStats) {
            TheWorld.GainNewModsAndRemoveCurrent();
        }
    }
    public Card UseCurrencyOnCard(Card TheCard) {

        // TempItem is the same reference as TheCard, so the card passed in is changed in place and
        // also returned.
        Card TempItem = TheCard;
        if (MyCurrencyType == TypesOfCurrencies.ReRollTheRarity) {
            TempItem.ChangeRarityToRandomOne();
        } else if (MyCurrencyType == TypesOfCurrencies.RarityChangerToRare) {
            TempItem.ChangeRarityToASpecificOne(Rarity.Rare);
        } else if (MyCurrencyType == TypesOfCurrencies.RarityChangerToEpic) {
            TempItem.ChangeRarityToASpecificOne(Rarity.Epic);
        } else if (MyCurrencyType == TypesOfCurrencies.RarityChangerToLegendary) {
            TempItem.ChangeRarityToASpecificOne(Rarity.Legendary);
        } else if (MyCurrencyType == TypesOfCurrencies.ValuesChangerInsideRanges) {
            // On cards, both the value reroll and the stat reroll reroll the two damage
            // multipliers and recompute stats.
            TempItem.ChangeMultiplier();
        } else if (MyCurrencyType == TypesOfCurrencies.RerollTheStats) {
            TempItem.ChangeMultiplier();
        }

        return TempItem;
       
    }

    
    public void UseCurrencyWhichIsNotTargetable() {
       if (MyCurrencyType == TypesOfCurrencies.GainIdleBonus) {
        // Uses the same minute count as the description, times 60; a tree bonus of 5 gives 900.
        ManagerOfTheGame.instance.GivePlayerIdleBonuses((10f + playerData.instance.Tree_IdleBookAdditionalTimes) * 60f );
       }
    }
}
