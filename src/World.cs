using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dungeon item wrapping a parent Item. It holds a rarity, a monster count and a list of mods whose
/// length follows DatabaseManager.NumberOfModsPerRarity for the current rarity.
/// </summary>
[System.Serializable]
public class World : Item {

    public int WorldLevel;
    Item MyRealFather;

    public List<RealMod> MyMods = new List<RealMod>();

    public int NumberOfMonsters;

    public World(Item MyFather,int level) {

        WorldLevel = level;

        if(MyFather != null) {
            // The parent is renamed before its values are copied, so this item also takes the name
            // "Dungeon".
            MyFather.ItemName = "Dungeon";
            MyRealFather = MyFather;
            ItemName = MyFather.ItemName;
            IsStackable = MyFather.IsStackable;
            ItemRarity = MyFather.ItemRarity;
        }

        // The monster count is rolled before rarity and mods, and later rarity changes leave it
        // untouched.
        ChangeNumberOfMonsters();
        RerollRarityAndMods();
    }

    public void ChangeNumberOfMonsters() {
        // The int overload of Random.Range excludes its maximum, so the +1 keeps the configured
        // maximum reachable. For example, a range of 5 to 10 with a tree bonus of 2 gives 7 to 12.
        NumberOfMonsters = Random.Range(DatabaseManager.MinimumWorldNumberOfMonsters, DatabaseManager.MaximumWorldNumberOfMonsters + 1) + playerData.instance.Tree_AdditionalMonstersInDungeon;
    }
    public void RerollRarityAndMods() {
        //first we get our new rarity
        float MyRarityRandomValue = Random.Range(1f, playerData.instance.RarityChanceToDrop.Values.Sum());
        float MyRarityCountingVariable = 0;

        //now we need to know in which interval we are
        for (int i = 0; i < playerData.instance.RarityChanceToDrop.Count; i++) {
            // Cumulative weights are compared against the roll. With weights 60, 30 and 10, a roll
            // of 75 passes 60 but is at most 90, so it picks rarity 1. The dictionary keys must be
            // the rarities 0 to Count-1.
            MyRarityCountingVariable += playerData.instance.RarityChanceToDrop[(Rarity)i];
            if (MyRarityRandomValue <= MyRarityCountingVariable) {
                ItemRarity = (Rarity)i;
                break;
            }
        }

        // The parent item's rarity is kept in step with this one.
        if (MyRealFather != null) MyRealFather.ItemRarity = ItemRarity;

        GainNewModsAndRemoveCurrent();
    }

