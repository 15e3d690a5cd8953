/*
 * Shows a floating tooltip for an item. CallHoverer stores the item, price and home, fills the
 * name, rarity, price, level and mod texts according to the item kind, and grows the background to
 * fit the mod lines. It then moves the tooltip beside the item, on a side chosen by the signs of
 * the item's position. A comparer instance sits one tooltip width further across and marks relics
 * as equipped. HideTooltip parks it far off screen, and pressing Alt past enemy level 15 switches
 * card values between flat numbers and percentages and redraws; Start must run before the first
 * call, because it caches the background and text metrics.
 */
using UnityEngine;
using TMPro;

public class TooltipManager : MonoBehaviour
{
    /// <summary>
    /// A far off-screen point used to hide the tooltip instead of deactivating it.
    /// </summary>
    private Vector2 HiddenPos = new Vector2(5000, 5000);
    public bool IsComparer = false;
    private float FontOverHeighetRatio = 1.1f;
    private float AttributeTextYOffset = 24f;
    private float TextFont;
    private float Tolerance;
    private Vector2 ItemIconSize = new Vector2(90, 90);
    private Vector2 BGSize = new Vector2(500, 150);
    private RectTransform BackgroundRect;
    public TextMeshProUGUI NameText, ModsText, ModsRangesText, LevelText, PriceText, RarityText;
    public Transform LowerPartTransform;
    private float TextLineSpacing;
    private Vector2 LowerPartOriginalPos;
    private ALLItemTypes TheItem;
    private Color PriceTextNormalColor;
    private bool IsShowRanged = false;
    private bool IsPercentage = false;
    private int ThePrice;
    private ItemHome TheHome;

    private void Start()
    {
        BackgroundRect = transform.Find("Background").GetComponent<RectTransform>();
        // Line spacing is scaled by 1/50 and feeds the height formula in ChangeTextsAndImages.
        TextLineSpacing = ModsText.lineSpacing / 50;
        TextFont = ModsText.fontSize;
        PriceTextNormalColor = PriceText.color;
        LowerPartOriginalPos = LowerPartTransform.localPosition;
    }

    /// <summary>
    /// Texts are filled before positioning because the anchor offsets read the background size that
    /// ChangeTextsAndImages sets. With IsCheckForAnchor false, the tooltip sits exactly on the
    /// item.
    /// </summary>
    public void CallHoverer(Vector2 PosOfItem,ALLItemTypes TakingItem, double Price, ItemHome HomeOfItem, bool IsCheckForAnchor = true)
    {
        Vector2 Anchored = new Vector2(0, 0);
        TheItem = TakingItem;
        ThePrice = (int)Price;
        TheHome = HomeOfItem;
        ChangeTextsAndImages();
        if (IsCheckForAnchor)
        {
            // The sign of each coordinate picks a corner: right-top is 1, left-top 2, left-bottom
            // 3 and right-bottom 4.
            if (PosOfItem.x >= 0f && PosOfItem.y >= 0f)
            {
                Anchored = PosForAnchor(1);
            }
            else if (PosOfItem.x >= 0f && PosOfItem.y < 0f)
            {
                Anchored = PosForAnchor(4);
            }
            else if (PosOfItem.x < 0f && PosOfItem.y < 0f)
            {
                Anchored = PosForAnchor(3);
            }
            else if (PosOfItem.x < 0f && PosOfItem.y >= 0f)
            {
                Anchored = PosForAnchor(2);
            }
        }
        transform.position = PosOfItem + Anchored;
    }

    /// <summary>
    /// Corners 1 and 4 shift left, and 2 and 3 shift right, by half the background width plus half
    /// the 90-unit icon plus Tolerance; corners 3 and 4 also rise by the full background height.
    /// With a 500-wide background, corner 1 gives x = -250 - 45 - Tolerance.
    /// </summary>
    private Vector2 PosForAnchor(int WhichCorner)
    {
        Vector2 TakenVec2 = new Vector2();
        if (WhichCorner == 1)
        {
            TakenVec2 = new Vector2(-0.5f * BackgroundRect.sizeDelta.x - ItemIconSize.x / 2 - Tolerance, 0f);
        }
        else if (WhichCorner == 2)
        {
            TakenVec2 = new Vector2(0.5f * BackgroundRect.sizeDelta.x + ItemIconSize.x / 2 + Tolerance, 0f);
        }
        else if (WhichCorner == 3)
        {
            TakenVec2 = new Vector2(0.5f * BackgroundRect.sizeDelta.x + ItemIconSize.x / 2 + Tolerance, BackgroundRect.sizeDelta.y);
        }
        else if (WhichCorner == 4)
        {
            TakenVec2 = new Vector2(-0.5f * BackgroundRect.sizeDelta.x - ItemIconSize.x / 2 - Tolerance, BackgroundRect.sizeDelta.y);
        }

        // A comparer moves the other way by its width plus 15. For corner 1 with a 500-wide
        // background and zero Tolerance, x goes from -295 to -295 + 515 = 220.
        if (IsComparer)
        {
            float ComparerShift = BackgroundRect.sizeDelta.x + 15;
            if (WhichCorner == 1 || WhichCorner == 4)
            {
                TakenVec2.x += ComparerShift;
            }
            else
            {
                TakenVec2.x -= ComparerShift;
            }
        }


        return TakenVec2;
    }


