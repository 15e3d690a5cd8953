/*
 * Drives one skill-tree node. Each node holds one PointTree asset, shows that point's progress as
 * an image fill, forwards hover events to a shared TreeHoverer tooltip and spends knowledge points
 * on click. LevelingUp checks the point balance, prerequisites and level cap, then raises the
 * progress entry in the playerData array chosen by WhichTree. After that it redraws the fill,
 * takes one point and has TreeManager apply the new level before refreshing the tooltip. MyPoint
 * must be set before Start runs; TreeManager.CreateAllSkillPoints sets it right after
 * instantiating.
 */
using UnityEngine;
using UnityEngine.UI;

public class TreeSelfer : MonoBehaviour
{
    /// <summary>
    /// Static, so all nodes share one lookup of each manager, made by the first node to start.
    /// Unity's == null is also true for destroyed objects, so a reloaded scene triggers a fresh
    /// GameObject.Find.
    /// </summary>
    private static TreeHoverer AccTH;
    private static TreeManager AccTM;
    public PointTree MyPoint;
    /// <summary>
    /// This is the child "Progress" image, not the node's own Image that TreeManager tints.
    /// </summary>
    private Image MyImage;

    private void Start()
    {
        if (AccTH == null)
        {
            AccTH = GameObject.Find("TreeHoverer").GetComponent<TreeHoverer>();
        }
        if (AccTM == null)
        {
            AccTM = GameObject.Find("TreeManager").GetComponent<TreeManager>();
        }

        MyImage = transform.Find("Progress").GetComponent<Image>();

        UpdateProgressImage();
    }

    public void WhenMouseIsOnMe()
    {
        AccTH.CallMessager(transform.position, MyPoint);
    }

    public void WhemMouseLeaves()
    {
        AccTH.HideMessanger();
    }

    /// <summary>
    /// The fill is level divided by cap, cast to float so it is not integer division; for example,
    /// 3 of 5 gives 0.6 and 0 gives an empty fill. A WhichTree outside 0–2 leaves the fill
    /// unchanged.
    /// </summary>
    public void UpdateProgressImage()
    {
        if (MyPoint.WhichTree == 0)
        {
            MyImage.fillAmount = (float)playerData.instance.FirstTreeProgress[MyPoint.PlaceInTree] / MyPoint.MaximumPoint;
        }
        else if (MyPoint.WhichTree == 1)
        {
            MyImage.fillAmount = (float)playerData.instance.SecondTreeProgress[MyPoint.PlaceInTree] / MyPoint.MaximumPoint;
        }
        else if (MyPoint.WhichTree == 2)
        {
            MyImage.fillAmount = (float)playerData.instance.ThirdTreeProgress[MyPoint.PlaceInTree] / MyPoint.MaximumPoint;
        }
    }

    public void LevelingUp()
    {
        // 0. if there is no points return
        if (playerData.instance.UnspentKnowledgePoint <= 0)
        {
            return;
        }

        // return if requirements is not done
        if (!IsRequirementDone(MyPoint))
        {
            return;
        }

        // 1. if my point is maximum return.
        if (MyPoint.WhichTree == 0)
        {
            // The cap is checked before incrementing, so progress stops at MaximumPoint and a
            // maxed node costs nothing.
            if (playerData.instance.FirstTreeProgress[MyPoint.PlaceInTree] >= MyPoint.MaximumPoint)
            {
                return;
            }
            else
            {
                playerData.instance.FirstTreeProgress[MyPoint.PlaceInTree]++;
            }
        }
        else if (MyPoint.WhichTree == 1)
        {
            if (playerData.instance.SecondTreeProgress[MyPoint.PlaceInTree] >= MyPoint.MaximumPoint)
            {
                return;
            }
            else
            {
                playerData.instance.SecondTreeProgress[MyPoint.PlaceInTree]++;
            }
        }
        else if (MyPoint.WhichTree == 2)
        {
            if (playerData.instance.ThirdTreeProgress[MyPoint.PlaceInTree] >= MyPoint.MaximumPoint)
            {
                return;
            }
            else
            {
                playerData.instance.ThirdTreeProgress[MyPoint.PlaceInTree]++;
            }
        }

        UpdateProgressImage();


        // 2. Remove 1 point from my points.
        playerData.instance.UnspentKnowledgePoint--;
        // The point is taken only after a level was added. ApplyStats reads the new level from
        // playerData, so it must stay after the increment.
        UIManager.instance.KnowledgeManager();
        // 3. Apply tree skill.
        AccTM.ApplyStats(MyPoint);

        // Showing the tooltip again after ApplyStats lets it reflect the new level while the
        // cursor stays on the node.
        AccTH.CallMessager(transform.position, MyPoint);
    }

