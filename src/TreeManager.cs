/*
 * Builds and runs a skill system of three trees with eight points each. Start loads every
 * PointTree asset in the "TreePoints" resources folder and files each one into one of three
 * dictionaries, keyed by PlaceInTree. It then spawns one UI node per point and finds the other
 * managers by scene object name. ApplyStats and RemoveStats turn a point's functionName and its
 * level, stored in playerData, into playerData fields, and refresh the managers that depend on
 * them. RemoveALLTree runs RemoveStats over every point to refund the whole tree. Several branches
 * call the managers found in Start, so those lookups must have run before either method is used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TreeManager : MonoBehaviour
{
    /// <summary>
    /// Instantiated once per point. CreateAllSkillPoints reads a TreeSelfer and an Image from it,
    /// plus a TextMeshProUGUI on a child named "Name", so the prefab needs all three.
    /// </summary>
    public GameObject SkillPointPrefab;
    /// <summary>
    /// One parent per tree, indexed by tree number, so entries 0–2 are read.
    /// </summary>
    public Transform[] SkillsParents;
    /// <summary>
    /// Slot positions shared by all trees: the point at place j in any tree takes entry j's local
    /// position, so eight entries are read.
    /// </summary>
    public Transform[] AllPlaces;
    /// <summary>
    /// One tint per tree, index 0–2, applied to both the node image and its numeral label.
    /// </summary>
    public Color[] ColorsOfTrees;
    /// <summary>
    /// Sprite swapped in for places 0 and 7, the first and last point of each tree.
    /// </summary>
    public Sprite SpecialPointShape;

    #region AccessingManagers
    private InventoryManager AccIM;
    private EnemySelfer AccES;
    private ShopManager AccSM;
    private TutorialManager AccTM;
    private CastingManager AccCM;
    #endregion

    /// <summary>
    /// Each tree maps PlaceInTree to its asset. CreateAllSkillPoints and RemoveALLTree index keys
    /// 0–7 directly, so a tree missing any of those keys throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, PointTree> FirstTree = new Dictionary<int, PointTree>();
    private Dictionary<int, PointTree> SecondTree = new Dictionary<int, PointTree>();
    private Dictionary<int, PointTree> ThirdTree = new Dictionary<int, PointTree>();
    /// <summary>
    /// Trees are held in the order 0, 1, 2, so AllSkills[i] matches a point's WhichTree value.
    /// </summary>
    private List<Dictionary<int, PointTree>> AllSkills = new List<Dictionary<int, PointTree>>();

    /// <summary>
    /// Every spawned node is kept here so RemoveALLTree can redraw all progress fills after a
    /// refund.
    /// </summary>
    private List<TreeSelfer> AllTreeSelfers = new List<TreeSelfer>();
    public Button TreeResetButton;

    private void Start()
    {
        // Keeps AllSkills from being filled twice on this component; otherwise the list would grow
        // past three trees.
        if (AllSkills.Count == 0)
        {
            // Assets are sorted by WhichTree, and values other than 0, 1 or 2 are dropped. A
            // repeated PlaceInTree within one tree makes Dictionary.Add throw ArgumentException.
            List<PointTree> AllLoadedSkills = new List<PointTree>(Resources.LoadAll<PointTree>("TreePoints"));
            for (int i = 0; i < AllLoadedSkills.Count; i++)
            {
                if (AllLoadedSkills[i].WhichTree == 0)
                {
                    FirstTree.Add(AllLoadedSkills[i].PlaceInTree, AllLoadedSkills[i]);
                }
                else if (AllLoadedSkills[i].WhichTree == 1)
                {
                    SecondTree.Add(AllLoadedSkills[i].PlaceInTree, AllLoadedSkills[i]);
                }
                else if (AllLoadedSkills[i].WhichTree == 2)
                {
                    ThirdTree.Add(AllLoadedSkills[i].PlaceInTree, AllLoadedSkills[i]);
                }
            }

            AllSkills.Add(FirstTree);
            AllSkills.Add(SecondTree);
            AllSkills.Add(ThirdTree);
        }
        // Spawning needs only the serialized fields and AllSkills, not the managers looked up
        // below.
        CreateAllSkillPoints();

        // Each lookup depends on a scene object with exactly this name. If one is absent,
        // GameObject.Find returns null and the GetComponent call throws.
        AccTM = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        AccIM = GameObject.Find("InventoryManager").GetComponent<InventoryManager>();
        AccES = GameObject.Find("Enemy").GetComponent<EnemySelfer>();
        AccSM = GameObject.Find("ShopManager").GetComponent<ShopManager>();
        AccCM = GameObject.Find("CastingManager").GetComponent<CastingManager>();

        // The reset button starts disabled when the flag that RemoveALLTree sets is already true.
        if (playerData.instance.DidResetTreeThisReset)
        {
            TreeResetButton.interactable = false;
        }
    }

    /// <summary>
    /// Spawns 3 × 8 = 24 nodes. For tree i and place j, the node goes under SkillsParents[i] at the
    /// position of AllPlaces[j], is bound to AllSkills[i][j] and tinted ColorsOfTrees[i]. Its label
    /// is the numeral for j + 1, so place 0 shows "I" and place 7 shows "VIII".
    /// </summary>
    private void CreateAllSkillPoints()
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                GameObject GO = Instantiate(SkillPointPrefab, SkillsParents[i]);

                GO.transform.localPosition = AllPlaces[j].transform.localPosition;

                TreeSelfer TS = GO.GetComponent<TreeSelfer>();
                TS.MyPoint = AllSkills[i][j];
                AllTreeSelfers.Add(TS);

                Image MyImage = GO.GetComponent<Image>();
                MyImage.color = ColorsOfTrees[i];

                TextMeshProUGUI TP = GO.transform.Find("Name").GetComponent<TextMeshProUGUI>();
                TP.text = ConvertToRoman(j + 1);
                TP.color = ColorsOfTrees[i];

                // The first and last node of each tree get the special sprite and a fixed 80 × 80
                // size.
                if (j == 0 || j == 7)
                {
                    MyImage.sprite = SpecialPointShape;
                    GO.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
                }
            }
        }
    }

    /// <summary>
    /// Maps 1–8 to numerals and returns string.Empty for anything else; CreateAllSkillPoints only
    /// passes 1–8.
    /// </summary>
    private string ConvertToRoman(int Number)
    {
        if (Number == 1)
        {
            return "I";
        }
        if (Number == 2)
        {
            return "II";
        }
        if (Number == 3)
        {
            return "III";
        }
        if (Number == 4)
        {
            return "IV";
        }
        if (Number == 5)
        {
            return "V";
        }
        if (Number == 6)
        {
            return "VI";
        }
        if (Number == 7)
        {
            return "VII";
        }
        if (Number == 8)
        {
            return "VIII";
        }
        return string.Empty;
    }

    /// <summary>
    /// Applies a point's effect at its current level V, read from the matching progress array. The
    /// value used is Values[V - 1], so level 1 reads Values[0] and level 3 reads Values[2]; at
    /// level 0 nothing happens. TreeSelfer.LevelingUp calls this after each increment, so every
    /// level spent overwrites the field with the new level's value rather than adding to it.
    /// </summary>
    public void ApplyStats(PointTree MyPoint)
    {
        if (MyPoint.WhichTree == 0)
        {
            int V = playerData.instance.FirstTreeProgress[MyPoint.PlaceInTree];
            if (V > 0)
            {
                // 1. Apply tree skill.
                if (MyPoint.functionName == "Damage0")
                {
                    // This branch runs on every level bought here, so the bonus gold below is
                    // granted once per point spent on it.
                    playerData.instance.EquipmentUnlockLevel = (int)MyPoint.Values[V - 1];
                    AccTM.LevelMilestoneListChanger();

                    PlayerManager.instance.ChangeGold(DatabaseManager.BonusGoldForUnlockingEquipment);
                    UIManager.instance.CheckForShopAndCashShopAvailability();
                    AccSM.RefreshALLItemsInTheShop();
                }
                else if (MyPoint.functionName == "Damage1")
                {
                    playerData.instance.Tree_PotionsChanceToDropHigherLevel = MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Damage2")
                {
                    playerData.instance.Tree_ChanceToHitTwice = MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Damage3")
                {
                    playerData.instance.Tree_ChanceToInstantlyKillNormalMonster = MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Damage4")
                {
                    playerData.instance.Tree_BosessDropAdditionalPotions = MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Damage5")
                {
                    playerData.instance.Tree_BossTimeIncreaser = MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Damage6")
                {
                    playerData.instance.Tree_BossesDamageTakeIncreases = MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Damage7")
                {
                    // The last point of each tree sets a flag, and its Values entry is not read.
                    playerData.instance.Tree_IsDropAnotherPotionWhenDrops = true;
                }
            }

        }
        else if (MyPoint.WhichTree == 1)
        {
            int V = playerData.instance.SecondTreeProgress[MyPoint.PlaceInTree];
            if (V > 0)
            {
                if (MyPoint.functionName == "Items0")
                {
                    // Stored one higher than the configured value; for example, a value of 4
                    // stores 5.
                    playerData.instance.DungeonUnlockLevel = (int)MyPoint.Values[V - 1] + 1;
                    AccTM.LevelMilestoneListChanger();
                }
                else if (MyPoint.functionName == "Items1")
                {
                    playerData.instance.Tree_IdleBookAdditionalTimes = MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Items2")
                {
                    playerData.instance.Tree_RefreshShopCostReduction = (int)MyPoint.Values[V - 1];
                    UIManager.instance.ChangeRefreshShopPrice();
                }
                else if (MyPoint.functionName == "Items3")
                {
                    playerData.instance.Tree_AdditionalDungeonDropChance = MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Items4")
                {
                    playerData.instance.Tree_AdditionalBookShopChance = MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Items5")
                {
                    playerData.instance.Tree_ShopItemsCostReduction = MyPoint.Values[V - 1];
                    AccSM.ChangePriceOfAllItemsBecauseOfReduction();
                }
                else if (MyPoint.functionName == "Items6")
                {
                    playerData.instance.Tree_AdditionalMonstersInDungeon = (int)MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Items7")
                {
                    playerData.instance.Tree_IsEquipmentNoLongerDropNormalRarity = true;
                }
            }
        }
        else if (MyPoint.WhichTree == 2)
        {
            int V = playerData.instance.ThirdTreeProgress[MyPoint.PlaceInTree];
            if (V > 0)
            {
                if (MyPoint.functionName == "Misc0")
                {
                    playerData.instance.RareUnlockLevel = (int)MyPoint.Values[V - 1];
                    playerData.instance.EpicUnlockLevel = (int)MyPoint.Values[V - 1];
                    playerData.instance.LegendaryUnlockLevel = (int)MyPoint.Values[V - 1];
                    AccTM.LevelMilestoneListChanger();
                }
                else if (MyPoint.functionName == "Misc1")
                {
                    playerData.instance.Tree_StartingPotions = (int)MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Misc2")
                {
                    playerData.instance.Tree_KnowledgeExpIncreases = MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Misc3")
                {
                    playerData.instance.Tree_MonstersHealthReduction = MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Misc4")
                {
                    // Stored one lower than the configured value; for example, a value of 3 stores
                    // 2.
                    playerData.instance.Tree_StartingLevel = (int)MyPoint.Values[V - 1] - 1;
                }
                else if (MyPoint.functionName == "Misc5")
                {
                    playerData.instance.Tree_BossesExpMultiplier = MyPoint.Values[V - 1];
                }
                else if (MyPoint.functionName == "Misc6")
                {
                    playerData.instance.Tree_MonstersRequiredToLevelUpReduction = (int)MyPoint.Values[V - 1];
                    // The base of ten enemies per map minus the reduction; for example, a
                    // reduction of 2 gives 8.
                    playerData.instance.MaxNumberOfEnemiesPerMap = 10 - playerData.instance.Tree_MonstersRequiredToLevelUpReduction;
                    // A kill counter at 0 or 1 is left unchanged; higher values drop by one before
                    // the counter text is refreshed and SummonMe is called.
                    if (playerData.instance.EnemiesKilledInThisLevelOutOfMax > 1)
                    {
                        playerData.instance.EnemiesKilledInThisLevelOutOfMax--;
                    }
                    UIManager.instance.ChangeEnemyCounterLevelText();
                    AccES.SummonMe();
                }
                else if (MyPoint.functionName == "Misc7")
                {
                    playerData.instance.Tree_IsReduceCastingCooldown = true;
                    AccCM.ChangeCooldownBecauseOfCastSpeed();
                }
            }
        }
    }

    /// <summary>
    /// Clears a point's effect whatever its level. Unlock levels go back to DatabaseManager
    /// defaults, and the other fields go to 0 or false, except Misc5, which goes to 1. If the point
    /// had levels, its progress is zeroed and every level is refunded to UnspentKnowledgePoint; for
    /// example, progress 4 adds 4. The knowledge UI refresh at the end runs on every call,
    /// including for points with no progress.
    /// </summary>
    private void RemoveStats(PointTree MyPoint)
    {
        if (MyPoint.WhichTree == 0)
        {
            if (MyPoint.functionName == "Damage0")
            {
                playerData.instance.EquipmentUnlockLevel = DatabaseManager.EquipmentUnlockLevel;
                // Passes the negative of the player's whole current gold balance to ChangeGold.
                PlayerManager.instance.ChangeGold(-1 * playerData.instance.PlayerGold);
                AccTM.LevelMilestoneListChanger();
                UIManager.instance.CheckForShopAndCashShopAvailability();
            }
            else if (MyPoint.functionName == "Damage1")
            {
                playerData.instance.Tree_PotionsChanceToDropHigherLevel = 0;
            }
            else if (MyPoint.functionName == "Damage2")
            {
                playerData.instance.Tree_ChanceToHitTwice = 0;
            }
            else if (MyPoint.functionName == "Damage3")
            {
                playerData.instance.Tree_ChanceToInstantlyKillNormalMonster = 0;
            }
            else if (MyPoint.functionName == "Damage4")
            {
                playerData.instance.Tree_BosessDropAdditionalPotions = 0;
            }
            else if (MyPoint.functionName == "Damage5")
            {
                playerData.instance.Tree_BossTimeIncreaser = 0;
            }
            else if (MyPoint.functionName == "Damage6")
            {
                playerData.instance.Tree_BossesDamageTakeIncreases = 0;
            }
            else if (MyPoint.functionName == "Damage7")
            {
                playerData.instance.Tree_IsDropAnotherPotionWhenDrops = false;
            }
            // The refund is read after the effect is cleared; the second and third trees follow
            // the same order.
            int V = playerData.instance.FirstTreeProgress[MyPoint.PlaceInTree];

            if (V > 0)
            {
                playerData.instance.FirstTreeProgress[MyPoint.PlaceInTree] = 0;
                playerData.instance.UnspentKnowledgePoint += V;
            }
        }
        else if (MyPoint.WhichTree == 1)
        {
            if (MyPoint.functionName == "Items0")
            {
                playerData.instance.DungeonUnlockLevel = DatabaseManager.WorldsUnlockLevel;
                AccTM.LevelMilestoneListChanger();
            }
            else if (MyPoint.functionName == "Items1")
            {
                playerData.instance.Tree_IdleBookAdditionalTimes = 0;
            }
            else if (MyPoint.functionName == "Items2")
            {
                playerData.instance.Tree_RefreshShopCostReduction = 0;
                UIManager.instance.ChangeRefreshShopPrice();
            }
            else if (MyPoint.functionName == "Items3")
            {
                playerData.instance.Tree_AdditionalDungeonDropChance = 0;
            }
            else if (MyPoint.functionName == "Items4")
            {
                playerData.instance.Tree_AdditionalBookShopChance = 0;
            }
            else if (MyPoint.functionName == "Items5")
            {
                playerData.instance.Tree_ShopItemsCostReduction = 0;
                AccSM.ChangePriceOfAllItemsBecauseOfReduction();
            }
            else if (MyPoint.functionName == "Items6")
            {
                playerData.instance.Tree_AdditionalMonstersInDungeon = 0;
            }
            else if (MyPoint.functionName == "Items7")
            {
                playerData.instance.Tree_IsEquipmentNoLongerDropNormalRarity = false;
            }

            int V = playerData.instance.SecondTreeProgress[MyPoint.PlaceInTree];

            if (V > 0)
            {
                playerData.instance.SecondTreeProgress[MyPoint.PlaceInTree] = 0;
                playerData.instance.UnspentKnowledgePoint += V;
            }
        }
        else if (MyPoint.WhichTree == 2)
        {
            if (MyPoint.functionName == "Misc0")
            {
                playerData.instance.RareUnlockLevel = DatabaseManager.RareUnlockLevel;
                playerData.instance.EpicUnlockLevel = DatabaseManager.EpicUnlockLevel;
                playerData.instance.LegendaryUnlockLevel = DatabaseManager.LegendaryUnlockLevel;
                // Of the three unlock branches, only this one calls CheckLocks before refreshing
                // the milestone list.
                AccTM.CheckLocks();
                AccTM.LevelMilestoneListChanger();
            }
            else if (MyPoint.functionName == "Misc1")
            {
                playerData.instance.Tree_StartingPotions = 0;
            }
            else if (MyPoint.functionName == "Misc2")
            {
                playerData.instance.Tree_KnowledgeExpIncreases = 0;
            }
            else if (MyPoint.functionName == "Misc3")
            {
                playerData.instance.Tree_MonstersHealthReduction = 0;
            }
            else if (MyPoint.functionName == "Misc4")
            {
                playerData.instance.Tree_StartingLevel = 0;
            }
            else if (MyPoint.functionName == "Misc5")
            {
                // Reset to 1 rather than 0, unlike the other numeric fields in this method.
                playerData.instance.Tree_BossesExpMultiplier = 1;
            }
            else if (MyPoint.functionName == "Misc6")
            {
                playerData.instance.Tree_MonstersRequiredToLevelUpReduction = 0;
                // With the reduction at 0 this restores the base of ten; unlike ApplyStats, it
                // leaves the kill counter alone and does not call SummonMe.
                playerData.instance.MaxNumberOfEnemiesPerMap = 10 - playerData.instance.Tree_MonstersRequiredToLevelUpReduction;
                UIManager.instance.ChangeEnemyCounterLevelText();
            }
            else if (MyPoint.functionName == "Misc7")
            {
                playerData.instance.Tree_IsReduceCastingCooldown = false;
                AccCM.ChangeCooldownBecauseOfCastSpeed();
            }
            int V = playerData.instance.ThirdTreeProgress[MyPoint.PlaceInTree];

            if (V > 0)
            {
                playerData.instance.ThirdTreeProgress[MyPoint.PlaceInTree] = 0;
                playerData.instance.UnspentKnowledgePoint += V;
            }
        }
        UIManager.instance.KnowledgeManager();
    }

    /// <summary>
    /// Refunds every point by calling RemoveStats on all 24 assets in tree order, then redraws each
    /// node from the now-zeroed progress. Setting DidResetTreeThisReset and disabling the button
    /// permit only one reset while that flag stays true, matching the check in Start.
    /// </summary>
    public void RemoveALLTree()
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                RemoveStats(AllSkills[i][j]);
            }
        }

        // Fills are redrawn only after all progress is cleared, because UpdateProgressImage reads
        // playerData directly.
        for (int i = 0; i < AllTreeSelfers.Count; i++)
        {
            AllTreeSelfers[i].UpdateProgressImage();
        }
        playerData.instance.DidResetTreeThisReset = true;
        TreeResetButton.interactable = false;
    }
}
