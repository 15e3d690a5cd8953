/*
 * Editor-creatable asset of an ID and monster count, plus a serializable copy.
 */
using UnityEngine;

[CreateAssetMenu]
public class WorldProps : ScriptableObject {

    public int WorldPropsID;

    public int HowManyMonsters;
}

[System.Serializable]
public class SerWorldProps {
    public int WorldPropsID;

    public int HowManyMonsters;

    /// <summary>
    /// Copies both values once; later asset edits won't reach it.
    /// </summary>
    public SerWorldProps(WorldProps myprops) {
        WorldPropsID = myprops.WorldPropsID;
        HowManyMonsters = myprops.HowManyMonsters;
    }
}
