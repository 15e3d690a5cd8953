/*
 * Drives combat through clicks and waits and reads enemy health from the bar fill and the health
 * text. It covers kill counting and map clearing, the boss timer sending play back one level, the
 * previous and next level arrows, and the hero's arrows. Levels are set up with ReachLevel, which
 * clears the map of the level below with one InstaKill, so level-up effects such as showing the
 * hero or the boss timer happen as they do in play.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Clicking the enemy, the boss timer, the level arrows and the hero.</summary>
public class FightTests : GameTest
{
    float HealthFill => Find("Enemy/EnemyHealthBar").GetComponent<Image>().fillAmount;

    string HealthText => Find("Enemy/EnemyHealthText").GetComponent<Text>().text;

    [Fact]
    public void ClicksHurtTheEnemyAndClearingTheMapLevelsUp()
    {
        Do("click Enemy");
        Assert.True(HealthFill < 1);
        Assert.NotEqual("10", HealthText);
        Assert.Contains("FloatingNumbersManager/Floating", Do("show FloatingNumbersManager"));

        // Five kills of ten health at two damage a click clear the level-1 map.
        for (int Kill = 1; Kill <= 5; Kill++)
        {
            // Six clicks at two damage deal 12, which covers the 10 health, so the text reads Dead
            // before the wait brings in the next enemy.
            Do("click Enemy 6");
            Assert.Equal("Dead", HealthText);
            Assert.Equal(Kill, PD.HowManyMonstersKilled);
            Do("wait 0.5");
        }
        Assert.Equal(2, PD.EnemiesMaxReachedLevel);
        Assert.Equal(2, PD.EnemiesCurrentLevel);
        Assert.Equal("Level 2", Text("LevelText"));
        Assert.Equal("0 / 5", Text("KillCounterText"));
        Assert.Equal(1, HealthFill);
        // The fresh enemy's health must equal the database value for the new level.
        Assert.Equal(DatabaseManager.HealthOfEnemy(2), NoSaveData.instance.EnemyHealth);
    }

    [Fact]
    public void ABossWhoseTimerRunsOutSendsPlayBackAndAKilledBossLevelsUp()
    {
        ReachLevel(20);
        Assert.True(Find("Canvas/BossTimer").activeSelf);
        // The third argument compares to 3 decimal places, because the multiplied health is a
        // floating value.
        Assert.Equal(DatabaseManager.HealthOfEnemy(20) * DatabaseManager.BossHealthMultiplierForFourthBoss, NoSaveData.instance.EnemyHealth, 3);

        // After 15 s the text shows 15 and the bar is about half full, so the timer runs 30 s; the
        // further 15.5 s lets it run out.
        Do("wait 15");
        Assert.Equal("15", Find("Canvas/BossTimer/BossTimeText").GetComponent<Text>().text);
        Assert.InRange(Find("Canvas/BossTimer/BossTimeBar").GetComponent<Image>().fillAmount, 0.45f, 0.55f);
        Do("wait 15.5");
        // Running out lowers the current level by one but keeps the highest level reached.
        Assert.Equal(19, PD.EnemiesCurrentLevel);
        Assert.Equal(20, PD.EnemiesMaxReachedLevel);
        Assert.Equal("Level 19", Text("LevelText"));
        Assert.False(Find("Canvas/BossTimer").activeSelf);

        // Back to the boss: one kill clears its map, and the next map asks for more kills.
        Do("click NextLevel");
        Assert.True(Find("Canvas/BossTimer").activeSelf);
        Do("click InstaKill");
        Assert.Equal(21, PD.EnemiesMaxReachedLevel);
        // A map at level 21 needs 9 kills, against the 5 of level 1 in the first test.
        Assert.Equal(9, PD.MaxNumberOfEnemiesPerMap);
        Do("wait 0.5");
        Assert.False(Find("Canvas/BossTimer").activeSelf);
        Assert.Equal("0 / 9", Text("KillCounterText"));
    }

    [Fact]
    public void TheArrowsMoveBetweenLevelOneAndTheHighestReached()
    {
        ReachLevel(3);
        Assert.True(Find("PrevLevel").GetComponent<Button>().interactable);
        Assert.False(Find("NextLevel").GetComponent<Button>().interactable);

        Do("click PrevLevel");
        Assert.Equal("Level 2", Text("LevelText"));
        Assert.Equal(DatabaseManager.HealthOfEnemy(2), NoSaveData.instance.EnemyHealth);
        // A kill below the highest level gives no progress.
        Do("click InstaKill");
        Do("wait 0.5");
        Assert.Equal(0, PD.EnemiesKilledInThisLevelOutOfMax);
        Assert.Equal(3, PD.EnemiesMaxReachedLevel);

        Do("click PrevLevel");
        Assert.Equal(1, PD.EnemiesCurrentLevel);
        // Clicking a disabled button changes nothing, and the command's output reports not
        // interactable.
        Assert.Contains("not interactable", Do("click PrevLevel"));
        Assert.Equal(1, PD.EnemiesCurrentLevel);

        // The trailing 2 repeats the click, moving from level 1 to level 3.
        Do("click NextLevel 2");
        Assert.Equal("Level 3", Text("LevelText"));
        Assert.Contains("not interactable", Do("click NextLevel"));
        Assert.Equal(3, PD.EnemiesCurrentLevel);
    }

    [Fact]
    public void TheHeroFiresArrowsThatHurtTheEnemyAtItsAttackSpeed()
    {
        Assert.False(Find("Hero").activeSelf);
        ReachLevel(3);
        Assert.True(Find("Hero").activeSelf);
        Assert.Equal(0, Find("Enemy").transform.position.x);
        Assert.True(PD.IsSeenHeroTutorial);

        // At 1 attack a second the hero's 2 damage can't kill 14 health in 4.5 s, but it hurts.
        int Kills = PD.HowManyMonstersKilled;
        // By 0.4 s an arrow clone already shows up in the scene dump.
        Do("wait 0.4");
        Assert.Contains("Arrow(Clone)", Do("show"));
        Do("wait 3.6");
        Assert.True(HealthFill < 1);
        Assert.Equal(Kills, PD.HowManyMonstersKilled);

        // Twice the attack speed kills a fresh enemy in that time.
        PlayerManager.instance.StartCoroutine("AttackSpeed", new CustomFloatBool(100, true));
        Assert.Equal(200, PD.PlayerAttackSpeed);
        // Leaving level 3 and coming back brings a fresh enemy at full health, so the kill counted
        // comes from the doubled speed alone.
        Do("click PrevLevel");
        Do("click NextLevel");
        Do("wait 4.5");
        Assert.Equal(Kills + 1, PD.HowManyMonstersKilled);
    }
}
