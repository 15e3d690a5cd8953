/*
 * Drives one item sprite that sits in the inventory, the shop or an equipped relic slot (see
 * ItemHome). TakeInfo loads the item's data, sprite, prices and slot index, and it must run before
 * any mouse event, since every handler reads those fields. Hovering asks the shared tooltip
 * managers to show the item and, for a relic, the relic already equipped in the same slot. A
 * right-click uses, equips, unequips or buys the item through the static InventoryManager and
 * ShopManager, and S or Shift with a left click sells it. Book targeting goes through static
 * fields: a right-click on a targetable currency arms it, and a later left-click on another
 * inventory item calls UseCurrencyOnTheSelectedItem on the armed book.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemSelfer : MonoBehaviour
{
    // My Data
    private Card MyCard;
    /// <summary>
    /// Copied from the ALLItemTypes handed to TakeInfo. Whichever of card, relic, currency or world
    /// is non-null picks the sprite and the branch a right-click takes.
    /// </summary>
    private Currency MyCurrency;
    private Item MyItem;
    private Relic MyRelic;
    private World MyWorld;
    private ALLItemTypes MyAllItems;
    /// <summary>
    /// Slot index passed back to InventoryManager and ShopManager calls; for a currency it is the
    /// book's own stack slot.
    /// </summary>
    public int TheIndex;
    private ItemHome MyHome;
    /// <summary>
    /// Static, so all items share one reference. Start fills it only while it is still null, so
    /// GameObject.Find runs just once.
    /// </summary>
    private static InventoryManager AccIM = null;
    public Vector2 OriginalPosInInventory; // If we Open multible inventories and one of the Indexes gets affected we can place everything on the right Spot
    public int MySpriteID;

    // Managers
    private static ShopManager AccSM;
    private static TooltipManager AccTM;
    /// <summary>
    /// Second tooltip, showing the relic already equipped in the hovered relic's slot beside the
    /// main tooltip.
    /// </summary>
    private static TooltipManager AccComparer;

    // OnMouseDown Draging Stuff
    private static bool IsDragging = false;

    // When an Item Gets Sold Display it on the Item
    public int PriceToBuyFromShop;
    /// <summary>
    /// Both prices are recalculated by UpdatePrice. HoveringMethod shows the buy price for shop
    /// items and the sell price for everything else.
    /// </summary>
    public int PriceWhenSold;

    // Currency Stuff
    public static bool IsClickedOnCurrency = false;
    /// <summary>
    /// ItemSelfer of the armed book. The later left-click calls UseCurrencyOnTheSelectedItem on it,
    /// so that method runs with the book's own MyCurrency and TheIndex.
    /// </summary>
    private static ItemSelfer WhichCurrency;

    public TextMeshProUGUI StackText;
    private SpriteRenderer MySR;

    public Image NewItemText;
    private bool IsNew;

    /// <summary>
    /// Needs scene objects named exactly InventoryManager, ShopManager, TooltipManager and
    /// TooltipManagerComparer.
    /// </summary>
    private void Start()
    {
        if (AccIM == null)
        {
            AccIM = GameObject.Find("InventoryManager").GetComponent<InventoryManager>();
        }

        if (AccSM == null)
        {
            AccSM = GameObject.Find("ShopManager").GetComponent<ShopManager>();
        }

        if (AccTM == null)
        {
            AccTM = GameObject.Find("TooltipManager").GetComponent<TooltipManager>();
        }

        if (AccComparer == null)
        {
            AccComparer = GameObject.Find("TooltipManagerComparer").GetComponent<TooltipManager>();
        }
    }

    /// <summary>
    /// Swaps in only new item data and a new slot index; the sprite, home, prices, MyWorld and the
    /// new badge stay as TakeInfo left them.
    /// </summary>
    public void ChangeItemInfo(ALLItemTypes AllItems, int aIndex)
    {
        MyAllItems = AllItems;
        MyItem = AllItems.TheItem;
        MyCard = AllItems.TheCard;
        MyRelic = AllItems.TheRelic;
        MyCurrency = AllItems.TheCurrency;
        TheIndex = aIndex;
    }

    public void UpdatePrice()
    {
        // The shop price is cut by the tree percentage and the sale price raised by the sale
        // percentage, then the int cast truncates. A base of 99 with a reduction of 25 gives 99 *
        // 0.75 = 74.25, stored as 74; a sale base of 100 with an increase of 10 gives 110.
        PriceToBuyFromShop = (int)(DatabaseManager.GetPriceOfAnItem(MyAllItems, true) * (1f - playerData.instance.Tree_ShopItemsCostReduction / 100f));
        PriceWhenSold = (int)(DatabaseManager.GetPriceOfAnItem(MyAllItems, false) * (1f + playerData.instance.GoldFromSaleIncreases / 100f));
    }

    // Now this method has the job to add everything we need for a specific Itemclass
    public void TakeInfo(ALLItemTypes AllItems, int Index, ItemHome TheHome, bool isNew, CustomSpriteInt spriteID = null)
    {
        // The home stored below decides which price the tooltip shows and which click actions
        // apply later.
        MyAllItems = AllItems;
        MyItem = AllItems.TheItem;
        MyCard = AllItems.TheCard;
        MyRelic = AllItems.TheRelic;
        MyCurrency = AllItems.TheCurrency;
        MyWorld = AllItems.TheWorld;
        MySR = GetComponent<SpriteRenderer>();

        // Currency icons load by item name and card icons by rarity, so all cards of one rarity
        // share a picture. Every other item takes the sprite passed in spriteID.
        if (MyCurrency != null)
        {
            MySR.sprite = Resources.Load<Sprite>("CurrencyIcons/" + MyItem.ItemName);
        }
        else if (MyCard != null)
        {
            MySR.sprite = Resources.Load<Sprite>("CardsIcons/" + MyItem.ItemRarity.ToString());
        }
        else if (MyCard == null)
        {
            MySR.sprite = spriteID.TheSprite;
        }

        // MySpriteID is passed on when the relic is equipped or sent back to the inventory, so the
        // new object keeps the same picture.
        if (spriteID != null)
        {
            MySpriteID = spriteID.SId;
        }

        UpdatePrice();

        TheIndex = Index;
        MyHome = TheHome;

        OriginalPosInInventory = transform.position;

        // Only relics and worlds placed in the inventory can carry the new badge; every other item
        // starts without it.
        if (MyRelic != null || MyWorld != null)
        {
            if (TheHome == ItemHome.Inventory)
            {
                IsNew = isNew;
            }
            else
            {
                IsNew = false;
            }
        }
        else
        {
            IsNew = false;
        }

        ChangeNewImage();
    }

    private void ChangeNewImage()
    {
        // Color is a struct, so the copy is edited and assigned back. Changing only the alpha
        // keeps the image's tint.
        Color tempColor = NewItemText.color;

        if (IsNew)
        {
            tempColor.a = 1f;
        }
        else
        {
            tempColor.a = 0f;
        }

        NewItemText.color = tempColor;
    }

    public void ChangeStacks(int NumberOfStacks)
    {
        // A single item shows no number; a stack of 5 shows "5".
        if (NumberOfStacks > 1)
        {
            StackText.text = NumberOfStacks.ToString();
        }
        else
        {
            StackText.text = string.Empty;
        }
    }

    private void OnMouseEnter()
    {
        // The tooltip appears first and the badge is then cleared, so the badge goes away on the
        // first hover and stays off.
        HoveringMethod();

        if (IsNew)
        {
            IsNew = false;
            ChangeNewImage();
        }
    }

    private void HoveringMethod(bool IsCheckForAnchor = true)
    {
        if (!IsDragging)
        {
            // Prices are refreshed on every hover, so bonuses gained since the item was placed
            // show at once. An equipped relic (RelicInv) shows its sale price and never gets the
            // comparer.
            UpdatePrice();
            double HelpSellingPrice = PriceWhenSold;

            if (MyHome == ItemHome.Shop)
            {
                HelpSellingPrice = PriceToBuyFromShop;
            }

            if (MyHome == ItemHome.Inventory || MyHome == ItemHome.Shop)
            {
                // Inventory and shop relics get the comparer only when InventoryManager marks
                // their equipment type as occupied. The comparer then shows the equipped relic's
                // own data and sale price, and always passes true as the anchor flag.
                if (MyRelic != null && AccIM.RelicsAndIsOccupied[MyRelic.EQType])
                {
                    ItemSelfer EquipedRelicSetter = AccIM.RelicsAndGos[MyRelic.EQType].GetComponent<ItemSelfer>();
                    AccComparer.CallHoverer(transform.position, EquipedRelicSetter.MyAllItems, EquipedRelicSetter.PriceWhenSold, MyHome, true);
                }
            }

            AccTM.CallHoverer(transform.position, MyAllItems, HelpSellingPrice, MyHome, IsCheckForAnchor);
        }
    }

    private void HoveringEndMethod()
    {
        // Both tooltips are hidden, even when only the main one was shown.
        AccTM.HideTooltip();
        AccComparer.HideTooltip();
    }

    private void OnMouseExit()
    {
        HoveringEndMethod();
    }

    private void OnMouseOver()
    {
        // Runs every frame while the pointer is over the item, so GetMouseButtonDown makes each
        // click act once. A right-click comes before both left-click cases, and an armed book
        // takes a left click before the sell shortcut is checked.
        if (Input.GetMouseButtonDown(1))
        {
            if (MyHome != ItemHome.Shop)
            {
                // A right-click while a book is armed only cancels the targeting, with the cursor,
                // and does nothing else.
                if (IsClickedOnCurrency)
                {
                    IsClickedOnCurrency = false;
                    WhichCurrency = null;
                    NoSaveData.instance.IsClickingOnCurrency = false;
                    Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                    return;
                }
                else
                {
                    if (MyCard != null) // CARDS
                    {
                        SoundManager.instance.UnleashPotionUsageSoundEffect();
                        UseTheCard(true);
                    }
                    else if (MyRelic != null) // RELIC
                    {
                        WhichCurrency = null;

                        if (MyHome == ItemHome.Inventory)
                        {
                            // The stats of all equipped relics are taken off before the swap and
                            // put back after it, so a relic pushed out of its slot loses its stats
                            // and the new one gains them. The inventory copy is removed only when
                            // EquipRelic succeeds.
                            RemoveALLStatsEquipment();

                            if (AccIM.EquipRelic(MyAllItems, MySpriteID, false))
                            {
                                SoundManager.instance.UnleashEquipmentGearSoundEffect();
                                AccIM.RemoveItemFromInventory(TheIndex, false);
                            }

                            ApplyALLStatsEquipment();
                        }
                        else if (MyHome == ItemHome.RelicInv)
                        {
                            SoundManager.instance.UnleashEquipmentGearSoundEffect();
                            UnEquipAndAddToInv(true);
                        }
                    }
                    else if (MyCurrency != null) // CURRENCY
                    {
                        SoundManager.instance.UnleashBookUsageSoundEffect();

                        // A targetable book only arms targeting and is spent later; any other book
                        // is used now and takes one unit from its stack.
                        if (MyCurrency.IsCurrencyUseableOnItems)
                        {
                            // Usage on Item possible
                            IsClickedOnCurrency = true;
                            WhichCurrency = this;
                            ManagerOfTheGame.instance.ChangeCursorToBook();
                            NoSaveData.instance.IsClickingOnCurrency = true;
                        }
                        else
                        {
                            // Usage on Item not possible
                            playerData.instance.HowManyBookUsed++;
                            MyCurrency.UseCurrencyWhichIsNotTargetable();
                            AccIM.ReduceStackableSize(TheIndex, false);
                            WhichCurrency = null;
                            NoSaveData.instance.IsClickingOnCurrency = false;
                            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

                            AchievementManager.instance.CheckForAchievements();
                        }
                    }
                    else if (MyWorld != null) // World
                    {
                        // A world can start only outside a dungeon; starting it removes the item
                        // from the inventory.
                        if (!playerData.instance.IsInDungeon)
                        {
                            WhichCurrency = null;

                            ManagerOfTheGame.instance.RunWorld(MyWorld);
                            AccIM.RemoveItemFromInventory(TheIndex, false);
                        }
                        else
                        {
                            UIManager.instance.ShowMessage(ErrorMessageBoxCallers.CurrentlyInWorld);
                        }
                    }

                    // Plays after every non-shop right-click that did not cancel a book, including
                    // a blocked world start or a failed equip.
                    GFXManager.instance.ItemUseCaller(transform.position);
                }
            }
            else
            {
                //BUY From Shop
                if (MyHome == ItemHome.Shop)
                {
                    // A shop item is bought by its shop slot index; no other right-click action
                    // applies to it.
                    AccSM.BuyFromShop(TheIndex);
                }
            }
        }
        else if (Input.GetMouseButtonDown(0) && IsClickedOnCurrency && MyHome == ItemHome.Inventory && MyCurrency == null)
        {
            // The flag is cleared before the book is applied, so targeting ends even when the book
            // cannot be used on this item. The guard above also keeps books off other currencies.
            IsClickedOnCurrency = false;

            if (WhichCurrency != null)
            {
                if (WhichCurrency.UseCurrencyOnTheSelectedItem(MyAllItems, TheIndex))
                {
                    // The target has changed, so its price and tooltip are redrawn in place.
                    UpdatePrice();
                    HoveringMethod();
                }
            }
        }

        else if ((((Input.GetKey(KeyCode.S) && Input.GetMouseButtonDown(0)) || (Input.GetKey(KeyCode.LeftShift) && Input.GetMouseButtonDown(0))) || (Input.GetKey(KeyCode.RightShift) && Input.GetMouseButtonDown(0))))
        {
            // Selling works only from the inventory and not while a book is armed, so a
            // Shift-click meant for a book target sells nothing.
            if (!IsClickedOnCurrency && MyHome == ItemHome.Inventory)
            {
                SoundManager.instance.UnleashShopBuySoundEffect();
                SellThisItem();
            }
        }
    }

    /// <summary>
    /// The card is removed from its slot even when CanIUseCardEMERGENCYONLY refuses the use. The
    /// tooltip is redrawn only after a successful removal, and only when the caller asks for it.
    /// </summary>
    public void UseTheCard(bool isCallHoverer)
    {
        WhichCurrency = null;

        if (AccIM.CanIUseCardEMERGENCYONLY(MyCard.ItemRarity, TheIndex))
        {
            MyCard.UseItem();
        }

        if (AccIM.RemoveCardFromInventory(MyCard.ItemRarity, TheIndex))
        {
            if (isCallHoverer)
            {
                HoveringMethod();
            }
        }
    }

    public bool UseCurrencyOnTheSelectedItem(ALLItemTypes TheItem, int aIndex)
    {
        // Called on the armed book, so TheIndex is the book's slot and aIndex is the target's. It
        // returns false only when a card target could not be taken out of its slot.
        bool TheReturn = true;

        if (MyCurrency != null)
        {
            // A legendary book used before EnemiesMaxReachedLevel reaches LegendaryUnlockLevel
            // returns true at once, spending nothing and skipping the reset below.
            if (MyCurrency.MyCurrencyType == TypesOfCurrencies.RarityChangerToLegendary && playerData.instance.EnemiesMaxReachedLevel < playerData.instance.LegendaryUnlockLevel)
            {
                return TheReturn;
            }

            Rarity BeforeRarity = TheItem.TheItem.ItemRarity;

            // Currencies are never valid targets, and CanHeUseThisCurrency shows its own message
            // when it refuses.
            if (CanHeUseThisCurrency(TheItem.TheItem.ItemRarity) && TheItem.TheCurrency == null)
            {
                if (TheItem.TheRelic != null)
                {
                    MyCurrency.UseCurrencyOnRelic(TheItem.TheRelic);
                }
                else if (TheItem.TheCard != null)
                {
                    // The card is pulled from its slot, changed by the book and added back as the
                    // returned card, so it may land in a different stack.
                    ALLItemTypes keepItemTypes = TheItem;

                    if (!AccIM.RemoveCardFromInventory(TheItem.TheCard.ItemRarity, aIndex))
                    {
                        TheReturn = false;
                    }

                    keepItemTypes.TheCard = MyCurrency.UseCurrencyOnCard(TheItem.TheCard);

                    AccIM.AddCardToInventory(keepItemTypes, false);
                }
                else if (TheItem.TheWorld != null)
                {
                    MyCurrency.UseCurrencyOnWorld(TheItem.TheWorld);
                }

                // One book unit is spent per applied use, taken from the book's own slot.
                playerData.instance.HowManyBookUsed++;
                AccIM.ReduceStackableSize(TheIndex, false);
            }

            Rarity AfterRarity = TheItem.TheItem.ItemRarity;

            // Legendary gains are counted only for relics and worlds whose rarity changed to
            // Legendary. A refused book leaves both rarities equal, so nothing is counted.
            if (TheItem.TheCurrency == null && TheItem.TheCard == null)
            {
                if (AfterRarity != BeforeRarity)
                {
                    if (AfterRarity == Rarity.Legendary)
                    {
                        playerData.instance.HowManyLegendaryGained++;
                    }
                }
            }

            // Targeting is reset and achievements are checked whether or not the book was applied.
            WhichCurrency = null;

            NoSaveData.instance.IsClickingOnCurrency = false;
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

            AchievementManager.instance.CheckForAchievements();
        }

        return TheReturn;
    }

    /// <summary>
    /// Refuses only a rarity changer whose target rarity the item already has: an epic book on an
    /// Epic item shows ItemIsAlreadySameRarity and returns false. Every other pairing and book type
    /// is allowed.
    /// </summary>
    private bool CanHeUseThisCurrency(Rarity TheItemRarity)
    {
        if (MyCurrency.MyCurrencyType == TypesOfCurrencies.RarityChangerToRare)
        {
            if (TheItemRarity == Rarity.Rare)
            {
                UIManager.instance.ShowMessage(ErrorMessageBoxCallers.ItemIsAlreadySameRarity);

                return false;
            }
        }
        if (MyCurrency.MyCurrencyType == TypesOfCurrencies.RarityChangerToEpic)
        {
            if (TheItemRarity == Rarity.Epic)
            {
                UIManager.instance.ShowMessage(ErrorMessageBoxCallers.ItemIsAlreadySameRarity);

                return false;
            }
        }

        if (MyCurrency.MyCurrencyType == TypesOfCurrencies.RarityChangerToLegendary)
        {
            if (TheItemRarity == Rarity.Legendary)
            {
                UIManager.instance.ShowMessage(ErrorMessageBoxCallers.ItemIsAlreadySameRarity);

                return false;
            }
        }

        return true;
    }

    public void UnequipRelic(bool IsLoad = false, bool IsChangeStats = true)
    {
        // With IsLoad set, the stat removal and reapplication are skipped and IsLoad is passed on
        // to InventoryManager. This object is destroyed afterwards in every case.
        if (!IsLoad)
        {
            if (IsChangeStats)
            {
                RemoveALLStatsEquipment();
            }
        }

        AccIM.UnEquipRelic(TheIndex, IsLoad);

        if (!IsLoad)
        {
            if (IsChangeStats)
            {
                ApplyALLStatsEquipment();
            }
        }

        DestroyItem();
    }

    public void UnEquipAndAddToInv(bool IsChangeStats = false)
    {
        // The relic leaves its slot only if the inventory accepted the copy; otherwise nothing
        // changes. IsChangeStats defaults to false, while the right-click path passes true.
        if (AccIM.AddItemToInventory(MyAllItems, false, MySpriteID, false))
        {
            UnequipRelic(false, IsChangeStats);
        }
    }

    private void RemoveALLStatsEquipment()
    {
        // The keys are copied with ToList before the loop, and every saved equipment entry is read
        // as a relic.
        foreach (EquipmentType EQType in playerData.instance.SavedEquipmentInventory.Keys.ToList())
        {
            ItemsSaveData itemData = playerData.instance.SavedEquipmentInventory[EQType];

            itemData.TheItem.TheRelic.RemoveModsStats();
        }
    }

    private void ApplyALLStatsEquipment()
    {
        foreach (EquipmentType EQType in playerData.instance.SavedEquipmentInventory.Keys.ToList())
        {
            ItemsSaveData itemData = playerData.instance.SavedEquipmentInventory[EQType];

            itemData.TheItem.TheRelic.ApplyModsStats();
        }
    }

    public void SellThisItem()
    {
        // Cards are never sold. Gold is added first; a currency then loses one unit of its stack,
        // while any other item is removed whole.
        if (MyHome == ItemHome.Inventory && MyCard == null)
        {
            PlayerManager.instance.ChangeGold(PriceWhenSold);

            if (MyCurrency == null)
            {
                AccIM.RemoveItemFromInventory(TheIndex, false);
            }
            else
            {
                AccIM.ReduceStackableSize(TheIndex, false);
            }
        }
    }

    public void DestroyItem()
    {
        // Both tooltips are hidden so that none stays on screen for the destroyed object.
        if (AccTM != null)
        {
            AccTM.HideTooltip();
        }

        AccComparer.HideTooltip();

        Destroy(gameObject);
    }
}

public enum ItemHome { Inventory, Shop, RelicInv }
