using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (playerData.instance, the inventories), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game the way the start program does: a fresh save folder, the scene built
/// in code, Awake and the first frame, then the player's own commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", SaveFolder);
        StartGame();
    }

    /// <summary>A start of the program on the same save folder: what lives only in memory is gone.</summary>
    protected void StartGame(int Seed = 1)
    {
        playerData.instance = new playerData();
        NoSaveData.instance = new NoSaveData();
        InventoryManager.Inventory = new Dictionary<int, CustomALLItemTypesAndGo>();
        ShopManager.ShopInventory = new Dictionary<int, CustomALLItemTypesAndGo>();
        ItemSelfer.IsClickedOnCurrency = false;
        Engine.Reset();
        UnityEngine.Random.InitState(Seed);
        Scene.Build();
        Engine.Boot();
        Engine.Frame();
    }

    /// <summary>Runs one player command and returns what it printed.</summary>
    protected string Do(string Command)
    {
        StringWriter Output = new StringWriter();
        UnityPlayer.Execute(Command, Output);
        return Output.ToString();
    }

    protected GameObject Find(string Target) => UnityPlayer.Resolve(Target);

    protected string Text(string Target) => Find(Target).GetComponent<TextMeshProUGUI>().text;

    protected static playerData PD => playerData.instance;

    /// <summary>The command target of an object: "#" and its id.</summary>
    protected static string Id(GameObject Go) => "#" + Go.GetInstanceID();

    /// <summary>Puts play at Level as the highest level reached, one kill short of clearing the map.</summary>
    protected static void AtLevelOneKillShort(int Level)
    {
        PD.EnemiesMaxReachedLevel = PD.EnemiesCurrentLevel = Level;
        PD.EnemiesKilledInThisLevelOutOfMax = PD.MaxNumberOfEnemiesPerMap - 1;
    }

    /// <summary>Clears the map of Level - 1 with one kill (its level-up unlocks run) and waits for the next enemy.</summary>
    protected void ReachLevel(int Level)
    {
        AtLevelOneKillShort(Level - 1);
        Do("click InstaKill");
        Do("wait 0.5");
    }

    /// <summary>The command target of the item in inventory slot Index.</summary>
    protected static string Slot(int Index) => Id(InventoryManager.Inventory[Index].TheGameObject);

    public void Dispose()
    {
        if (Directory.Exists(SaveFolder))
        {
            Directory.Delete(SaveFolder, true);
        }
    }
}
