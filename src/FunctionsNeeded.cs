using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Small helpers shared by many scripts; like NoSaveData it is a plain class reached through
/// instance.
/// </summary>
public class FunctionsNeeded
{
    public static FunctionsNeeded instance = new FunctionsNeeded();

    /// <summary>
    /// Short suffixes for each power of a thousand, e.g. 1500 is "1.5K" and 2,340,000 is "2.34M".
    /// </summary>
    private static readonly string[] NumberSuffixes = { "", "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No", "Dc" };

    /// <summary>
    /// Any of the EquipmentType values, each as likely.
    /// </summary>
    public EquipmentType RandomEQ()
    {
        int NumberOfTypes = Enum.GetValues(typeof(EquipmentType)).Length;
        return (EquipmentType)UnityEngine.Random.Range(0, NumberOfTypes);
    }

    /// <summary>
    /// The RRGGBB hex of a colour, the part that follows "&lt;color=#" in rich text.
    /// </summary>
    public string ColorToHex(Color TheColor)
    {
        int R = Mathf.RoundToInt(Mathf.Clamp01(TheColor.r) * 255f);
        int G = Mathf.RoundToInt(Mathf.Clamp01(TheColor.g) * 255f);
        int B = Mathf.RoundToInt(Mathf.Clamp01(TheColor.b) * 255f);
        return R.ToString("X2") + G.ToString("X2") + B.ToString("X2");
    }

    /// <summary>
    /// A number for texts: below 1000 it keeps one decimal at most, above it is divided by the
    /// largest power of a thousand and gets that suffix; past the last suffix it is written as
    /// 1.23e45.
    /// </summary>
    public string DisplayNumberAsNumberSuffix(double TheNumber)
    {
        double Absolute = Math.Abs(TheNumber);
        if (Math.Round(Absolute, 1) < 1000)
        {
            return Math.Round(TheNumber, 1).ToString("0.#", CultureInfo.InvariantCulture);
        }

        int SuffixIndex = Math.Max(1, (int)Math.Floor(Math.Log10(Absolute) / 3));
        if (SuffixIndex >= NumberSuffixes.Length)
        {
            return TheNumber.ToString("0.##e0", CultureInfo.InvariantCulture);
        }

        double Shortened = TheNumber / Math.Pow(1000, SuffixIndex);
        // Rounding can reach the next thousand, e.g. 999,999 would show "1000K" instead of "1M".
        if (Math.Abs(Math.Round(Shortened, 2)) >= 1000 && SuffixIndex + 1 < NumberSuffixes.Length)
        {
            SuffixIndex++;
            Shortened = TheNumber / Math.Pow(1000, SuffixIndex);
        }
        return Shortened.ToString("0.##", CultureInfo.InvariantCulture) + NumberSuffixes[SuffixIndex];
    }

    /// <summary>
    /// The pointer in world space, on the z = 0 plane.
    /// </summary>
    public Vector2 MouseWorldPosition()
    {
        Vector3 WorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return new Vector2(WorldPos.x, WorldPos.y);
    }
}
