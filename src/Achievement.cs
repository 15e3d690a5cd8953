/*
 * Editor-creatable asset holding one achievement's text, sort order, reward, type and a
 * string-typed value.
 */
using UnityEngine;

[CreateAssetMenu]
public class Achievement : ScriptableObject {

    public string AchName;
    public string AchFunctionName;
    public string AchDescription;
    public int AchOrder;
    public int AchReward;
    public AchievementType AchType;

    public string AchValue;
}
