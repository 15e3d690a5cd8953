/*
 * Holds a level number paired with a minimum and a maximum float value.
 */
using UnityEngine;

public class CustomIntFloatFloat
{
    public int Level;
    public float Minimum;
    public float Maximum;

    public CustomIntFloatFloat(int lv, float min, float max)
    {
        Level = lv;
        Minimum = min;
        Maximum = max;
    }
}
