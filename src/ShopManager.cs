/*
 * Runs a shop laid out as a grid of fixed screen slots. It computes slot positions from three
 * reference transforms, rolls random relics, books and dungeon worlds into free slots, and spawns
 * an item object for each. Every placement is mirrored into the player's saved shop inventory.
 * ShopInventory (keyed by slot index) and PositionsAndOccupation must stay in step: AddItemToShop
 * marks a slot as taken, and RemoveItemFromShopInventory frees it and destroys its object. AwakeMe
 * must run before any other call, because it loads the sprites, sizes the grid and finds the
 * inventory manager; buying moves an item into that manager after a scrap check, and loading
 * rebuilds the grid from save data without writing back to it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TMPro;
using System;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Static, so every ShopManager shares one map from slot index to item data plus its spawned
    /// object. RemoveAllItemsFromShopInventory replaces it with a fresh dictionary.
    /// </summary>
    public static Dictionary<int, CustomALLItemTypesAndGo> ShopInventory = new Dictionary<int, CustomALLItemTypesAndGo>();
    /// <summary>
    /// One entry per slot in row-major order, holding whether the slot is taken and its world
    /// position. After ResetPosAndOccList its length equals MaxNumberOfItemsALLinventory.
    /// </summary>
    private List<CustomBoolIntVector2> PositionsAndOccupation = new List<CustomBoolIntVector2>();
    /// <summary>
    /// Reference points for the grid: the first slot, the slot to its right and the slot below it.
    /// Column and row spacing are measured from these.
    /// </summary>
    public Transform X1Y1, X2Y1, X1Y2;
    /// <summary>
    /// Never changed in the shown code, so the slot count equals the column count.
    /// </summary>
    private int Rows = 1;
    public GameObject ItemGoPrefab;
    public Transform ItemsParent;
    private InventoryManager AccIM;
    private int MaxNumberOfItemsALLinventory;
    /// <summary>
    /// Relic icon sets, one array per equipment type, each loaded from a resources folder named
    /// after that type.
    /// </summary>
    Dictionary<EquipmentType, Sprite[]> RelicSprites = new Dictionary<EquipmentType, Sprite[]>();
    Sprite[] WorldSprites;
    public RectTransform BGRect;
    public GameObject ColPrefab;
    public Transform SlotsParent;
    public GameObject ShopFrameGo;

    public void AwakeMe()
    {
        // Loads icons for the first five equipment type values, casting each index to the enum and
        // using its name as the folder name.
        for(int I = 0; I < 5; I++)
        {
            RelicSprites.Add((EquipmentType)I, Resources.LoadAll<Sprite>("ItemsIcons/" + (EquipmentType)I));
        }
        WorldSprites = Resources.LoadAll<Sprite>("WorldsIcons");
        // The slot count is set here, e.g. 6 columns times 1 row gives 6 slots. AddAnotherColumn
        // resizes the grid when ShopColumns grows.
        MaxNumberOfItemsALLinventory = playerData.instance.ShopColumns * Rows;
        // Found by object name, so the scene must contain an object called InventoryManager that
        // carries this component.
        AccIM = GameObject.Find("InventoryManager").GetComponent<InventoryManager>();
        ResetPosAndOccList();
    }

    public void BuyRefresh()
    {
        // Nothing happens, not even the sound, unless the refresh price passes the scrap check.
        if (PlayerManager.instance.IsHaveEnoughScrapToSpend(DatabaseManager.GetPriceOfRefreshShop(), true))
        {
            SoundManager.instance.UnleashShopBuySoundEffect();
            RefreshALLItemsInTheShop();
        }
    }

    public void RefreshALLItemsInTheShop()
    {
        // Clears the spawned objects and saved entries first, so each slot can be refilled from
        // scratch.
        RemoveAllItemsFromShopInventory();
        // The shop level follows the highest enemy level reached at refresh time.
        playerData.instance.ShopCurrentLevel = playerData.instance.EnemiesMaxReachedLevel;
        // Every slot is freed so that TakeIndexOfPos hands them out again starting from index
        // zero.
        for (int i = 0; i < PositionsAndOccupation.Count; i++)
        {
            PositionsAndOccupation[i].IsOccupied = false;
        }
        // One roll per slot. Once every slot is taken, AddItemToShop returns false without
        // spawning.
        for(int i = 0; i < MaxNumberOfItemsALLinventory; i++)
        {
            PutItemInTheShop();
        }

    }

    public void AddAnotherColumn()
    {
        // The grid is rebuilt from scratch. The list is cleared because ResetPosAndOccList only
        // appends, then the refresh refills every slot, including the new column.
        playerData.instance.ShopColumns++;
        MaxNumberOfItemsALLinventory = playerData.instance.ShopColumns * Rows;
        PositionsAndOccupation.Clear();
        ResetPosAndOccList();
        RefreshALLItemsInTheShop();
    }

    private void PutItemInTheShop()
    {
        float ChanceCurrentValue = 0;

        float DungeonChanceAfter = playerData.instance.DungeonShopChance;

        // The book weight is raised by a percentage bonus, e.g. weight 30 with a bonus of 20 gives
        // 30 * 1.2 = 36.
        float BookChanceAfter = playerData.instance.BookShopChance * (1f + playerData.instance.Tree_AdditionalBookShopChance / 100f);

        float[] AllChances = new float[]
        {
            playerData.instance.EquipmentShopChance, BookChanceAfter,DungeonChanceAfter
        };
        // Rolls over the summed weights and walks the cumulative totals. With weights 50, 30 and
        // 20, a roll of 65 passes 50 and stops at 80, so a book is chosen.
        float RandomNumber = UnityEngine.Random.Range(1, AllChances.Sum());
        for (int I = 0; I < AllChances.Length; I++)
        {
            ChanceCurrentValue += AllChances[I];
            if (RandomNumber <= ChanceCurrentValue)
            {
                // Each category needs the current enemy level to reach its unlock level. A pick
                // that is still locked falls back to equipment in the final else.
                if (I == 0 && playerData.instance.EnemiesCurrentLevel >= playerData.instance.EquipmentUnlockLevel)
                {
                    AddItemToShop(AddEquipmentToShop());
                }
                else if (I == 1 && playerData.instance.EnemiesCurrentLevel >= playerData.instance.BookUnlockLevel)
                {
                    AddItemToShop(AddBookToShop());
                }
                else if (I == 2 && playerData.instance.EnemiesCurrentLevel >= playerData.instance.DungeonUnlockLevel)
                {
                    AddItemToShop(AddDungeonToShop());
                }else
                {
                    AddItemToShop(AddEquipmentToShop());
                }
                // Stops at the first category whose cumulative weight reaches the roll, so one
                // item is added per call.
                break;
            }
        }
    }

    private ALLItemTypes AddBookToShop()
    {
        int LotteryNumber = 0;
        // Weighted pick over currency types. LotteryNumber starts at zero and is replaced by the
        // first currency whose cumulative weight reaches the roll.
        float RandomNumber = UnityEngine.Random.Range(1, playerData.instance.BookChanceToDrop.Values.Sum());
        float BookDropCurrentValue = 0;

        // Walks currency values 0 to Count - 1 and looks up the weights by enum value, so the
        // dictionary needs a key for each of those values.
        for (TypesOfCurrencies C = 0; (int)C < playerData.instance.BookChanceToDrop.Count; C++)
        {
            BookDropCurrentValue += playerData.instance.BookChanceToDrop[C];
            if (RandomNumber <= BookDropCurrentValue)
            {
                LotteryNumber = (int)C;
                break;
            }
        }

        // The idle book is held back until IdleBookUnlockLevel is reached, and GoldenPaper is given
        // instead.
        if (LotteryNumber == (int)TypesOfCurrencies.DarkWater && playerData.instance.EnemiesMaxReachedLevel < playerData.instance.IdleBookUnlockLevel)
        {
            LotteryNumber = (int)TypesOfCurrencies.GoldenPaper;
        }
        // CurrenciesList is indexed by the chosen currency's enum value, and that entry supplies
        // both the item name and the currency data.
        Item NewItem = new Item(DatabaseManager.CurrenciesList[LotteryNumber].ItemName, ItemMainType.Currency, Rarity.Normal);
        return new ALLItemTypes(NewItem, null, DatabaseManager.CurrenciesList[LotteryNumber], null, null);
    }

    private ALLItemTypes AddEquipmentToShop()
    {
        Item NewItem = new Item("Relic", ItemMainType.Relic, Rarity.Normal);
        // A relic at the highest enemy level reached, with a random equipment type.
        Relic NewRelic = new Relic(NewItem, playerData.instance.EnemiesMaxReachedLevel, FunctionsNeeded.instance.RandomEQ());
        return new ALLItemTypes(NewItem, null, null, NewRelic, null);
    }

    private ALLItemTypes AddDungeonToShop()
    {
        Item NewItem = new Item("World", ItemMainType.World, Rarity.Normal);
        World NewWorld = new World(NewItem, playerData.instance.EnemiesMaxReachedLevel);
        return new ALLItemTypes(NewItem, null, null, null, NewWorld);
    }

    private void ResetPosAndOccList()
    {
        // Slot i sits at column i mod ShopColumns and row i / ShopColumns. With 3 columns and 6
        // slots, slots 0 to 2 form the first row, and slot 3 starts again at X1Y1.x, one YOffset
        // away.
        float XStart = X1Y1.position.x;
        float YStart = X1Y1.position.y;
        float XOffset = X2Y1.position.x - X1Y1.position.x;
        float YOffset = X1Y2.position.y - X1Y1.position.y;
        for (int i = 0; i < MaxNumberOfItemsALLinventory; i++)
        {
            Vector2 PosToAdd = new Vector2(XStart, YStart);
            XStart += XOffset;
            // Wraps to the next row after every ShopColumns slots. The position is captured before
            // the step, so the wrap only affects the following slot.
            if ((i + 1) % playerData.instance.ShopColumns == 0)
            {
                XStart = X1Y1.position.x;
                YStart += YOffset;
            }
            PositionsAndOccupation.Add(new CustomBoolIntVector2(false, 0, PosToAdd));
        }
    }

    /// <summary>
    /// Places an item into the first free slot, or into ItemIndex when one is given, then spawns
    /// its object and picks its icon. It records the item in ShopInventory and, unless loading, in
    /// the saved shop inventory; it returns false only when no free slot is left.
    /// </summary>
    public bool AddItemToShop(ALLItemTypes ItemToAdd, int TheSprite = -1, bool IsCalledFromLoad = false, int ItemIndex = -1)
    {
        int TakenIndexOfPos = 0;
        if (ItemIndex == -1)
        {
            TakenIndexOfPos = TakeIndexOfPos();
            // TakeIndexOfPos returns 99999 when every slot is taken, which exceeds the count here,
            // so nothing is spawned.
            if (TakenIndexOfPos > PositionsAndOccupation.Count)
            {
                return false;
            }
        }
        else
        {
            TakenIndexOfPos = ItemIndex;
            // An explicit index is marked taken without checking its current state, and any
            // ShopInventory entry at that key is overwritten below.
            PositionsAndOccupation[ItemIndex].IsOccupied = true;
        }
        GameObject GO = Instantiate(ItemGoPrefab, ItemsParent);
        GO.transform.position = PositionsAndOccupation[TakenIndexOfPos].aPos;
        ItemSelfer NewItemCreated = GO.GetComponent<ItemSelfer>();
        
        // Non-relics pass Chest; GetSpriteRandomly reads the equipment type only for relics.
        CustomSpriteInt MyPic = null;
        if (ItemToAdd.TheRelic != null)
        {
            MyPic = GetSpriteRandomly(ItemToAdd.TheItem.ItemType, ItemToAdd.TheRelic.EQType, TheSprite);
        }
        else
        {
            MyPic = GetSpriteRandomly(ItemToAdd.TheItem.ItemType, EquipmentType.Chest, TheSprite);
        }
        // The chosen slot index is handed to the item, which is how later buy and remove calls
        // find it in ShopInventory.
        NewItemCreated.TakeInfo(ItemToAdd, TakenIndexOfPos, ItemHome.Shop, false, MyPic);

        CustomALLItemTypesAndGo Tup = new CustomALLItemTypesAndGo(ItemToAdd, GO);
        if(ShopInventory.ContainsKey(TakenIndexOfPos))
        {
            ShopInventory[TakenIndexOfPos] = Tup;
        }else
        {
            ShopInventory.Add(TakenIndexOfPos, Tup);
        }

        if(AchievementManager.instance != null)
        {
            AchievementManager.instance.CheckForAchievements();
        }

        // Loading skips the save write because the data already came from the save. The stack size
        // is always written as 1.
        if(!IsCalledFromLoad)
        {
            if(playerData.instance.SavedShopInventory.ContainsKey(TakenIndexOfPos))
            {
                playerData.instance.SavedShopInventory[TakenIndexOfPos] = new ItemsSaveData(ItemToAdd, 1, MyPic.SId);
            }else
            {
                playerData.instance.SavedShopInventory.Add(TakenIndexOfPos, new ItemsSaveData(ItemToAdd, 1, MyPic.SId));
            }
        }

        return true;
    }

    /// <summary>
    /// Frees the slot, destroys the spawned object and drops the entry. The indexer throws if the
    /// key is not in ShopInventory. When loading, saved data is left alone.
    /// </summary>
    public void RemoveItemFromShopInventory(int indexOfItemRemoved,bool IsCalledFromLoad = false)
    {
        if (!IsCalledFromLoad && playerData.instance.SavedShopInventory.ContainsKey(indexOfItemRemoved))
        {
            playerData.instance.SavedShopInventory.Remove(indexOfItemRemoved);
        }
        PositionsAndOccupation[indexOfItemRemoved].IsOccupied = false;
        ShopInventory[indexOfItemRemoved].TheGameObject.GetComponent<ItemSelfer>().DestroyItem();
        ShopInventory.Remove(indexOfItemRemoved);
    }

    /// <summary>
    /// Stackable and non-stackable items go through different free-slot checks. The scrap check
    /// runs only after the slot check passes.
    /// </summary>
    public void BuyFromShop(int IndexOfItem)
    {
        if (!ShopInventory[IndexOfItem].TheItem.TheItem.IsStackable)
        {
            if (AccIM.IsThereFreeSlots(true))
            {
                ItemSelfer Self = ShopInventory[IndexOfItem].TheGameObject.GetComponent<ItemSelfer>();
                if (PlayerManager.instance.IsHaveEnoughScrapToSpend(Self.PriceToBuyFromShop, true))
                {
                    if (ShopInventory[IndexOfItem].TheItem.TheRelic != null)
                    {
                        // Only relic purchases count toward equipment gained.
                        playerData.instance.HowManyEquipmentGained++;
                    }
                    SoundManager.instance.UnleashShopBuySoundEffect();
                    AccIM.AddItemToInventory(ShopInventory[IndexOfItem].TheItem, true, Self.MySpriteID);
                    RemoveItemFromShopInventory(IndexOfItem);
                }
            }
        }else
        {
            if (AccIM.IsThereFreeSlots(true, 1, true, ShopInventory[IndexOfItem].TheItem.TheItem.ItemName))
            {
                ItemSelfer Self = ShopInventory[IndexOfItem].TheGameObject.GetComponent<ItemSelfer>();
                if (PlayerManager.instance.IsHaveEnoughScrapToSpend(Self.PriceToBuyFromShop, true))
                {
                    AccIM.AddItemToInventory(ShopInventory[IndexOfItem].TheItem, true, Self.MySpriteID);
                    RemoveItemFromShopInventory(IndexOfItem);
                }
            }
        }
        // Achievements are checked after every attempt, whether or not the item was bought.
        AchievementManager.instance.CheckForAchievements();
    }

    /// <summary>
    /// Returns the sprite together with its index: a random index when SpriteID is -1, otherwise
    /// the given one, so a saved index restores the same icon. Types other than relics and worlds
    /// get a null sprite with index 0.
    /// </summary>
    public CustomSpriteInt GetSpriteRandomly(ItemMainType itemType, EquipmentType EQType, int SpriteID = - 1)
    {
        Sprite theSprite = null;
        int RandomSpriteInt = 0;
        if (itemType == ItemMainType.Relic)
        {
            if(SpriteID == -1)
            {
                RandomSpriteInt = UnityEngine.Random.Range(0, RelicSprites[EQType].Length);
                theSprite = RelicSprites[EQType][RandomSpriteInt];
            }else
            {
                RandomSpriteInt = SpriteID;
                theSprite = RelicSprites[EQType][SpriteID];
            }
        }
        else if (itemType == ItemMainType.World)
        {
            if(SpriteID == -1)
            {
                RandomSpriteInt = UnityEngine.Random.Range(0, WorldSprites.Length);
                theSprite = WorldSprites[RandomSpriteInt];
            }else
            {
                RandomSpriteInt = SpriteID;
                theSprite = WorldSprites[SpriteID];
            }
        }
        return new CustomSpriteInt(theSprite, RandomSpriteInt);
    }

    /// <summary>
    /// Clears the shop without touching saved data, then replays each saved slot at its own index,
    /// with IsCalledFromLoad set so nothing is written back.
    /// </summary>
    public void LoadItemsToShopInventory()
    {
        RemoveAllItemsFromShopInventory(true);
        foreach (int KeyIndex in playerData.instance.SavedShopInventory.Keys.ToList())
        {
            ItemsSaveData saveData = playerData.instance.SavedShopInventory[KeyIndex];
            for(int q = 0; q < saveData.StackSize;q++)
            {
                AddItemToShop(saveData.TheItem, saveData.SpriteID, true, KeyIndex);
            }
        }
    }

    public void ChangePriceOfAllItemsBecauseOfReduction()
    {
        // Keys are copied to a list first, so the dictionary is not enumerated while the items
        // update.
        foreach (int KeyIndex in ShopInventory.Keys.ToList())
        {
            ShopInventory[KeyIndex].TheGameObject.GetComponent<ItemSelfer>().UpdatePrice();
        }
    }
    /// <summary>
    /// The first free slot in list order wins and is marked taken at once. 99999 means none is
    /// free.
    /// </summary>
    private int TakeIndexOfPos()
    {
        int IndexOfFreePos = 99999;
        for (int i = 0; i < PositionsAndOccupation.Count; i++)
        {
            if (!PositionsAndOccupation[i].IsOccupied)
            {
                IndexOfFreePos = i;
                PositionsAndOccupation[i].IsOccupied = true;
                break;
            }
        }
        return IndexOfFreePos;
    }

    /// <summary>
    /// Keys are copied first because each removal deletes from ShopInventory; isLoad keeps the
    /// saved entries intact.
    /// </summary>
    public void RemoveAllItemsFromShopInventory(bool isLoad = false)
    {
        foreach(int KeyIndex in ShopInventory.Keys.ToList())
        {
            RemoveItemFromShopInventory(KeyIndex , isLoad);
        }
        ShopInventory = new Dictionary<int, CustomALLItemTypesAndGo>();
    }

    public void ShowFrame()
    {
        // Flips the frame based on whether it is currently active in the hierarchy.
        ShopFrameGo.SetActive(!ShopFrameGo.activeInHierarchy);
    }
}
