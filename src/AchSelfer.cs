/*
 * Drives one achievement entry in the UI. TakeInfo stores the achievement, parses its target,
 * fills the name and description children, caches the progress text and shows the first progress.
 * ChangeCurrentProgress needs those cached fields, so TakeInfo must run before it. DestroyDarker
 * removes the child named "Darker".
 */
using TMPro;
using UnityEngine;

public class AchSelfer : MonoBehaviour
{
    Achievement MyAch;
    TextMeshProUGUI MyProgressText;
    int Amount;
    public void TakeInfo(Achievement TheAch)
    {
        MyAch = TheAch;
        // Throws if AchValue is not a whole-number string; the parsed value is the threshold
        // compared in ChangeCurrentProgress.
        Amount = int.Parse(MyAch.AchValue);
        transform.Find("AchName").GetComponent<TextMeshProUGUI>().text = TheAch.AchName;
        transform.Find("AchDesc").GetComponent<TextMeshProUGUI>().text = TheAch.AchDescription;
        MyProgressText = transform.Find("RewardFrame").Find("AchReward").GetComponent<TextMeshProUGUI>();
        ChangeCurrentProgress();
    }
    public void ChangeCurrentProgress()
    {
        // A type not listed below leaves P at 0, so the entry reads "Progress:" with 0 unless
        // Amount is 0 or less.
        int P = 0;
        if (MyAch.AchType == AchievementType.Book)
        {
            P = playerData.instance.HowManyBookUsed;
        }
        else if (MyAch.AchType == AchievementType.Card)
        {
            P = playerData.instance.HowManyPotionUsed;
        }
        else if (MyAch.AchType == AchievementType.Kills)
        {
            P = playerData.instance.HowManyMonstersKilled;
        }
        else if (MyAch.AchType == AchievementType.Legendary)
        {
            P = playerData.instance.HowManyLegendaryGained;
        }
        else if (MyAch.AchType == AchievementType.Level)
        {
            P = playerData.instance.EnemiesMaxReachedLevel;
        }
        else if (MyAch.AchType == AchievementType.Relic)
        {
            P = playerData.instance.HowManyEquipmentGained;
        }
        else if (MyAch.AchType == AchievementType.World)
        {
            P = playerData.instance.HowManyDungeonEntered;
        }
        else if (MyAch.AchType == AchievementType.Resets)
        {
            P = playerData.instance.HowManyResetDone;
        }
        else if (MyAch.AchType == AchievementType.KnowledgeLV)
        {
            P = playerData.instance.KnowledgeLevel;
        }

        // Decided from the live counter alone, not from any unlocked flag: with Amount 100, a
        // counter of 40 shows the count, and 100 or more shows "Completed".
        if (P < Amount)
            MyProgressText.text = "Progress:\n" + P;
        else
            MyProgressText.text = "Completed";
    }
    public void DestroyDarker()
    {
        Destroy(transform.Find("Darker").gameObject);
    }
}
