/*
 * Runs the tutorial UI: hover tooltips for indexed hinter transforms, a milestone line naming the
 * next unlock, timed tutorial panels, and the rarity locks tied to hinters 4 to 6. CallMessager
 * fills TooltipText for a hinter index and rebuilds the canvas so TextMeshPro line data is
 * current. It sizes the background from that data and places it beside the hinter according to the
 * hinter's quadrant. LevelMilestoneListChanger rebuilds LevelsMilestones from playerData and
 * DatabaseManager, and NextMilestone relies on that list's fixed order to turn an index back into
 * a message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
public class TutorialManager : MonoBehaviour {
    public TextMeshProUGUI TooltipText;
    public RectTransform TooltipBGRect;
    public TextMeshProUGUI MilestoneText;
    
    [Space(10)]
    public TextMeshProUGUI MainTutorialText;
    public RectTransform MainTutorialBGRect;

    /// <summary>
    /// Hinters are addressed by fixed index in AssingTextToHinterText and CheckLocks, so the
    /// inspector order must match those indices.
    /// </summary>
    [Space(10)]
    public Transform[] AllHinters;
    
    //The Distance between the hinter object and the BG
    private float HorizontalMargin    = 80f; //from left - right
    private float VerticalMargin    = 62; //from up - down
    private float Tolerance = 30; //From the borders of the screen
    /// <summary>
    /// Order is fixed. Entries 0 to 7 are single unlock levels, then card stack levels, then
    /// inventory tab levels, then casting and knowledge. NextMilestone's ranges 8 to 11 and 12 to
    /// 15 assume four entries in each DatabaseManager array, which puts casting at 16 and knowledge
    /// at 17.
    /// </summary>
    private List<int> LevelsMilestones = new List<int>();
    void Start () {
        LevelMilestoneListChanger();
    }
    /// <summary>
    /// Clears first, so repeated calls rebuild the list rather than append duplicates. It ends by
    /// refreshing the milestone text.
    /// </summary>
    public void LevelMilestoneListChanger () {
        LevelsMilestones.Clear();
        LevelsMilestones.Add(playerData.instance.HeroUnlockLevel);
        LevelsMilestones.Add(playerData.instance.RareUnlockLevel);
        LevelsMilestones.Add(playerData.instance.EquipmentUnlockLevel);
        LevelsMilestones.Add(playerData.instance.EpicUnlockLevel);
        LevelsMilestones.Add(playerData.instance.BookUnlockLevel);
        LevelsMilestones.Add(playerData.instance.LegendaryUnlockLevel);
        LevelsMilestones.Add(playerData.instance.IdleBookUnlockLevel);
        LevelsMilestones.Add(playerData.instance.DungeonUnlockLevel);
        for (int i = 0; i < DatabaseManager.CardStackSizeUnlockLevel.Length; i++) {
            LevelsMilestones.Add(DatabaseManager.CardStackSizeUnlockLevel[i]);
        }
        for (int i = 0; i < DatabaseManager.InventoryTabUnlockLevel.Length; i++) {
            LevelsMilestones.Add(DatabaseManager.InventoryTabUnlockLevel[i]);
        }
        LevelsMilestones.Add(playerData.instance.CastingUnlockLevel);
        LevelsMilestones.Add(playerData.instance.KnowledgeUnlockLevel);
        NextMilestone();
    }
    public void CallMessager(int IndexOfHinter) {
        // The quadrant tests below compare this world position with zero on each axis.
        Vector2 HinfPos = AllHinters[IndexOfHinter].position; //Saves the position of the target hinter
        Vector2 HinfSizeD = AllHinters[IndexOfHinter].GetComponent<RectTransform>().sizeDelta; //Saves the size of th target hinter
        Vector2 FinalPosOffset = new Vector2(0, 0);
        //Populating the text with the messages of the target hinter.
        AssingTextToHinterText(IndexOfHinter);
 
        // Makes TextMeshPro regenerate textInfo for the new text. Without it, ChangeTextSizes
        // would measure the previous tooltip's lines.
        Canvas.ForceUpdateCanvases();
        ChangeTextSizes(); 
        //After populating it sets the BG size Delta to the texts rect
        
        //====Getting which quarter the hinter belongs=====
        //Placing the tooltip based on where the enitre background is.
        if (HinfPos.x >= 0 && HinfPos.y >= 0)   //Top-right. (+,+)
            FinalPosOffset = PosForAnchor(1, HinfSizeD);
        else if(HinfPos.x >= 0 && HinfPos.y < 0) // Bottom-Right (+,-)
            FinalPosOffset = PosForAnchor(4, HinfSizeD);
        else if(HinfPos.x < 0 && HinfPos.y < 0) //Bottom-left (-,-)
            FinalPosOffset = PosForAnchor(3, HinfSizeD);
        else if(HinfPos.x < 0 && HinfPos.y >= 0) //top-left (-,+)
            FinalPosOffset = PosForAnchor(2, HinfSizeD);
            
        // Example: a top-right hinter 40 high and a background 300 wide give an offset of (-330,
        // -20), placing the background 330 left of and 20 below the hinter. This relies on the
        // sizeDelta just set by ChangeTextSizes.
        TooltipBGRect.transform.position = HinfPos + FinalPosOffset;
         
    }

    //Get the offset of the tooltip for the quarter of the target hinter
    Vector2 PosForAnchor(int WhichCorner, Vector2 SizeOfGo) {
        // Right-hand quadrants (1, 4) shift left by the background width plus Tolerance, and
        // left-hand ones (2, 3) shift right by Tolerance. Top quadrants lower it by half the
        // hinter height; bottom ones raise it by the background height plus half the hinter
        // height. Any other corner value gives a zero offset.
        Vector2 Pos = new Vector2();
        if (WhichCorner == 2) 
            Pos = new Vector2(Tolerance, -SizeOfGo.y / 2);
        else if(WhichCorner == 1) 
            Pos = new Vector2(-TooltipBGRect.sizeDelta.x - Tolerance, -SizeOfGo.y / 2);
        else if (WhichCorner == 4) 
            Pos = new Vector2(-TooltipBGRect.sizeDelta.x-Tolerance, TooltipBGRect.sizeDelta.y + SizeOfGo.y / 2);
        else if (WhichCorner == 3) 
            Pos = new Vector2(Tolerance, TooltipBGRect.sizeDelta.y + SizeOfGo.y / 2);
        return Pos;
    }
    public void HideMessanger() {
        // Parks the tooltip at a far-off position rather than deactivating its object.
        TooltipBGRect.transform.position = new Vector2(5000,5000);
    }
    /// <summary>
    /// Indices follow AllHinters order. Entries 4 to 6 show the unlock levels of the rarities that
    /// CheckLocks gates, with the rarity colour embedded as a TextMeshPro color tag. Indices above
    /// 13 leave the previous text in place.
    /// </summary>
    void AssingTextToHinterText(int WhichNum) {
        if(WhichNum == 0) {
            TooltipText.text = "How to sell:\nHold (S) or (Shift) and left click an item in your inventory.";
        }
        else if (WhichNum == 1) {
            
            TooltipText.text = "Adds another tab to your inventory which gives you additional 18 inventory slots.\nAlso, increases your potion stack size by 30.";
        }
        else if (WhichNum == 2) {
            TooltipText.text = "Adds additional two slots to the merchant. Also, refreshes the merchant with new items.  ";
        } //to add a new tab in merchant
        else if (WhichNum == 3) {
            TooltipText.text = "Auto clicker:\nDeals damage to the enemy equal to your Click Damage. As if the player clicked on the enemy.";
        }
        else if(WhichNum == 4) {
            TooltipText.text = "Reach Level "+playerData.instance.RareUnlockLevel+" to unlock <color=#" + FunctionsNeeded.instance.ColorToHex(DatabaseManager.RarityColors[Rarity.Rare]) + ">Rare</color> rarity.   ";
        }
        else if (WhichNum == 5) {
            TooltipText.text = "Reach Level " + playerData.instance.EpicUnlockLevel + " to unlock <color=#" + FunctionsNeeded.instance.ColorToHex(DatabaseManager.RarityColors[Rarity.Epic]) + ">Epic</color> rarity.   ";
        }
        else if (WhichNum == 6) {
            TooltipText.text = "Reach Level " + playerData.instance.LegendaryUnlockLevel + " to unlock <color=#" + FunctionsNeeded.instance.ColorToHex(DatabaseManager.RarityColors[Rarity.Legendary]) + ">Legendary</color> rarity.   ";
        }
        else if (WhichNum == 7) {
            TooltipText.text = "Click Damage.";
        } //CD
        else if (WhichNum == 8) {
            // The unlock level is appended only while equipment is still locked.
            if (playerData.instance.EnemiesMaxReachedLevel >= playerData.instance.EquipmentUnlockLevel) {
                TooltipText.text = "Total Gold. Spend it on the merchant.  ";
            } else {
                TooltipText.text = "Total Gold. Spend it on the merchant (Unlocks Level "+playerData.instance.EquipmentUnlockLevel+").";
            }
        }
        else if (WhichNum == 9) {
            // Contrasts the bonus at the level reached since the last reset with the bonus after
            // rebirth. Example: an increaser of 2 with 5 levels since reset shows 10%. KPH is
            // KnowledgeLevel minus that level, so 8 minus 5 shows +3 points.
            double CPIncreaser = playerData.instance.Knowledge_PotionMultiplierIncreaser;
            int KLLRB = playerData.instance.KnowledgeLevelFromLastReset;
            int KL = playerData.instance.KnowledgeLevel;
            double CPIncreaserAR = playerData.instance.Knowledge_PotionMultiplierIncreaserAFTERREBIRTH;
            int KPH = playerData.instance.KnowledgeLevel - playerData.instance.KnowledgeLevelFromLastReset;
            TooltipText.text = "Current: \nKnowledge Level: "+playerData.instance.KnowledgeLevelFromLastReset+"\n+"+ FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(CPIncreaser)+ "% Potions damage per level.  (" + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(CPIncreaser * KLLRB) + "%)         \n\nAfter Rebirth:\nKnowledge Level: " + KL + "\n+" + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(CPIncreaserAR) + "% Potions damage per level.  (" + FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(CPIncreaserAR * KL) + "%)         \n+" + KPH+ " Knowledge point(s).\n";
            
        }
        else if (WhichNum == 10) {
            TooltipText.text = "Sell ALL unequipped Equipment.   ";
        } 
        else if (WhichNum == 11) {
            TooltipText.text = "Settings.";
        }
        else if (WhichNum == 12) {
            TooltipText.text = "Sort Inventory.";
        }
        else if (WhichNum == 13) {
            TooltipText.text = "Use ALL Potions. (Hotkey: A)";
        }
    }
    /// <summary>
    /// Picks the smallest milestone still above EnemiesMaxReachedLevel. It starts from 10000, so
    /// only levels below that count, and ties keep the earliest index. Example: a max level of 12
    /// with milestones 10, 15 and 20 selects 15.
    /// </summary>
    public void NextMilestone() {
        string Message = "{Beat level ";
        int IndexOfTheClosest = -1;
        int ClosestLevel = 10000;
        for (int i = 0; i < LevelsMilestones.Count; i++) {
            // After a reset, the knowledge milestone at index 17 is never chosen.
            if (playerData.instance.HasDoneResetBefore == true) {
                if (i == 17) 
                    continue;
            } 
            if(playerData.instance.EnemiesMaxReachedLevel < LevelsMilestones[i] && LevelsMilestones[i]< ClosestLevel) {
                ClosestLevel = LevelsMilestones[i];
                IndexOfTheClosest = i;
            }
        }
        // Most messages say to beat level N-1 because reaching level N unlocks the feature; the
        // rarity messages say reach level N instead.
        if (IndexOfTheClosest == 0) {
            Message += (playerData.instance.HeroUnlockLevel - 1) + " to unlock the Hero";
        }
        else if (IndexOfTheClosest == 1) {
            Message = "{Reach level " + playerData.instance.RareUnlockLevel + " to unlock <color=#" + FunctionsNeeded.instance.ColorToHex(DatabaseManager.RarityColors[Rarity.Rare]) + ">Rare</color> rarity";
            // When the first ThirdTreeProgress entry is above zero, the rare milestone announces
            // all rarities at once.
            if (playerData.instance.ThirdTreeProgress[0] > 0) {
                Message = "{Reach level " + playerData.instance.RareUnlockLevel + " to unlock ALL rarities";
            }
        }else if(IndexOfTheClosest == 2) {
            Message += (playerData.instance.EquipmentUnlockLevel - 1) + " to unlock Equipments and the Merchant";
        }
        else if (IndexOfTheClosest == 3) {
            Message = "{Reach level " + playerData.instance.EpicUnlockLevel + " to unlock <color=#" + FunctionsNeeded.instance.ColorToHex(DatabaseManager.RarityColors[Rarity.Epic]) + ">Epic</color> rarity";
        }
        else if (IndexOfTheClosest == 4) {
            Message += (playerData.instance.BookUnlockLevel - 1) + " to unlock Books";
        }
        else if (IndexOfTheClosest == 5) {
            Message = "{Reach level " + playerData.instance.LegendaryUnlockLevel + " to unlock <color=#" + FunctionsNeeded.instance.ColorToHex(DatabaseManager.RarityColors[Rarity.Legendary]) + ">Legendary</color> rarity";
        }
        else if(IndexOfTheClosest == 6) {
            // Idle Mode is named only before the first reset.
            if(playerData.instance.HasDoneResetBefore == false) {
                Message += (playerData.instance.IdleBookUnlockLevel - 1) + " to unlock Book of Senah and Idle Mode in Stats Panel";
            } else {
                Message += (playerData.instance.IdleBookUnlockLevel - 1) + " to unlock Book of Senah";
            }
        }
        else if(IndexOfTheClosest == 7) {
            Message += (playerData.instance.DungeonUnlockLevel - 1) + " to unlock Dungeons";
        } 
        else if(IndexOfTheClosest >= 8 && IndexOfTheClosest <= 11) {
            // Subtracting 8 maps the list index back into the card stack array; the inventory
            // branch below subtracts 12 the same way.
            Message += (DatabaseManager.CardStackSizeUnlockLevel[IndexOfTheClosest-8]-1) + " to increase your potion stack size by "+ DatabaseManager.StackOfPotionIncreases+"";
        } 
        else if(IndexOfTheClosest >= 12 && IndexOfTheClosest <= 15) {
            Message += (DatabaseManager.InventoryTabUnlockLevel[IndexOfTheClosest - 12]-1) + " gain 1 extra inventory tab";
        }
        else if(IndexOfTheClosest == 16) {
            Message += (playerData.instance.CastingUnlockLevel - 1) + " to unlock Resources Generator";
        }
        else if(IndexOfTheClosest == 17) {
            Message += (playerData.instance.KnowledgeUnlockLevel - 1) + " to unlock Knowledge System";
        }
        else {
            // An index of -1 means no milestone is left above the max level, so the line is
            // emptied without braces.
            MilestoneText.text = "";
            return;
        }

        // Every built message opens with a brace, and this closes it.
        Message += "}";
        MilestoneText.text = Message;
    }
    /// <summary>
    /// As a coroutine, it only runs when passed to StartCoroutine. It waits half a second, shows
    /// the panel, then applies a fixed size and text for the message type.
    /// </summary>
    public IEnumerator ShowTutorialMessage (TutorialMessages TM) {
        yield return new WaitForSeconds(0.5f);
        MainTutorialBGRect.gameObject.SetActive(true);
        if (TM == TutorialMessages.PotionUnlocking) {
            MainTutorialBGRect.sizeDelta = new Vector2(500, 450);
            MainTutorialText.text = "<size=150%><align=center><b>Potions</b></align></size>\n\nPotions are consumable items which increase the player damage.\n\nRight Click a Potion to use it.";
        } else if (TM == TutorialMessages.HeroUnlocking) {
            MainTutorialBGRect.sizeDelta = new Vector2(500, 400);
            MainTutorialText.text = "<size=150%><align=center><b>Hero</b></align></size>\n\nThe hero deals damage automaticly to the monster each second (based on the attack speed)";
        } else if (TM == TutorialMessages.RelickUnlocking) {
            MainTutorialBGRect.sizeDelta = new Vector2(500, 600);
            MainTutorialText.text = "<size=150%><align=center><b>Equipment and Merchant</b></align></size>\n\nEquipment are equipable items which grant various stats to the player.\n\nThe merchant sells items and refreshes the stock every 5 levels.";
        } else if (TM == TutorialMessages.CashShopUnlocking) {
            MainTutorialBGRect.sizeDelta = new Vector2(550, 600);
            MainTutorialText.text = "<size=150%><align=center><b>Shop</b></align></size>\n\nIn the shop you can spend your diamond to purchase different things, such as inventory tabs or offline bonus.\n\nDiamond are acquired by completing achievements or by purchasing from the shop which help developing this free game.";
        } else if (TM == TutorialMessages.CurrencyUnlocking) {
            MainTutorialBGRect.sizeDelta = new Vector2(500, 550);
            MainTutorialText.text = "<size=150%><align=center><b>Books</b></align></size>\n\nBooks are consumable items which grant various effects to selected items or to the player.\n\nRight click a book then left click an item to use the book.";
        } else if (TM == TutorialMessages.WorldsUnlocking) {
            MainTutorialBGRect.sizeDelta = new Vector2(500, 550);
            MainTutorialText.text = "<size=150%><align=center><b>Dungeons</b></align></size>\n\nDungeons are useable items which make you fight limted number of monsters that have 100% chance to drop items.\n\nKilling all of the monsters will grant you various items.";
        } else if (TM == TutorialMessages.KnowledgeUnlocking) {
            MainTutorialBGRect.sizeDelta = new Vector2(500, 780);
            MainTutorialText.text = "<size=150%><align=center><b>Knowledge</b></align></size>\n\nYour knowledge levels up when you clear an area.\n\nEach level gives you potions damage multiplier and 1 knowledge point. (Hover over your level to see the bonuses)\n\nknowledge points are used to level up knowledge tree.\n\nTo claim your knowledge level powers you have to rebirth.";
        }
        
        // The text box is the panel minus 100 on each axis, so a 500 by 450 panel gets a 400 by
        // 350 text area. An unmatched message type keeps the last size and text.
        MainTutorialText.GetComponent<RectTransform>().sizeDelta = new Vector2(MainTutorialBGRect.sizeDelta.x - 100, MainTutorialBGRect.sizeDelta.y - 100);
    }
    public void HideTutorialMessage () {
        MainTutorialBGRect.gameObject.SetActive(false);
    }
    /// <summary>
    /// Estimates the tooltip size from the character count of its longest line rather than from
    /// measured glyph widths.
    /// </summary>
    public void ChangeTextSizes() {
        int LargestLineIndex = 0;
        for (int i = 0; i < TooltipText.textInfo.lineCount; i++) {
            // Reads lineInfo at LargestLineIndex below, so at least one line entry must exist in
            // textInfo.
            if (TooltipText.textInfo.lineInfo[i].characterCount > TooltipText.textInfo.lineInfo[LargestLineIndex].characterCount) {
                LargestLineIndex = i;
            }
        }
        int Lines = TooltipText.textInfo.lineCount;
        int characterCount = TooltipText.textInfo.lineInfo[LargestLineIndex].characterCount;
        

        //Calculating the text sizes with the measured Caracter count per line of the largest line
        float xSize = 0.51f * TooltipText.fontSize * characterCount + 0.68f * TooltipText.characterSpacing;
        float ySize = Lines * TooltipText.fontSize;

        //Calculating if there is any free space between the lines and measuring that
        float Offset = (3 + TooltipText.lineSpacing / 50 * 6 * 2) * (Lines - 1);
        if(Lines==1)
            Offset = 0;
        
        

        //Assigning the text size to the RectTransform which has a default Margin from left/right or up/down
        TooltipBGRect.sizeDelta = new Vector2(HorizontalMargin + xSize,VerticalMargin + ySize + Offset);
    }
    
    /// <summary>
    /// Each rarity changes only when its lock state disagrees with whether its hinter is active in
    /// the hierarchy, so the drop chance is written once per transition. Unlocking sets it to the
    /// database chance raised by RarityIncreases percent, and relocking sets it to zero. Example: a
    /// base of 10 with RarityIncreases 20 gives 12.
    /// </summary>
    public void CheckLocks() {
        if(playerData.instance.EnemiesMaxReachedLevel >= playerData.instance.RareUnlockLevel && AllHinters[4].gameObject.activeInHierarchy) {
            playerData.instance.RarityChanceToDrop[Rarity.Rare] = DatabaseManager.RarityChanceToDrop[Rarity.Rare] * (1f + playerData.instance.RarityIncreases / 100f);
            AllHinters[4].gameObject.SetActive(false);
        }else if(playerData.instance.EnemiesMaxReachedLevel < playerData.instance.RareUnlockLevel && !AllHinters[4].gameObject.activeInHierarchy) {
            playerData.instance.RarityChanceToDrop[Rarity.Rare] = 0;
            AllHinters[4].gameObject.SetActive(true);
        }
        // Same transition rule for Epic, tied to hinter 5.
        if (playerData.instance.EnemiesMaxReachedLevel >= playerData.instance.EpicUnlockLevel && AllHinters[5].gameObject.activeInHierarchy) {
            playerData.instance.RarityChanceToDrop[Rarity.Epic] = DatabaseManager.RarityChanceToDrop[Rarity.Epic] * (1f + playerData.instance.RarityIncreases / 100f);
            AllHinters[5].gameObject.SetActive(false);
        } else if (playerData.instance.EnemiesMaxReachedLevel < playerData.instance.EpicUnlockLevel && !AllHinters[5].gameObject.activeInHierarchy) {
            playerData.instance.RarityChanceToDrop[Rarity.Epic] = 0;
            AllHinters[5].gameObject.SetActive(true);
        }
        // Same transition rule for Legendary, tied to hinter 6.
        if (playerData.instance.EnemiesMaxReachedLevel >= playerData.instance.LegendaryUnlockLevel && AllHinters[6].gameObject.activeInHierarchy) {
            playerData.instance.RarityChanceToDrop[Rarity.Legendary] = DatabaseManager.RarityChanceToDrop[Rarity.Legendary] * (1f + playerData.instance.RarityIncreases / 100f);
            AllHinters[6].gameObject.SetActive(false);
        } else if (playerData.instance.EnemiesMaxReachedLevel < playerData.instance.LegendaryUnlockLevel && !AllHinters[6].gameObject.activeInHierarchy) {
            playerData.instance.RarityChanceToDrop[Rarity.Legendary] = 0;
            AllHinters[6].gameObject.SetActive(true);
        }
    }



}