    private void ChangeTextsAndImages()
    {
        // With no item, the previous texts stay as they were.
        if (TheItem == null)
        {
            return;
        }
        

        NameText.text = TheItem.TheItem.ItemName;
        if (IsComparer)
        {
            if (TheItem.TheRelic != null)
            {
                NameText.text += " (Equipped)";
            }
        }


        ModsText.text = string.Empty;
        RarityText.text = TheItem.TheItem.ItemRarity.ToString();
        RarityText.color = DatabaseManager.RarityColors[TheItem.TheItem.ItemRarity];
        PriceText.text = "<sprite=0>"
           + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(ThePrice);

        // Shop prices above the player's gold turn light red; everything else gets the colour
        // cached in Start.
        if (TheHome == ItemHome.Shop && ThePrice > playerData.instance.PlayerGold)
        {
            PriceText.color = new Color32(249, 139, 139, 255);
        }
        else
        {
            PriceText.color = PriceTextNormalColor;
        }


        // For cards, percentages appear only when toggled and past level 15, and hero damage only
        // at card level 5 or higher; the price line becomes the Alt hint or stays blank.
        if (TheItem.TheCard != null)
        {
            if (IsPercentage && playerData.instance.EnemiesMaxReachedLevel > 15)
            {
                if (TheItem.TheCard.CardLevel >= 5)
                {
                    ModsText.text = "(" + TheItem.TheCard.ClickPercentage.ToString("0") + "%)" + "  Click Damage"
                        + "\n" + "(" + TheItem.TheCard.HeroPercentage.ToString("0") + "%)" + "  Hero Damage";
                }
                else
                {
                    ModsText.text = "(" + TheItem.TheCard.ClickPercentage.ToString("0") + "%)" + "  Click Damage";
                }

            }
            else
            {
                if (TheItem.TheCard.CardLevel >= 5)
                {
                    // Flat values are scaled by the player's total damage multiplier before
                    // formatting.
                    ModsText.text = "+ " + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(TheItem.TheCard.CardClickDamage * playerData.instance.PlayerTotalDamageMultiplier) + " Click Damage"
                        + "\n" + "+ " + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(TheItem.TheCard.CardHeroDamage * playerData.instance.PlayerTotalDamageMultiplier) + " Hero Damage";
                }
                else
                {
                    ModsText.text = "+ " + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(TheItem.TheCard.CardClickDamage * playerData.instance.PlayerTotalDamageMultiplier) + " Click Damage";
                }

            }



            LevelText.text = "Level: " + TheItem.TheCard.CardLevel;
            if (playerData.instance.EnemiesMaxReachedLevel > 15)
            {
                PriceText.text = "(ALT) for %";
            }
            else
            {
                PriceText.text = string.Empty;
            }
        }
        else if (TheItem.TheCurrency != null)
        {
            LevelText.text = string.Empty;
            RarityText.text = string.Empty;
            if (TheItem.TheCurrency.MyCurrencyType == TypesOfCurrencies.GainIdleBonus)
            {
                // Idle-bonus currencies rebuild their description before it is read.
                TheItem.TheCurrency.GetDescription();
            }
            ModsText.text = TheItem.TheCurrency.CurrencyDescription;
        }
        else if (TheItem.TheRelic != null)
        {
            for (int i = 0; i < TheItem.TheRelic.MyMods.Count; i++)
            {
                // Each mod refreshes its corrected value before display, so the text follows the
                // current multiplier.
                TheItem.TheRelic.MyMods[i].UpdateDamageCorrectedValueBecauseOfMulti();
                ModsText.text += TheItem.TheRelic.MyMods[i].ModDisplayCorrected;
                if (i < TheItem.TheRelic.MyMods.Count - 1)
                {
                    ModsText.text += "\n";
                }
            }

            LevelText.text = "Level: " + TheItem.TheRelic.RelicLevel;

        }
        else if (TheItem.TheWorld != null)
        {
            // The header spans two lines, which ShowModsRanges offsets with two blank lines so the
            // ranges line up with the reward lines.
            ModsText.text = "<b><#A1D2A5FF>Monsters: " + TheItem.TheWorld.NumberOfMonsters + ". ALL monsters drop loot.\nClear this dungeon to gain:</b></color>" + "\n";
            for (int i = 0; i < TheItem.TheWorld.MyMods.Count; i++)
            {
                string st = TheItem.TheWorld.MyMods[i].ModDisplayCorrected;
                // Only the first rarity word found, with spaces around it, is chosen; Replace then
                // colours every occurrence of that word in the line.
                if (st.Contains(" Rare "))
                {
                    st = st.Replace("Rare", "<color=#" + FunctionsNeeded.instance.ColorToHex(DatabaseManager.RarityColors[Rarity.Rare]) + ">Rare</color>");
                }
                else if (st.Contains(" Epic "))
                {
                    st = st.Replace("Epic", "<color=#" + FunctionsNeeded.instance.ColorToHex(DatabaseManager.RarityColors[Rarity.Epic]) + ">Epic</color>");
                }
                else if (st.Contains(" Legendary "))
                {
                    st = st.Replace("Legendary", "<color=#" + FunctionsNeeded.instance.ColorToHex(DatabaseManager.RarityColors[Rarity.Legendary]) + ">Legendary</color>");
                }
                ModsText.text += st;
                if (i < TheItem.TheWorld.MyMods.Count - 1)
                {
                    ModsText.text += "\n";
                }
            }

            LevelText.text = "Level: " + TheItem.TheWorld.WorldLevel;

        }


        IsShowRanged = true;
        ShowModsRanges(IsShowRanged);

        // Forces a layout pass so that textInfo.lineCount reflects the new text before measuring.
        Canvas.ForceUpdateCanvases();
        // With lineSpacing 50 (scale 1), font size 20 and 3 lines, NowH = 1.1 * 3 * 20 * 1 = 66.
        // The background then becomes 150 + 66 + 48 = 264 high, and the lower part drops by 114.
        float NowH = FontOverHeighetRatio * ModsText.textInfo.lineCount * TextFont * TextLineSpacing;
        BackgroundRect.sizeDelta = new Vector2(BGSize.x, BGSize.y + NowH + 2 * AttributeTextYOffset);
        LowerPartTransform.localPosition = new Vector2(LowerPartOriginalPos.x, LowerPartOriginalPos.y - (NowH + 2 * AttributeTextYOffset));
    }

