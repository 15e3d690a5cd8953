/*
 * Spawns a floating text popup for a hit. The hit type picks a prefab index in FloatingNormal and
 * the text, which is the suffixed number except for the Idle, Dead and Dodge labels. Critical hits
 * also shake the "AllBG" object's camera shaker when the player setting allows.
 */
using System.Collections.Generic;
using UnityEngine;


public class FloatingNumbersManager : MonoBehaviour
{
    CameraShaker AccCS;
    public List<GameObject> FloatingNormal = new List<GameObject>();
    private void Start()
    {
        AccCS = GameObject.Find("AllBG").GetComponent<CameraShaker>();
    }

    public double getNumberRandomNear10(double Num)
    {
        // Integer Range excludes 10, so the factor runs from 0.90 to 1.09; for example 200 with ch
        // of -5 gives Round(190).
        int ch = UnityEngine.Random.Range(-10,10);

        return System.Math.Round(Num * ((100 + ch) / 100f));
    }

    public void GenerateFloatingNumber(double NumberToShow, TypeOfHits ToH, UnityEngine.Vector2 Pos)
    {
        // A hit type not matched below keeps index 0 and the number text.
        int Type = 0;
        string TextP = FunctionsNeeded.instance.DisplayNumberAsNumberSuffix(NumberToShow);
        if (ToH == TypeOfHits.Idle)
        {
            Type = 0;
            TextP = "Idle";
        }
        else if (ToH == TypeOfHits.Dead)
        {
            Type = 0;
            TextP = "Dead";
        }
        else if (ToH == TypeOfHits.Critial)
        {
            Type = 1;
            if (playerData.instance.IsShakeScreenOnCrit == true)
                AccCS.ShakeCamera(0.4f, 6);
        }
        else if (ToH == TypeOfHits.Normal)
        {
            Type = 2;
        }
        else if (ToH == TypeOfHits.Dodge)
        {
            Type = 3;
            TextP = "Dodged";
        }
        GameObject LntG = Instantiate(FloatingNormal[Type], transform);
        LntG.transform.position = Pos;
        LntG.GetComponent<TextSelfFloating>().TakeInfo(TextP);

    }
}