    public void GainNewModsAndRemoveCurrent() {
        //OK so we have new itemrarity
        //now we need to gain mods
        //but first remove and rollback all of the current mods, just in case(current mods should not be modified so this step is unnecessary to begin with)
        List<Mod> ChosenMods = new List<Mod>();
        MyMods = new List<RealMod>();
        Dictionary<string, Mod> TempDictOfMods = new Dictionary<string, Mod>(DatabaseManager.WorldsModsDict);
        List<string> ListOfAvailableNames = new List<string>(DatabaseManager.WorldsModsNames);

        // The card reward is always present, always first, and always valued at 100. It is removed
        // from both pools so it cannot be drawn again, and the loop below runs one time fewer than
        // the rarity's mod count.
        MyMods.Add(new RealMod(TempDictOfMods["CardReward"], 100));

        ListOfAvailableNames.Remove("CardReward");
        TempDictOfMods.Remove("CardReward");

        //now we get our mods
        for (int i = 0; i < DatabaseManager.NumberOfModsPerRarity[ItemRarity] - 1; i++) {
            //we get the sum total of all possible mods to choose
            float AddValueOfAllMods = TempDictOfMods.Values.Sum(a => a.WeightChance);
            float MyWeightRandomValue = Random.Range(1, AddValueOfAllMods);
            float MyWeightRandomVariableCounter = 0f;
            string MyChosenModName = string.Empty;

            //we try to find our random weight
            for (int j = 0; j < TempDictOfMods.Count; j++) {
                // Index j reads the name list and looks it up in the dictionary. The two pools
                // must hold the same names, which is why every removal touches both of them.
                MyWeightRandomVariableCounter += TempDictOfMods[ListOfAvailableNames[j]].WeightChance;
                if (MyWeightRandomValue <= MyWeightRandomVariableCounter) {
                    MyChosenModName = ListOfAvailableNames[j];
                    break;
                }
            }

            //we chose our mod
            Mod MyMod = TempDictOfMods[MyChosenModName];

            //we check wheter or not we allready have this mod
            while (ChosenMods.Contains(MyMod)) {
                //in that case we reroll and try over again till we get new unique mod
                MyWeightRandomValue = Random.Range(1, AddValueOfAllMods);
                MyWeightRandomVariableCounter = 0f;
                MyChosenModName = string.Empty;

                //we try to find our random weight
                for (int j = 0; j < TempDictOfMods.Count; j++) {
                    MyWeightRandomVariableCounter += TempDictOfMods[ListOfAvailableNames[j]].WeightChance;
                    if (MyWeightRandomValue <= MyWeightRandomVariableCounter) {
                        MyChosenModName = ListOfAvailableNames[j];
                        break;
                    }
                }

                //we chose our mod
                MyMod = TempDictOfMods[MyChosenModName];
            }

            // Each chosen mod leaves both pools, so later draws only see unpicked mods and their
            // weights.
            ChosenMods.Add(MyMod);
            ListOfAvailableNames.Remove(MyChosenModName);
            TempDictOfMods.Remove(MyChosenModName);
        }
        //we have unique mods

        //now we need to copy each mod to our list of mods
        for (int i = 0; i < ChosenMods.Count; i++) {
            // The gold reward scales with the world level, while every other mod uses 100.
            if(ChosenMods[i].ModFunctionName == "GoldReward") {
                MyMods.Add(new RealMod(ChosenMods[i], WorldLevel));
            }
            else {
                MyMods.Add(new RealMod(ChosenMods[i], 100));
            }
        }
    }

    void AddASingleMod() {
        //we add/roll for a single mod
        List<Mod> ChosenMods = new List<Mod>();
        for (int i = 0; i < MyMods.Count; i++) {
            // This rebuilds the current mods from the database entries, so Contains below matches
            // them by the same instances.
            ChosenMods.Add(DatabaseManager.WorldsModsDict[MyMods[i].TheMod.ModFunctionName]);
        }

        // Draws come from the full database pool, including the card reward, and mods already
        // owned are rerolled until a new one comes up.
        float AddValueOfAllMods = DatabaseManager.WorldsModsDict.Values.Sum(a => a.WeightChance);
        float MyWeightRandomValue = Random.Range(1, AddValueOfAllMods);
        float MyWeightRandomVariableCounter = 0f;
        string MyChosenModName = string.Empty;

        //we try to find our random weight
        for (int i = 0; i < DatabaseManager.WorldsModsDict.Count; i++) {
            MyWeightRandomVariableCounter += DatabaseManager.WorldsModsDict[DatabaseManager.WorldsModsNames[i]].WeightChance;
            if (MyWeightRandomValue <= MyWeightRandomVariableCounter) {
                MyChosenModName = DatabaseManager.WorldsModsNames[i];
                break;
            }
        }

        //we chose our mod
        Mod MyMod = DatabaseManager.WorldsModsDict[MyChosenModName];

        //we check wheter or not we allready have this mod
        while (ChosenMods.Contains(MyMod)) {
            //in that case we reroll and try over again till we get new unique mod
            MyWeightRandomValue = Random.Range(1, AddValueOfAllMods);
            MyWeightRandomVariableCounter = 0f;
            MyChosenModName = string.Empty;

            //we try to find our random weight
            for (int i = 0; i < DatabaseManager.WorldsModsDict.Count; i++) {
                MyWeightRandomVariableCounter += DatabaseManager.WorldsModsDict[DatabaseManager.WorldsModsNames[i]].WeightChance;
                if (MyWeightRandomValue <= MyWeightRandomVariableCounter) {
                    MyChosenModName = DatabaseManager.WorldsModsNames[i];
                    break;
                }
            }

            //we chose our mod
            MyMod = DatabaseManager.WorldsModsDict[MyChosenModName];
        }
        //WE HAVE OUR MOD, WE NOW NEED TO ADD IT TO THE LIST
        if (MyMod.ModFunctionName == "GoldReward") {
            // The gold reward again takes WorldLevel rather than 100.
            MyMods.Add(new RealMod(MyMod, WorldLevel));
        }
        else {
            MyMods.Add(new RealMod(MyMod, 100));
        }
    }

