using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Splits the achievement table into one dictionary per type, builds one UI entry per achievement
/// and unlocks each one when the player's matching counter reaches its requirement.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public static AchievementManager instance;
    private playerData PDInstance;
    public GameObject AchPrefab;
    public Transform AchParent;
    Dictionary<string, AchSelfer> AchGoDict = new Dictionary<string, AchSelfer>();

    Dictionary<string, Achievement> LevelAchDict = new Dictionary<string, Achievement>(),
        CardAchDict = new Dictionary<string, Achievement>(),
        RelicAchDict = new Dictionary<string, Achievement>(),
        BookAchDict = new Dictionary<string, Achievement>(),
        WorldAchDict = new Dictionary<string, Achievement>(),
        KillAchDict = new Dictionary<string, Achievement>(),
        LegendaryAchDict = new Dictionary<string, Achievement>(),
        ResetsAchDict = new Dictionary<string, Achievement>(),
        KnowledgeLVAchDict = new Dictionary<string, Achievement>()
        ;
    /// <summary>
    /// Only the call that first sets the static instance does the setup, so a later call, even on
    /// this same object, returns early and cannot add duplicates. DatabaseManager.AchievementsDict
    /// and playerData.instance must already be filled.
    /// </summary>
    public void AwakeMe()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            return;
        }
        // Dictionary.Add throws if two achievements of one type share an AchFunctionName.
        foreach (var A in DatabaseManager.AchievementsDict.Values)//divide by criteria
        {
            if (A.AchType == AchievementType.Level)
            {
                LevelAchDict.Add(A.AchFunctionName, A);
            }
            else if (A.AchType == AchievementType.Card)
            {
                CardAchDict.Add(A.AchFunctionName, A);
            }
            else if (A.AchType == AchievementType.Relic)
            {
                RelicAchDict.Add(A.AchFunctionName, A);
            }
            else if (A.AchType == AchievementType.Book)
            {
                BookAchDict.Add(A.AchFunctionName, A);
            }
            else if (A.AchType == AchievementType.World)
            {
                WorldAchDict.Add(A.AchFunctionName, A);
            }
            else if (A.AchType == AchievementType.Kills)
            {
                KillAchDict.Add(A.AchFunctionName, A);
            }
            else if (A.AchType == AchievementType.Legendary)
            {
                LegendaryAchDict.Add(A.AchFunctionName, A);
            }
            else if (A.AchType == AchievementType.Resets)
            {
                ResetsAchDict.Add(A.AchFunctionName, A);
            }
            else if (A.AchType == AchievementType.KnowledgeLV)
            {
                KnowledgeLVAchDict.Add(A.AchFunctionName, A);
            }

        }
        // Cached once here. ForceAssigningPlayerData re-reads it if playerData.instance is
        // replaced later.
        PDInstance = playerData.instance;

        CreateAllAchievementsGameObjects();
    }
    public void ForceAssigningPlayerData()
    {
        PDInstance = playerData.instance;
    }
    /// <summary>
    /// Covers every achievement, so AchGoDict has an entry for any name UnlockAchievement receives.
    /// </summary>
    public void CreateAllAchievementsGameObjects()
    {
        foreach (var A in DatabaseManager.AchievementsDict.Values)
        {
            GameObject AchGO = Instantiate(AchPrefab, AchParent);
            AchSelfer ASelf = AchGO.GetComponent<AchSelfer>();
            ASelf.TakeInfo(A);
            AchGoDict.Add(A.AchFunctionName, ASelf);
            // Uses playerData.instance directly, not the cached PDInstance. Entries already earned
            // lose their overlay here, and UnlockAchievement skips them because their flag is
            // already true.
            if (playerData.instance.IsGotAchievement[A.AchFunctionName])//if player got the achievement then destroy darker
            {
                ASelf.DestroyDarker();
            }

        }

    }
    /// <summary>
    /// Unlocks are checked before the texts are refreshed, so an entry unlocked in this pass
    /// already shows its new state.
    /// </summary>
    public void CheckForAchievements()
    {
        LevelAchievements();
        CardsAchievements();
        RelicsAchievements();
        BooksAchievements();
        WorldsAchievements();
        KillsAchievements();
        LegendariesAchievements();
        ResetsAchievements();
        KnowledgesAchievements();
        //update the texts at the end
        foreach(var item in AchGoDict.Keys)
        {
            AchGoDict[item].ChangeCurrentProgress();
        }
    }

    /// <summary>
    /// The early break depends on each type's dictionary enumerating in ascending requirement
    /// order. With requirements 10, 50 and 100 and a level of 60, the loop unlocks 10 and 50 and
    /// stops at 100. A smaller requirement listed after a larger one would never be reached.
    /// </summary>
    private void LevelAchievements()
    {
        foreach (var item in LevelAchDict.Values)//key=<"NameOfFunction",AchievementObject>
        {
            // int.Parse throws FormatException if AchValue is not a plain integer.
            int Req = int.Parse(item.AchValue);
            string functionName = item.AchFunctionName;
            // An entry already unlocked with its requirement met matches neither branch and is
            // skipped, so the loop goes on to the higher requirements.
            if (PDInstance.EnemiesMaxReachedLevel >= Req && PDInstance.IsGotAchievement[functionName] == false)//is reached and its not unlocked
            {
                //unlock
                UnlockAchievement(item);
            }else if(PDInstance.EnemiesMaxReachedLevel < Req)//we didnt reach so we didnt reach the rest so we can break the for loop
            {
                break;
            }
        }
    }

    /// <summary>
    /// Same ascending-order rule as LevelAchievements, using HowManyPotionUsed.
    /// </summary>
    private void CardsAchievements()
    {
        foreach (var item in CardAchDict.Values)
        {
            int Req = int.Parse(item.AchValue);
            string functionName = item.AchFunctionName;

            if (PDInstance.HowManyPotionUsed >= Req && PDInstance.IsGotAchievement[functionName] == false)//is reached and its not unlocked
            {
                //unlock
                UnlockAchievement(item);
            }
            else if (PDInstance.HowManyPotionUsed < Req)//we didnt reach so we didnt reach the rest so we can break the for loop
            {
                break;
            }
        }
    }

    /// <summary>
    /// Same ascending-order rule, using HowManyEquipmentGained.
    /// </summary>
    private void RelicsAchievements()
    {
        foreach (var item in RelicAchDict.Values)
        {
            int Req = int.Parse(item.AchValue);
            string functionName = item.AchFunctionName;

            if (PDInstance.HowManyEquipmentGained >= Req && PDInstance.IsGotAchievement[functionName] == false)//is reached and its not unlocked
            {
                //unlock
                UnlockAchievement(item);
            }
            else if (PDInstance.HowManyEquipmentGained < Req)//we didnt reach so we didnt reach the rest so we can break the for loop
            {
                break;
            }
        }
    }
    /// <summary>
    /// Same ascending-order rule, using HowManyBookUsed.
    /// </summary>
    private void BooksAchievements()
    {
        foreach (var item in BookAchDict.Values)
        {
            int Req = int.Parse(item.AchValue);
            string functionName = item.AchFunctionName;

            if (PDInstance.HowManyBookUsed >= Req && PDInstance.IsGotAchievement[functionName] == false)//is reached and its not unlocked
            {
                //unlock
                UnlockAchievement(item);
            }
            else if (PDInstance.HowManyBookUsed < Req)//we didnt reach so we didnt reach the rest so we can break the for loop
            {
                break;
            }
        }
    }
    /// <summary>
    /// Same ascending-order rule, using HowManyDungeonEntered.
    /// </summary>
    private void WorldsAchievements()
    {
        foreach (var item in WorldAchDict.Values)
        {
            int Req = int.Parse(item.AchValue);
            string functionName = item.AchFunctionName;

            if (PDInstance.HowManyDungeonEntered >= Req && PDInstance.IsGotAchievement[functionName] == false)//is reached and its not unlocked
            {
                //unlock
                UnlockAchievement(item);
            }
            else if(PDInstance.HowManyDungeonEntered < Req)//we didnt reach so we didnt reach the rest so we can break the for loop
            {
                break;
            }
        }
    }
    /// <summary>
    /// Same ascending-order rule, using HowManyMonstersKilled.
    /// </summary>
    private void KillsAchievements()
    {
        foreach (var item in KillAchDict.Values)
        {
            int Req = int.Parse(item.AchValue);
            string functionName = item.AchFunctionName;

            if (PDInstance.HowManyMonstersKilled >= Req && PDInstance.IsGotAchievement[functionName] == false)//is reached and its not unlocked
            {
                //unlock
                UnlockAchievement(item);
            }
            else if (PDInstance.HowManyMonstersKilled < Req)//we didnt reach so we didnt reach the rest so we can break the for loop
            {
                break;
            }
        }
    }
    /// <summary>
    /// Same ascending-order rule, using HowManyLegendaryGained.
    /// </summary>
    private void LegendariesAchievements()
    {
        foreach (var item in LegendaryAchDict.Values)
        {
            int Req = int.Parse(item.AchValue);
            string functionName = item.AchFunctionName;

            if (PDInstance.HowManyLegendaryGained >= Req && PDInstance.IsGotAchievement[functionName] == false)//is reached and its not unlocked
            {
                //unlock
                UnlockAchievement(item);
            }
            else if (PDInstance.HowManyLegendaryGained < Req)//we didnt reach so we didnt reach the rest so we can break the for loop
            {
                break;
            }
        }
    }
    /// <summary>
    /// Same ascending-order rule, using HowManyResetDone.
    /// </summary>
    private void ResetsAchievements()
    {
        foreach (var item in ResetsAchDict.Values)
        {
            int Req = int.Parse(item.AchValue);
            string functionName = item.AchFunctionName;

            if (PDInstance.HowManyResetDone >= Req && PDInstance.IsGotAchievement[functionName] == false)//is reached and its not unlocked
            {
                //unlock
                UnlockAchievement(item);
            }
            else if (PDInstance.HowManyResetDone < Req)//we didnt reach so we didnt reach the rest so we can break the for loop
            {
                break;
            }
        }
    }
    /// <summary>
    /// Same ascending-order rule, using KnowledgeLevel.
    /// </summary>
    private void KnowledgesAchievements()
    {
        foreach (var item in KnowledgeLVAchDict.Values)
        {
            int Req = int.Parse(item.AchValue);
            string functionName = item.AchFunctionName;

            if (PDInstance.KnowledgeLevel >= Req && PDInstance.IsGotAchievement[functionName] == false)//is reached and its not unlocked
            {
                //unlock
                UnlockAchievement(item);
            }
            else if (PDInstance.KnowledgeLevel < Req)//we didnt reach so we didnt reach the rest so we can break the for loop
            {
                break;
            }
        }
    }

    private void UnlockAchievement(Achievement ach)
    {
        string FunctionName = ach.AchFunctionName;
        // The flag is set before the overlay is removed. Because callers only unlock when it is
        // false, DestroyDarker runs at most once per entry.
        PDInstance.IsGotAchievement[FunctionName] = true;
        AchGoDict[FunctionName].DestroyDarker();
        
        //check steam achievement if its real achievement
        ManagerOfSteam.instance.CheckSteamAchs(FunctionName);

    }
}
