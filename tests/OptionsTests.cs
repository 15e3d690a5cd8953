/*
 * Changes each option through its control and checks both the setting field and the engine value
 * it drives, such as screen size and listener volume. The steps form one chain, and the idle mode
 * check needs the level and kill count set just before it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OptionsTests : GameTest
{
    [Fact]
    public void TheOptionsChangeTheSettingsTheyName()
    {
        Do("click Options");

        Do("set Resolution 3");
        Assert.Equal(3, PD.CurrentResolutionOption);
        Assert.Equal(1366, Screen.width);

        Do("set Fullscreen off");
        Assert.False(PD.IsFullscreen);
        Assert.False(Screen.fullScreen);
        // Leaving fullscreen also moves the resolution to the first dropdown entry, which this
        // test expects to be 1920 wide.
        Assert.Equal(1920, Screen.width);
        Assert.Contains("dropdown=0", Do("show Resolution"));

        Do("set Volume 0.25");
        Assert.Equal(0.25f, PD.SoundVolume);
        Assert.Equal(0.25f, AudioListener.volume);

        Do("set ShakeOnCrit off");
        Assert.False(PD.IsShakeScreenOnCrit);
        PD.PlayerCriticalChance = 100;
        Do("click Enemy");
        Assert.Contains("FloatingCritical", Do("show FloatingNumbersManager"));
        // A 100 percent crit chance makes this click a crit, so the background staying at the
        // origin shows the shake is off.
        Assert.Equal(Vector3.zero, Find("AllBG").transform.position);

        Do("set SaveEveryTenMinutes off");
        Assert.False(PD.IsSaveEveryTenMinutes);

        AtLevelOneKillShort(PD.IdleBookUnlockLevel - 1);
        Do("click InstaKill");
        Do("click Stats");
        Do("set IdleMode on");
        Assert.True(PD.IsDisableClickAndDoubleAttackSpeed);
        Assert.Equal(200f, PD.PlayerAttackSpeed);
        Do("wait 1");
        string Health = Find("EnemyHealthText").GetComponent<Text>().text;
        Do("click Enemy");
        // In idle mode a click on the enemy must leave its health text unchanged.
        Assert.Equal(Health, Find("EnemyHealthText").GetComponent<Text>().text);
        Assert.Contains("\"Idle\"", Do("show FloatingNumbersManager"));
    }
}
