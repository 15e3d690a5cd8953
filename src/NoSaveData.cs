/*
 * Holds shared runtime state: current enemy, its health, a currency-click flag.
 */
using UnityEngine;

public class NoSaveData
{
    public static NoSaveData instance = new NoSaveData();

    public double EnemyHealth;

    public EnemySelfer CurrentEnemy;

    public bool IsClickingOnCurrency = false;
}