    /// <summary>
    /// The prerequisites are the same in all three trees. Place 0 is always open, and places 1–3
    /// need at least one level in place 0. Places 4, 5 and 6 need at least five levels in places 1,
    /// 2 and 3 respectively. Place 7 needs at least three levels in each of places 4, 5 and 6. Any
    /// other combination returns false.
    /// </summary>
    private bool IsRequirementDone(PointTree ThePoint)
    {
        bool IsOk = false;

        #region TreeZeroRequirements
        // This sets true and no later branch resets it to false, so the first point of every tree
        // needs nothing.
        if (ThePoint.PlaceInTree == 0)
        {
            IsOk = true;
        }
        if (ThePoint.WhichTree == 0)
        {
            if (ThePoint.PlaceInTree == 1 || ThePoint.PlaceInTree == 2 || ThePoint.PlaceInTree == 3)
            {
                if (playerData.instance.FirstTreeProgress[0] > 0)
                {
                    IsOk = true;
                }
            }
            else if (ThePoint.PlaceInTree == 4)
            {
                if (playerData.instance.FirstTreeProgress[1] > 4)
                {
                    IsOk = true;
                }
            }
            else if (ThePoint.PlaceInTree == 5)
            {
                if (playerData.instance.FirstTreeProgress[2] > 4)
                {
                    IsOk = true;
                }
            }
            else if (ThePoint.PlaceInTree == 6)
            {
                if (playerData.instance.FirstTreeProgress[3] > 4)
                {
                    IsOk = true;
                }
            }
            else if (ThePoint.PlaceInTree == 7)
            {
                if (playerData.instance.FirstTreeProgress[4] > 2 && playerData.instance.FirstTreeProgress[5] > 2 && playerData.instance.FirstTreeProgress[6] > 2)
                {
                    IsOk = true;
                }
            }
        }
        #endregion

        #region TreeOneRequirements
        else if (ThePoint.WhichTree == 1)
        {
            if (ThePoint.PlaceInTree == 1 || ThePoint.PlaceInTree == 2 || ThePoint.PlaceInTree == 3)
            {
                if (playerData.instance.SecondTreeProgress[0] > 0)
                {
                    IsOk = true;
                }
            }
            else if (ThePoint.PlaceInTree == 4)
            {
                if (playerData.instance.SecondTreeProgress[1] > 4)
                {
                    IsOk = true;
                }
            }
            else if (ThePoint.PlaceInTree == 5)
            {
                if (playerData.instance.SecondTreeProgress[2] > 4)
                {
                    IsOk = true;
                }
            }
            else if (ThePoint.PlaceInTree == 6)
            {
                if (playerData.instance.SecondTreeProgress[3] > 4)
                {
                    IsOk = true;
                }
            }
            else if (ThePoint.PlaceInTree == 7)
            {
                if (playerData.instance.SecondTreeProgress[4] > 2 && playerData.instance.SecondTreeProgress[5] > 2 && playerData.instance.SecondTreeProgress[6] > 2)
                {
                    IsOk = true;
                }
            }
        }
        #endregion

        #region TreeTwoRequirements
        else if (ThePoint.WhichTree == 2)
        {
            if (ThePoint.PlaceInTree == 1 || ThePoint.PlaceInTree == 2 || ThePoint.PlaceInTree == 3)
            {
                if (playerData.instance.ThirdTreeProgress[0] > 0)
                {
                    IsOk = true;
                }
            }
            else if (ThePoint.PlaceInTree == 4)
            {
                if (playerData.instance.ThirdTreeProgress[1] > 4)
                {
                    IsOk = true;
                }
            }
            else if (ThePoint.PlaceInTree == 5)
            {
                if (playerData.instance.ThirdTreeProgress[2] > 4)
                {
                    IsOk = true;
                }
            }
            else if (ThePoint.PlaceInTree == 6)
            {
                if (playerData.instance.ThirdTreeProgress[3] > 4)
                {
                    IsOk = true;
                }
            }
            else if (ThePoint.PlaceInTree == 7)
            {
                if (playerData.instance.ThirdTreeProgress[4] > 2 && playerData.instance.ThirdTreeProgress[5] > 2 && playerData.instance.ThirdTreeProgress[6] > 2)
                {
                    IsOk = true;
                }
            }
        }
        #endregion

        return IsOk;
    }
}
