/// <summary>
/// The tutorials ManagerOfTheGame.CheckTutorials shows once each. The potion tutorial goes by three
/// names: InventoryManager asks for it as CardDroping when a potion arrives, CheckTutorials knows it
/// as ManaPotionUnlocking and TutorialManager writes its text under PotionUnlocking.
/// </summary>
public enum TutorialMessages
{
    ManaPotionUnlocking,
    HeroUnlocking,
    RelickUnlocking,
    CurrencyUnlocking,
    WorldsUnlocking,
    KnowledgeUnlocking,
    CastingUnlocking,
    CashShopUnlocking,

    CardDroping = ManaPotionUnlocking,
    PotionUnlocking = ManaPotionUnlocking
}