    void RemoveLastAddedMod() {
        //we simply remove the last added mod
        MyMods.RemoveAt(MyMods.Count-1);
    }

    public void ChangeRarityToRandomOne() {
        //first we get our new rarity
        float MyRarityRandomValue = Random.Range(1f, playerData.instance.RarityChanceToDrop.Values.Sum());
        float MyRarityCountingVariable = 0;
        // The old rarity is kept so that only the difference in mod count gets added or removed.
        Rarity OldRarity = ItemRarity;

        //now we need to know in which interval we are
        for (int i = 0; i < playerData.instance.RarityChanceToDrop.Count; i++) {
            MyRarityCountingVariable += playerData.instance.RarityChanceToDrop[(Rarity)i];
            if (MyRarityRandomValue <= MyRarityCountingVariable) {
                ItemRarity = (Rarity)i;
                break;
            }
        }

        if (MyRealFather != null) MyRealFather.ItemRarity = ItemRarity;

        // Existing mods are kept. Only the surplus or shortfall for the new rarity is adjusted.
        DoTheMathForChangingRarity(OldRarity, ItemRarity);
    }
    public void ChangeRarityToASpecificOne(Rarity WhichRarity) {
        Rarity OldRarity = ItemRarity;
        ItemRarity = WhichRarity;

        if (MyRealFather != null) MyRealFather.ItemRarity = ItemRarity;

        DoTheMathForChangingRarity(OldRarity, WhichRarity);
    }

    void DoTheMathForChangingRarity(Rarity OldRarity, Rarity NewRarity) {
        //OK SO WE HAVE NEWITEMRARITY
        //NOW WE NEED TO GAIN MODS

        //BUT FIRST WE NEED TO KNOW IF OUR NEW RARITY HAS SAME,MORE OR LESS MODS
        //IF SAME WE DONT NEED TO DO ANYTHING ONLY CHANGE FLOAT VALUES
        //IF MORE WE ADD NEW ONES
        //IF LESS WE REMOVE THE REQUIRED ONES

        if (DatabaseManager.NumberOfModsPerRarity[OldRarity] > DatabaseManager.NumberOfModsPerRarity[ItemRarity]) {
            //WE REMOVE THE REQUIRED NUMBER OF MODS
            for (int i = 0; i < DatabaseManager.NumberOfModsPerRarity[OldRarity] - DatabaseManager.NumberOfModsPerRarity[ItemRarity]; i++) {
                // Removal is from the end, so the card reward at index 0 stays while any mod
                // remains.
                RemoveLastAddedMod();
            }
        }
        else if (DatabaseManager.NumberOfModsPerRarity[OldRarity] < DatabaseManager.NumberOfModsPerRarity[ItemRarity]) {
            //WE ADD THE REQUIRED NUMBER OF MODS
            for (int i = 0; i < DatabaseManager.NumberOfModsPerRarity[ItemRarity] - DatabaseManager.NumberOfModsPerRarity[OldRarity]; i++) {
                // Each call appends one mod that is not already owned.
                AddASingleMod();
            }
        }
    }

    public void ChangeALLValuesInsideRange() {
        //now we change our mods values
        for (int i = 0; i < MyMods.Count; i++) {
            //doesnt matter wheter its a float or double, it will check it
            if (!MyMods[i].TheMod.IsDoubleValue) {
                // IsDoubleValue decides which random value getter each mod uses.
                MyMods[i].GetARandomFloatValue();
            }
            else {
                MyMods[i].GetARandomDoubleValue();
            }
        }
    }
}