    public void HideTooltip()
    {
        transform.position = HiddenPos;
    }

    /// <summary>
    /// Fills a ranges column line by line alongside the mod text, rebuilt from empty on each call.
    /// </summary>
    private void ShowModsRanges(bool IsShow)
    {
        if (IsShow)
        {
            if (TheItem != null)
            {
                ModsRangesText.text = string.Empty;
                if (TheItem.TheCard != null)
                {
                    if (TheItem.TheCard.CardLevel >= 5)
                    {
                        ModsRangesText.text = TheItem.TheCard.GetClickRanges(IsPercentage)
                        + "\n" + TheItem.TheCard.GetHeroRanges(IsPercentage);
                    }
                    else
                    {
                        ModsRangesText.text = TheItem.TheCard.GetClickRanges(IsPercentage);
                    }
                }
                else if (TheItem.TheRelic != null)
                {
                    for (int i = 0; i < TheItem.TheRelic.MyMods.Count; i++)
                    {
                        ModsRangesText.text += TheItem.TheRelic.MyMods[i].GetValueRanges();
                        if (i < TheItem.TheRelic.MyMods.Count - 1)
                        {
                            ModsRangesText.text += "\n";
                        }
                    }
                }
                else if (TheItem.TheWorld != null)
                {
                    ModsRangesText.text = "\n\n";
                    for (int i = 0; i < TheItem.TheWorld.MyMods.Count; i++)
                    {
                        ModsRangesText.text += TheItem.TheWorld.MyMods[i].GetValueRanges();
                        if (i < TheItem.TheWorld.MyMods.Count - 1)
                        {
                            ModsRangesText.text += "\n";
                        }
                    }
                }
            }
        }
        else
        {
            ModsRangesText.text = string.Empty;
        }
    }

    /// <summary>
    /// Polled every frame. Below enemy level 16, Alt does nothing; otherwise it flips the display
    /// mode and redraws the current item.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt))
        {
            if (playerData.instance.EnemiesMaxReachedLevel > 15)
            {
                IsPercentage = !IsPercentage;
                ChangeTextsAndImages();
            }
        }
    }
}
