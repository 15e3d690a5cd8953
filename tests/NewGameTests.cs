/*
 * Checks what a new start shows before any input: the first level, the fresh-game flag already
 * cleared, no gold, an empty kill counter, first-level enemy health, and hero and click damage
 * both at 2.
 */
using Xunit;

public class NewGameTests : GameTest
{
    [Fact]
    public void NewGameStartsAtLevelOneWithTheHudFilled()
    {
        Assert.Equal(1, PD.EnemiesCurrentLevel);
        Assert.False(PD.IsFreshNewGame);
        Assert.Equal("Gold: 0", Text("GoldText"));
        Assert.Equal("Level 1", Text("LevelText"));
        Assert.Equal("0 / " + PD.MaxNumberOfEnemiesPerMap, Text("KillCounterText"));
        Assert.Contains("Hero", Text("MilestoneText"));
        Assert.Equal(DatabaseManager.HealthOfEnemy(1), NoSaveData.instance.EnemyHealth);
        Assert.StartsWith("Hero Damage: 2\nClick Damage: 2\n", Text("StatsText"));
        Assert.Contains("Enemy/EnemyHealthText", Do("show Enemy"));
    }
}
