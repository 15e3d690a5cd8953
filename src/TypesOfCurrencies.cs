/// <summary>
/// The seven books, in the order of DatabaseManager.CurrenciesList and of BookChanceToDrop's keys.
/// DarkWater names the idle book and GoldenPaper the book given in its place while it is locked.
/// </summary>
public enum TypesOfCurrencies
{
    ReRollTheRarity,
    RarityChangerToRare,
    RarityChangerToEpic,
    RarityChangerToLegendary,
    ValuesChangerInsideRanges,
    RerollTheStats,
    GainIdleBonus,

    DarkWater = GainIdleBonus,
    GoldenPaper = ReRollTheRarity
}
