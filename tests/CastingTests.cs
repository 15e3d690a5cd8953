/*
 * Walks the resources generator through every CastingFunctions value: each pass sets
 * PD.CurrentCastingFunction, restarts the bar with CastingManager.StartCasting and checks the
 * label against Shown. Fifteen seconds leave the bar near half and the Cast button refused, and
 * 15.1 more seconds fill it. Counters are snapshotted before Cast, and only the chosen reward's
 * counter may move, by the amount its label names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Xunit;

/// <summary>The resources generator's bar, its button and each reward it shows.</summary>
public class CastingTests : GameTest
{
    /// <summary>
    /// Indexed for every enum value, so a reward without an entry throws KeyNotFoundException; the
    /// numbers in the labels are the deltas the loop asserts.
    /// </summary>
    static readonly Dictionary<CastingFunctions, string> Shown = new Dictionary<CastingFunctions, string>
    {
        { CastingFunctions.Damage, "10x Damage" }, { CastingFunctions.Potion, "+2 Potions" }, { CastingFunctions.Equipment, "+1 Equipment" },
        { CastingFunctions.Book, "+1 Book" }, { CastingFunctions.World, "+1 Dungeon" }, { CastingFunctions.Gold, "+5 Gold" },
    };

    float Fill(string Bar) => Find(Bar).GetComponent<Image>().fillAmount;

    bool CastReady => Find("Cast").GetComponent<Button>().interactable;

    static int Count(Func<ALLItemTypes, bool> Which) => PD.SavedMainInventory.Values.Where(s => Which(s.TheItem)).Sum(s => s.StackSize);

    [Fact]
    public void TheGeneratorFillsOverItsCooldownAndItsButtonGivesTheShownReward()
    {
        Assert.False(Find("Canvas/Casting").activeSelf);
        ReachLevel(PD.CastingUnlockLevel);
        Assert.True(Find("Canvas/Casting").activeSelf);
        // Past the level's boss, so nothing on screen dies during the waits.
        Do("click InstaKill");
        Do("wait 0.5");
        Assert.Equal(PD.CastingUnlockLevel + 1, PD.EnemiesCurrentLevel);

        CastingManager CM = Find("CastingManager").GetComponent<CastingManager>();
        foreach (CastingFunctions Reward in Enum.GetValues(typeof(CastingFunctions)))
        {
            PD.CurrentCastingFunction = Reward;
            CM.StartCasting();
            Assert.Equal(Shown[Reward], Text("CastingText"));
            Do("wait 15");
            Assert.InRange(Fill("CastingBar"), 0.45f, 0.55f);
            Assert.False(CastReady);
            Assert.Contains("not interactable", Do("click Cast"));
            Do("wait 15.1");
            Assert.True(CastReady);
            Assert.Equal(1, Fill("CastingBar"));

            float Health = Fill("EnemyHealthBar");
            int Gold = PD.PlayerGold, Potions = PD.PotionsStackSize.Values.Sum();
            int Relics = Count(i => i.TheRelic != null), Books = Count(i => i.TheCurrency != null), Worlds = Count(i => i.TheWorld != null);
            Do("click Cast");
            // Damage only: the bar's drop times NoSaveData.instance.EnemyHealth (for example 0.3
            // of 100, giving 30) must exceed five times PlayerTotalHeroDamage, and every other
            // reward passes through the ||.
            Assert.True(Reward != CastingFunctions.Damage || (Health - Fill("EnemyHealthBar")) * NoSaveData.instance.EnemyHealth > 5 * PD.PlayerTotalHeroDamage);
            Assert.Equal(Gold + (Reward == CastingFunctions.Gold ? 5 : 0), PD.PlayerGold);
            Assert.Equal(Potions + (Reward == CastingFunctions.Potion ? 2 : 0), PD.PotionsStackSize.Values.Sum());
            Assert.Equal(Relics + (Reward == CastingFunctions.Equipment ? 1 : 0), Count(i => i.TheRelic != null));
            Assert.Equal(Books + (Reward == CastingFunctions.Book ? 1 : 0), Count(i => i.TheCurrency != null));
            Assert.Equal(Worlds + (Reward == CastingFunctions.World ? 1 : 0), Count(i => i.TheWorld != null));

            // The next reward is drawn and the bar starts again.
            Assert.False(CastReady);
            Assert.True(Fill("CastingBar") < 0.01f);
            // Looks up the label of whichever reward is now current, so the check holds for any
            // reward that was drawn.
            Assert.Equal(Shown[PD.CurrentCastingFunction], Text("CastingText"));
        }
    }
}
