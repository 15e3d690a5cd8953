/*
 * Clicks the enemy, uses a dungeon and waits, then checks that particle, sound and floating-number
 * effects start and end on time. Each effect is counted as an active pooled clone under its
 * manager object. The test also checks the background shake, the expander's scale, and the
 * positions of the mist and the meteor against elapsed time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests : GameTest
{
    /// <summary>
    /// Counts only active children named Child plus (Clone), so clones that were disabled after
    /// playing are not counted.
    /// </summary>
    int Active(string Parent, string Child) => Find(Parent).transform.Cast<Transform>().Count(T => T.name == Child + "(Clone)" && T.gameObject.activeSelf);

    [Fact]
    public void ClicksItemsAndDungeonsRunTheirEffectsWhileTheMistAndMeteorMove()
    {
        Assert.Equal(-1000, Find("Meteor").transform.position.x);
        PD.PlayerCriticalChance = 100;

        Do("click Enemy");

        Assert.Equal(1, Active("GFXManager", "ClickParticles"));
        Assert.Equal(1, Active("SoundManager", "SoundClickAttack"));
        Assert.Equal(1, Active("FloatingNumbersManager", "FloatingCritical"));
        Assert.NotEqual(Vector3.zero, Find("AllBG").transform.position);
        Do("wait 1");
        Assert.Equal(0, Active("GFXManager", "ClickParticles"));
        Assert.Equal(0, Active("SoundManager", "SoundClickAttack"));
        Assert.Equal(Vector3.zero, Find("AllBG").transform.position);
        Do("wait 1");
        Assert.Equal(0, Active("FloatingNumbersManager", "FloatingCritical"));
        Do("click Enemy");
        // Exactly one ClickParticles clone exists after the second click, active or not, so the
        // first one was reused rather than a second one made.
        Assert.Single(Find("GFXManager").transform.Cast<Transform>(), T => T.name == "ClickParticles(Clone)");

        Find("Enemy").GetComponent<EnemySelfer>().DropDungeon();
        Do("rclick " + Slot(0));
        Assert.Equal(1, Active("GFXManager", "ItemUseParticles"));
        Do("wait 1");
        Assert.Equal(new Vector3(5, 5, 0), Find("ExpanderManager").transform.localScale);

        // The mist drifts 15 a second from x -700; the meteor waits 20 s at x -1000, then flies right.
        Do("wait 18");
        // Time.time is the total game time elapsed so far, so the expected mist x comes from it,
        // with a margin of 1 either way.
        Assert.InRange(Find("Mist").transform.position.x - (-700 + 15 * Time.time), -1, 1);
        Assert.True(Find("Meteor").transform.position.x > -1000);

        // A crit during a shake, and a click while the last click's sound still plays.
        Do("click Enemy");
        Do("click Enemy");
        Assert.Equal(2, Active("SoundManager", "SoundClickAttack"));
        Do("wait 1");
        Assert.Equal(Vector3.zero, Find("AllBG").transform.position);
    }
}
