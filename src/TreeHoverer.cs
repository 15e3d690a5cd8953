/*
 * Shows a tooltip for a skill-tree point. It builds rich text from the point's PointTree data and
 * the player's progress in one of three trees, sizes the background to the wrapped line count, and
 * positions it beside the hovered point. CallMessager fills the text first and only then reads the
 * new background height for placement. Unlock requirements appear only for unbought points whose
 * prerequisites are not met, and HideMessanger moves the tooltip to a far position instead of
 * disabling it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class TreeHoverer : MonoBehaviour
{

    public Transform HovererFather;
    public RectTransform BackgroundRect;
    public RectTransform DescTextRect;
    public TextMeshProUGUI DescriptionText;
    public TextMeshProUGUI LevelText;

    /// <summary>
    /// Base sizes that the computed text height is added to; TreePointSize offsets the tooltip past
    /// the point.
    /// </summary>
    Vector2 HovererOriginalSize = new Vector2(400,50);
    Vector2 DescOriginalSize = new Vector2(350,30);
    Vector2 TreePointSize = new Vector2(50,50);

    float TextFontSize;
    float TextLineSpacing;
    /// <summary>
    /// Scale applied to the line-spacing term when estimating the text height.
    /// </summary>
    float LineSpacingSizeRatio = 1.2f;
    
    void Start()
    {
        // Line spacing is divided by 100 to use it as a fraction of the font size. Both values are
        // cached once here, so later font changes on the text are not picked up.
        TextLineSpacing = DescriptionText.lineSpacing / 100f;
        TextFontSize = DescriptionText.fontSize;
    }

    /// <summary>
    /// Example: Pos (600, 200) places the tooltip at x = 600 - 200 - 50 = 350 and y = 200. For a
    /// Pos.y of 0 or below, y is raised by the background height.
    /// </summary>
    public void CallMessager(Vector2 Pos,PointTree ThePoint)
    {
        // Must run first: it resizes BackgroundRect, and the sizeDelta read next is the new
        // height.
        InformationOfAPoint(ThePoint);

        Vector2 BGSize = BackgroundRect.sizeDelta;
        
        if(Pos.y > 0)
        {
            HovererFather.transform.position = new Vector2(Pos.x - HovererOriginalSize.x/2 - TreePointSize.x,Pos.y);
        }else{
            HovererFather.transform.position = new Vector2(Pos.x - HovererOriginalSize.x/2 - TreePointSize.x,Pos.y + BGSize.y);
        }

    }

    /// <summary>
    /// Progress arrays hold points bought, where 0 means not unlocked, and the index is that count
    /// minus one. Progress 0 shows Values[0] as the unlock value with 0 / Max. Progress 2 with Max
    /// 5 shows Values[1] as current, Values[2] as next, and 2 / 5.
    /// </summary>
    void InformationOfAPoint(PointTree MyPoint)
    {
        float ValueCurrent = 0;
        float ValueNext = 0;
        int PointBought = 0;

        bool IsMaxed = false;
        bool HasBoughtBefore = true;

        string Desctext = string.Empty;

        // A WhichTree outside 0..2 leaves PointBought at 0, so the point is shown as one point
        // bought.
        if(MyPoint.WhichTree == 0)
        {
            PointBought = playerData.instance.FirstTreeProgress[MyPoint.PlaceInTree] - 1;
        }
        else if(MyPoint.WhichTree == 1)
        {
            PointBought = playerData.instance.SecondTreeProgress[MyPoint.PlaceInTree] - 1;
        }
        else if(MyPoint.WhichTree == 2)
        {
            PointBought = playerData.instance.ThirdTreeProgress[MyPoint.PlaceInTree] - 1;
        }

        // Progress at or above MaximumPoint is clamped: Max 5 with progress 7 gives index 4, shown
        // as 5 / 5 with no Next line.
        if(PointBought < 0)
        {
            PointBought = 0;
            HasBoughtBefore = false;
        }
        else if(PointBought >= MyPoint.MaximumPoint - 1)   //Max Level >> AND HE HAS BOUGHT ALREADY 
        {
            PointBought = MyPoint.MaximumPoint - 1;
            IsMaxed = true;
        }

        ValueCurrent = MyPoint.Values[PointBought];

        // Scales the value and rounds it to RoundToNearest decimal places: 10 divided by 100 with
        // 1 digit shows 0.1.
        string CurrentAmount = Math.Round(ValueCurrent/MyPoint.DivideValueBy,MyPoint.RoundToNearest).ToString();

        if(HasBoughtBefore && !IsMaxed)
        {
            //Value Next
            ValueNext = MyPoint.Values[PointBought+1];
            string TheNextAmount = Math.Round(ValueNext/MyPoint.DivideValueBy,MyPoint.RoundToNearest).ToString();
            
            Desctext = "<size=22>Current</size>:\n" + MyPoint.DisplayName.Replace("#VALUE#",CurrentAmount);
            Desctext += "\n\n<size=22>Next</size>:\n" + MyPoint.DisplayName.Replace("#VALUE#", TheNextAmount);
            LevelText.text = (PointBought+1) + " / " + MyPoint.MaximumPoint;

        }else if(HasBoughtBefore && IsMaxed){

            Desctext = "<size=22>Current</size>:\n" + MyPoint.DisplayName.Replace("#VALUE#", CurrentAmount);
            LevelText.text = (PointBought+1) + " / " + MyPoint.MaximumPoint;

        }else if(!HasBoughtBefore){
    
            //JUST AN UNLOCK
            Desctext = "<size=22>Unlock</size>:\n" + MyPoint.DisplayName.Replace("#VALUE#", CurrentAmount);
            // Requirements are listed only for non-root points whose prerequisites are unmet.
            if(MyPoint.PlaceInTree != 0){
                if(!IsRequirementDone(MyPoint))
                {   
                    Desctext += "\n\n" + Requirement(MyPoint);
                }
            }
            LevelText.text = "0 / " + MyPoint.MaximumPoint;
            
        }
            
        DescriptionText.text = Desctext;

        // Forces a layout pass so that textInfo.lineCount reflects the text just assigned before
        // the height is computed.
        Canvas.ForceUpdateCanvases();
        // Height is the line count times the font size, plus the gaps between lines. Example: 4
        // lines, font 20 and line spacing 10 (0.1 after Start) give 80 + 3 * 0.1 * 20 * 1.2 =
        // 87.2.
        float HeightResult = DescriptionText.textInfo.lineCount * TextFontSize 
        + (DescriptionText.textInfo.lineCount - 1) * TextLineSpacing * TextFontSize * LineSpacingSizeRatio;

        // Both rects keep their widths and grow by the same height, so the text area stays 20
        // shorter than the background.
        BackgroundRect.sizeDelta = new Vector2(HovererOriginalSize.x, HovererOriginalSize.y + HeightResult);
        DescTextRect.sizeDelta = new Vector2(DescOriginalSize.x, DescOriginalSize.y + HeightResult);
    }

    string Requirement(PointTree ThePoint)
    {
        string Requirement = "<color=#8B3434FF>"; 
        if(ThePoint.PlaceInTree != 0)
        {
            Requirement +=  "<size=22>Requires:</size>";
        }

        if(ThePoint.PlaceInTree == 1 || ThePoint.PlaceInTree == 2 || ThePoint.PlaceInTree == 3)
        {
            Requirement += "\nI Level 1";
        }else if(ThePoint.PlaceInTree == 4){
            Requirement += "\nII Level 5";
        }else if(ThePoint.PlaceInTree == 5){
            Requirement += "\nIII Level 5";
        }else if(ThePoint.PlaceInTree == 6){
            Requirement += "\nIV Level 5";
        }else if(ThePoint.PlaceInTree == 7){
            Requirement += "\nV Level 3\nVI Level 3\nVII Level 3";
        }

        Requirement += "</color>";
        return Requirement;
    }

    /// <summary>
    /// Slots 1 to 3 need slot 0 bought, and slots 4, 5 and 6 need slots 1, 2 and 3 above 4 points.
    /// Slot 7 needs slots 4, 5 and 6 all above 2. The same rules repeat for each tree's progress
    /// array; slot 0 always passes, and any other slot or tree returns false.
    /// </summary>
    bool IsRequirementDone(PointTree ThePoint)
    {

        bool IsTrue = false;

        if(ThePoint.PlaceInTree == 0)
        {
            IsTrue = true;
        }

        if(ThePoint.WhichTree == 0)
        {
            if(ThePoint.PlaceInTree == 1 || ThePoint.PlaceInTree == 2 || ThePoint.PlaceInTree == 3)
            {
                if(playerData.instance.FirstTreeProgress[0] > 0)
                {
                    IsTrue = true;
                }
            }else if(ThePoint.PlaceInTree == 4){
                if(playerData.instance.FirstTreeProgress[1] > 4){
                    IsTrue = true;
                }
            }else if(ThePoint.PlaceInTree == 5){
                if(playerData.instance.FirstTreeProgress[2] > 4){
                    IsTrue = true;
                }
            }else if(ThePoint.PlaceInTree == 6){
                if(playerData.instance.FirstTreeProgress[3] > 4){
                    IsTrue = true;
                }
            }else if(ThePoint.PlaceInTree == 7){
                if(playerData.instance.FirstTreeProgress[4] > 2 && playerData.instance.FirstTreeProgress[5] > 2 && playerData.instance.FirstTreeProgress[6] > 2){
                    IsTrue = true;
                }
            }
        }
        else if (ThePoint.WhichTree == 1)
        {
            if (ThePoint.PlaceInTree == 1 || ThePoint.PlaceInTree == 2 || ThePoint.PlaceInTree == 3)
            {
                if (playerData.instance.SecondTreeProgress[0] > 0)
                {
                    IsTrue = true;
                }
            }
            else if (ThePoint.PlaceInTree == 4)
            {
                if (playerData.instance.SecondTreeProgress[1] > 4)
                {
                    IsTrue = true;
                }
            }
            else if (ThePoint.PlaceInTree == 5)
            {
                if (playerData.instance.SecondTreeProgress[2] > 4)
                {
                    IsTrue = true;
                }
            }
            else if (ThePoint.PlaceInTree == 6)
            {
                if (playerData.instance.SecondTreeProgress[3] > 4)
                {
                    IsTrue = true;
                }
            }
            else if (ThePoint.PlaceInTree == 7)
            {
                if(playerData.instance.SecondTreeProgress[4] > 2 && playerData.instance.SecondTreeProgress[5] > 2 && playerData.instance.SecondTreeProgress[6] > 2)
                {
                    IsTrue = true;
                }
            }
        }
        else if (ThePoint.WhichTree == 2)
        {
            if (ThePoint.PlaceInTree == 1 || ThePoint.PlaceInTree == 2 || ThePoint.PlaceInTree == 3)
            {
                if (playerData.instance.ThirdTreeProgress[0] > 0)
                {
                    IsTrue = true;
                }
            }
            else if (ThePoint.PlaceInTree == 4)
            {
                if (playerData.instance.ThirdTreeProgress[1] > 4)
                {
                    IsTrue = true;
                }
            }
            else if (ThePoint.PlaceInTree == 5)
            {
                if (playerData.instance.ThirdTreeProgress[2] > 4)
                {
                    IsTrue = true;
                }
            }
            else if (ThePoint.PlaceInTree == 6)
            {
                if (playerData.instance.ThirdTreeProgress[3] > 4)
                {
                    IsTrue = true;
                }
            }
            else if (ThePoint.PlaceInTree == 7)
            {
                if (playerData.instance.ThirdTreeProgress[4] > 2 && playerData.instance.ThirdTreeProgress[5] > 2 && playerData.instance.ThirdTreeProgress[6] > 2)
                {
                    IsTrue = true;
                }
            }
        }
        return IsTrue;
    }
    
    public void HideMessanger()
    {
        // Moved far away rather than deactivated, so the next CallMessager only has to reposition
        // it.
        HovererFather.transform.position = new Vector2(5000,5000);
    }

}
