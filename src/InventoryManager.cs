using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InventoryManager : MonoBehaviour {

  /* Set fields in the Inspector pane */
  public GameObject ItemGoPrefab;
  public Color TabHighlightColor;
  public Transform ItemsParent;
  public Transform TabsParent;

  public Transform X1Y1;
  public Transform X2Y1;
  public Transform X1Y2;
  public GameObject TabPrefab;
  public GameObject ItemsParentPrefab;

  public Transform[] RelicParent;
  public Transform[] CardsParent;
  public Color TabOriginalColor;

  /* Private variables */
  private int MaxNumberOfItemsInOneTab;
  List<CustomBoolIntVector2> PositionsAndOccupation = new List<CustomBoolIntVector2>();
  private List<CustomItemIntInt> ListOfStackables = new List<CustomItemIntInt>();
  public Dictionary<EquipmentType, bool> RelicsAndIsOccupied = new Dictionary<EquipmentType, bool>();
  public Dictionary<EquipmentType, GameObject> RelicsAndGos = new Dictionary<EquipmentType, GameObject>();
  private Dictionary<Rarity, bool> CardsAndIsOccupied = new Dictionary<Rarity, bool>();
  private Dictionary<Rarity, ItemSelfer> CardsAndGos = new Dictionary<Rarity, ItemSelfer>();
  private Dictionary<Rarity, int> HighestCardLevel = new Dictionary<Rarity, int>();
  private Dictionary<int, Transform> ItemsTabsAsParents = new Dictionary<int, Transform>();
  private Dictionary<int, Image> Tabs = new Dictionary<int, Image>();
  Sprite[] WorldSprites;
  private int Rows = 3;
  private int Columns = 5;
  private int CurrencyStackSize = 99;
  private Dictionary<EquipmentType, Sprite[]> RelicSprites = new Dictionary<EquipmentType, Sprite[]>();

  public void AwakeMe () {
    /* calc MaxNumberOfItemsInOneTab once */
    MaxNumberOfItemsInOneTab = Columns * Rows;

    // Sprite folders are named after EquipmentType values 0 to 4 under Resources/ItemsIcons.
    for (int i = 0; i < 5; ++i) {
      RelicSprites.Add ((EquipmentType)i, Resources.LoadAll<Sprite> ("ItemsIcons/" + ((EquipmentType)i).ToString ()));
    }
    WorldSprites = Resources.LoadAll<Sprite> ("WorldsIcons");

    /* Set relics and cards to their default values*/
    for (int i = 0; i < RelicParent.Length; i++) {
      // Relic dictionaries are keyed by the RelicParent index cast to EquipmentType, so
      // RelicParent must be ordered by EquipmentType value. The same holds for CardsParent and
      // Rarity.
      RelicsAndIsOccupied.Add ((EquipmentType)i, false);
      RelicsAndGos.Add ((EquipmentType)i, null);
    }

    for (int i = 0; i < CardsParent.Length; i++) {
      CardsAndIsOccupied.Add ((Rarity)i, false);
      CardsAndGos.Add ((Rarity)i, null);
      HighestCardLevel.Add ((Rarity)i, 0);
    }
    /* Set number of tabs read from player data*/
    for (int numOfT = 1; numOfT <= playerData.instance.NumberOfTabs; numOfT++) {
      CreateANewTab (numOfT);
    }
    // Requires NumberOfTabs to be at least 1, since ShowTab reads tab 1 directly.
    ShowTab (1);
  }
  public void CreateCards (int LevelOfCard) {
    // Cards made here are always Normal rarity.
    Item ItemCard = new Item ("Card", ItemMainType.Card, Rarity.Normal);
    Card CardToCreate = new Card (LevelOfCard, ItemCard);
    ALLItemTypes ThisIsCard = new ALLItemTypes (ItemCard, CardToCreate, null, null, null);
    AddCardToInventory (ThisIsCard);
  }
  public void CreateANewTab (int NumberOfTab) {
    /* We reset the Positions List */
    ResetPosAndOccList (NumberOfTab);

    GameObject Go = GameObject.Instantiate (TabPrefab, TabsParent);
    Go.GetComponent<TabSelfer> ().TakeInfo (NumberOfTab);
    Tabs.Add (NumberOfTab, Go.GetComponent<Image> ());
    GameObject Go2 = GameObject.Instantiate (ItemsParentPrefab, ItemsParent);
    ItemsTabsAsParents.Add (NumberOfTab, Go2.transform);
    /* After we have finished, reset tab and show Main Tab */
    ShowTab (1);
  }
  private void ResetPosAndOccList (int NumberOfTab) {
    float Posx = X1Y1.position.x;
    float Posy = X1Y1.position.y;
    float differenceInX = X2Y1.position.x - X1Y1.position.x;
    float differenceInY = X1Y2.position.y - X1Y1.position.y;

    // Appends one tab's worth of slots (Rows * Columns = 15). Slots are indexed globally across
    // tabs, so with tabs built in order, tab n owns indexes (n - 1) * 15 to n * 15 - 1.
    for (int i = 0; i < MaxNumberOfItemsInOneTab; i++) {
      Vector2 PosToAdd = new Vector2 (Posx, Posy);
      Posx += differenceInX;
      // After every fifth slot, x returns to the first column and y moves down one row by the X1Y2
      // offset. For example, i = 4 ends row one and i = 5 starts row two.
      if ((i + 1) % Columns == 0) {
        Posx = X1Y1.position.x;
        Posy += differenceInY;
      }
      PositionsAndOccupation.Add (new CustomBoolIntVector2 (false, NumberOfTab, PosToAdd));
    }
  }
  public int HowManySlotsLeft (bool IsShowNoSpace, int NumberOfSlotsNeeded = 0) {
    // Counts free slots across all tabs, not just the shown one.
    int FreeSlots = PositionsAndOccupation.Count (c => !c.IsOccupied);
    if (IsShowNoSpace && FreeSlots < NumberOfSlotsNeeded) {
      UIManager.instance.ShowMessage (ErrorMessageBoxCallers.NoInventorySlotsLeft);
    }
    return FreeSlots;
  }
  /// <summary>
  /// For a stackable, any non-full stack with that name counts as room, whatever
  /// NumberOfSlotsNeeded is.
  /// </summary>
  public bool IsThereFreeSlots (bool IsShowNoSpace = false, int NumberOfSlotsNeeded = 1, bool IsStackable = false, string NameOfStackable = "") {
    if (IsStackable) {
      for (int j = 0; j < ListOfStackables.Count; j++) {
        if (ListOfStackables[j].TheItem.TheItem.ItemName == NameOfStackable && ListOfStackables[j].ItemStacks < CurrencyStackSize) {
          return true;
        }
      }
    }

    if (HowManySlotsLeft (IsShowNoSpace, NumberOfSlotsNeeded) < NumberOfSlotsNeeded) {
      return false;
    } else {
      return true;
    }
  }
  public bool AddCardToInventory (ALLItemTypes ItemToAdd, bool IsLoad = false) {
    ManagerOfTheGame.instance.CheckTutorials (TutorialMessages.CardDroping);
    // During load the card is already in player data and counted in PotionsStackSize, so only the
    // display is rebuilt.
    if (!IsLoad) {
      // PotionsStackSize is the card count per rarity and is capped at MaxNumberOfStacks.
      if (playerData.instance.PotionsStackSize[ItemToAdd.TheCard.ItemRarity] >= playerData.instance.MaxNumberOfStacks) {
        UIManager.instance.ShowMessage (ErrorMessageBoxCallers.NoCardStackSlotLeft);
        return false;
      }
      if (playerData.instance.SavedPotionsInventory.ContainsKey (ItemToAdd.TheCard.ItemRarity)) {
        playerData.instance.SavedPotionsInventory[ItemToAdd.TheCard.ItemRarity].Add (ItemToAdd);
      } else {
        playerData.instance.SavedPotionsInventory.Add (ItemToAdd.TheCard.ItemRarity, new List<ALLItemTypes> ());
        playerData.instance.SavedPotionsInventory[ItemToAdd.TheCard.ItemRarity].Add (ItemToAdd);
      }

      if (ItemToAdd.TheItem.ItemRarity == Rarity.Legendary) {
        playerData.instance.HowManyLegendaryGained++;
      }

      playerData.instance.PotionsStackSize[ItemToAdd.TheCard.ItemRarity]++;
    }

    // One display object per rarity shows the highest-level card. Later cards of equal or higher
    // level replace what it shows.
    if (!CardsAndIsOccupied[ItemToAdd.TheCard.ItemRarity]) {
      HighestCardLevel[ItemToAdd.TheCard.ItemRarity] = ItemToAdd.TheCard.CardLevel;
      CardsAndIsOccupied[ItemToAdd.TheCard.ItemRarity] = true;
      GameObject Go = GameObject.Instantiate (ItemGoPrefab, CardsParent[(int)ItemToAdd.TheCard.ItemRarity]);
      Go.transform.position = CardsParent[(int)ItemToAdd.TheCard.ItemRarity].transform.position;
      ItemSelfer iS = Go.GetComponent<ItemSelfer> ();
      iS.TakeInfo (ItemToAdd, 0, ItemHome.Inventory, false, null);
      CardsAndGos[ItemToAdd.TheCard.ItemRarity] = iS;
    } else {
      if (ItemToAdd.TheCard.CardLevel >= HighestCardLevel[ItemToAdd.TheCard.ItemRarity]) {
        // The display keeps the card's own index in the saved list; during load that need not be
        // the last one.
        CardsAndGos[ItemToAdd.TheCard.ItemRarity].ChangeItemInfo (ItemToAdd, playerData.instance.SavedPotionsInventory[ItemToAdd.TheCard.ItemRarity].IndexOf (ItemToAdd));
        HighestCardLevel[ItemToAdd.TheCard.ItemRarity] = ItemToAdd.TheCard.CardLevel;
      }
      CardsAndGos[ItemToAdd.TheCard.ItemRarity].ChangeStacks (playerData.instance.PotionsStackSize[ItemToAdd.TheCard.ItemRarity]);
    }
    AchievementManager.instance.CheckForAchievements ();
    return true;
  }
  /// <summary>
  /// Makes the same check as RemoveCardFromInventory without removing anything.
  /// </summary>
  public bool CanIUseCardEMERGENCYONLY (Rarity TheRarity, int TheIndex) {
    if (CardsAndGos[TheRarity] == null || playerData.instance.SavedPotionsInventory[TheRarity].Count <= TheIndex) {
      return false;
    }
    return true;
  }
  /// <summary>
  /// Returns true only when cards of this rarity remain. Both a rejected index and emptying the
  /// pile return false.
  /// </summary>
  public bool RemoveCardFromInventory (Rarity TheRarity, int TheIndex) {
    /*  Check is neccessary if not we may get an error for accessing the list. we could also use a try-catch but anyway this is not expensive.*/
    if (CardsAndGos[TheRarity] == null || playerData.instance.SavedPotionsInventory[TheRarity].Count <= TheIndex) {
      return false;
    }
    playerData.instance.PotionsStackSize[TheRarity]--;
    CardsAndGos[TheRarity].ChangeStacks (playerData.instance.PotionsStackSize[TheRarity]);
    playerData.instance.SavedPotionsInventory[TheRarity].RemoveAt (TheIndex);
    // When the pile empties, the count is forced to 0 and the display object is destroyed, so the
    // next card creates a new one.
    if (playerData.instance.SavedPotionsInventory[TheRarity].Count == 0 || playerData.instance.PotionsStackSize[TheRarity] <= 0) {
      playerData.instance.PotionsStackSize[TheRarity] = 0;
      CardsAndIsOccupied[TheRarity] = false;
      /*Destroy gameobject here*/
      CardsAndGos[TheRarity].DestroyItem ();
      return false;
    }
    // Picks the first card with the highest level. If every level is 0, the card at index 0 is
    // shown.
    int HighestCardLevel = 0;
    int IndexOfHighestCard = 0;
    for (int i = 0; i < playerData.instance.SavedPotionsInventory[TheRarity].Count; i++) {
      if (playerData.instance.SavedPotionsInventory[TheRarity][i].TheCard.CardLevel > HighestCardLevel) {
        HighestCardLevel = playerData.instance.SavedPotionsInventory[TheRarity][i].TheCard.CardLevel;
        IndexOfHighestCard = i;
      }
    }
    this.HighestCardLevel[TheRarity] = HighestCardLevel;
    CardsAndGos[TheRarity].ChangeItemInfo (playerData.instance.SavedPotionsInventory[TheRarity][IndexOfHighestCard], IndexOfHighestCard);
    return true;
  }
  public bool AddItemToInventory (ALLItemTypes ItemToAdd, bool IsNew = true, int TheSprite = -1,
    bool IsCalledFromLoad = false, int ItemIndex = -1) {
    // Loaded items are never flagged as new, and the saved data they come from is left unchanged.
    if (IsCalledFromLoad) {
      IsNew = false;
    }

    // A stackable joins the first stack with the same name that holds fewer than 99 before any new
    // slot is used. During load a unit joins only the stack at its own saved slot.
    if (ItemToAdd.TheItem.IsStackable) {
      for (int i = 0; i < ListOfStackables.Count; i++) {
        if (ListOfStackables[i].TheItem.TheItem.ItemName == ItemToAdd.TheItem.ItemName &&
          ListOfStackables[i].ItemStacks < CurrencyStackSize && (!IsCalledFromLoad || ListOfStackables[i].ItemNumberInInventory == ItemIndex)) {
          /*Add a stack*/
          ListOfStackables[i].ItemStacks++;
          Inventory[ListOfStackables[i].ItemNumberInInventory].TheGameObject.GetComponent<ItemSelfer> ().ChangeStacks (ListOfStackables[i].ItemStacks);
          // Only existing save entries are incremented, because during load the save already holds
          // the full stack size.
          if (!IsCalledFromLoad && playerData.instance.SavedMainInventory.ContainsKey (ListOfStackables[i].ItemNumberInInventory)) {
            playerData.instance.SavedMainInventory[ListOfStackables[i].ItemNumberInInventory].StackSize++;
          }
          return true;
        }
      }
    }

    /* We create a new instance*/
    int index = 0;
    if (ItemIndex == -1) {
      index = TakeIndexOfPos ();
      // TakeIndexOfPos returns 99999 when every slot is taken.
      if (index > PositionsAndOccupation.Count) {
        UIManager.instance.ShowMessage (ErrorMessageBoxCallers.NoInventorySlotsLeft);
        return false;
      }
    } else { // Called from load May Call from stack too.
      // A given index is marked occupied without checking, so callers must pass a slot that is
      // free or being replaced.
      index = ItemIndex;
      PositionsAndOccupation[ItemIndex].IsOccupied = true;
    }

    GameObject Go = GameObject.Instantiate (ItemGoPrefab, ItemsTabsAsParents[PositionsAndOccupation[index].TabNumber]);
    Go.transform.position = PositionsAndOccupation[index].aPos;

    CustomSpriteInt GotSprite = null;
    if (ItemToAdd.TheRelic != null) {
      GotSprite = GetSpriteRandomly (ItemToAdd.TheItem.ItemType, ItemToAdd.TheRelic.EQType, TheSprite);
    } else {
      // Chest is only a filler here, since GetSpriteRandomly reads the equipment type only for
      // relics.
      GotSprite = GetSpriteRandomly (ItemToAdd.TheItem.ItemType, EquipmentType.Chest, TheSprite);
    }

    /* ItemGo Is just for logic so we can destroy it when needed */
    Go.GetComponent<ItemSelfer> ().TakeInfo (ItemToAdd, index, ItemHome.Inventory, IsNew, GotSprite);
    CustomALLItemTypesAndGo ForAditionToInventory = new CustomALLItemTypesAndGo (ItemToAdd, Go);
    if (Inventory.ContainsKey (index)) {
      Inventory[index] = ForAditionToInventory;
    } else {
      Inventory.Add (index, ForAditionToInventory);
    }

    if (ItemToAdd.TheItem.IsStackable) {
      // A new stack starts at one unit and remembers its slot, so later merges update the right
      // object.
      ListOfStackables.Add (new CustomItemIntInt (ItemToAdd, 1, index));
    }
    if (AchievementManager.instance != null) {
      AchievementManager.instance.CheckForAchievements ();
    }

    if (!IsCalledFromLoad) {
      if (ItemToAdd.TheItem.ItemRarity == Rarity.Legendary && IsNew) {
        playerData.instance.HowManyLegendaryGained++;
      }
      if (playerData.instance.SavedMainInventory.ContainsKey (index)) {
        playerData.instance.SavedMainInventory[index] = new ItemsSaveData (ItemToAdd, 1, GotSprite.SId);
      } else {
        playerData.instance.SavedMainInventory.Add (index, new ItemsSaveData (ItemToAdd, 1, GotSprite.SId));
      }
    }
    return true;
  }
  /// <summary>
  /// Returns a null sprite with ID 0 for types other than Relic and World. Random.Range with ints
  /// excludes the upper bound, so a random ID always falls inside the array.
  /// </summary>
  public CustomSpriteInt GetSpriteRandomly (ItemMainType itemType, EquipmentType EQType, int SpriteID = -1) {
    Sprite sp = null;
    int SId = 0;
    if (itemType == ItemMainType.Relic) {
      if (SpriteID == -1) {
        SId = UnityEngine.Random.Range (0, RelicSprites[EQType].Length);
        sp = RelicSprites[EQType][SId];
      } else {
        SId = SpriteID;
        sp = RelicSprites[EQType][SpriteID];
      }
    } else if (itemType == ItemMainType.World) {
      if (SpriteID == -1) {
        SId = UnityEngine.Random.Range (0, WorldSprites.Length);
        sp = WorldSprites[SId];
      } else {
        SId = SpriteID;
        sp = WorldSprites[SpriteID];
      }
    }

    return new CustomSpriteInt (sp, SId);
  }

  /// <summary>
  /// Matches both name and slot, so other stacks of the same currency are untouched. Returns true
  /// only when the last unit was removed together with its slot.
  /// </summary>
  public bool ReduceStackableSize (int indexOfStackable, bool IsCalledFromLoad = false) {
    ALLItemTypes ThisItem = Inventory[indexOfStackable].TheItem;

    for (int i = 0; i < ListOfStackables.Count; i++) {
      if (ListOfStackables[i].TheItem.TheItem.ItemName == ThisItem.TheItem.ItemName &&
        ListOfStackables[i].ItemStacks > 1 && indexOfStackable == ListOfStackables[i].ItemNumberInInventory) {
        /*Remove a stack*/
        ListOfStackables[i].ItemStacks--;
        Inventory[ListOfStackables[i].ItemNumberInInventory].TheGameObject.GetComponent<ItemSelfer> ().ChangeStacks (ListOfStackables[i].ItemStacks);
        if (!IsCalledFromLoad && playerData.instance.SavedMainInventory.ContainsKey (ListOfStackables[i].ItemNumberInInventory)) {
          playerData.instance.SavedMainInventory[ListOfStackables[i].ItemNumberInInventory].StackSize--;
        }
        /* Since the item is not removed. we return false*/
        return false;
      } else if (ListOfStackables[i].TheItem.TheItem.ItemName == ThisItem.TheItem.ItemName &&
        ListOfStackables[i].ItemStacks <= 1 && indexOfStackable == ListOfStackables[i].ItemNumberInInventory) {
        RemoveItemFromInventory (Inventory[ListOfStackables[i].ItemNumberInInventory].TheGameObject.GetComponent<ItemSelfer> ().TheIndex);
        ListOfStackables.RemoveAt (i);
        // Since the item is removed we return true.
        return true;
      }
    }
    return false;
  }
  /// <summary>
  /// The slot must be a key in Inventory. Its position is freed before the object is destroyed.
  /// </summary>
  public void RemoveItemFromInventory (int indexOfItemRemoved, bool IsCalledFromLoad = false) {
    if (!IsCalledFromLoad && playerData.instance.SavedMainInventory.ContainsKey (indexOfItemRemoved)) {
      playerData.instance.SavedMainInventory.Remove (indexOfItemRemoved);
    }

    PositionsAndOccupation[indexOfItemRemoved].IsOccupied = false;
    Inventory[indexOfItemRemoved].TheGameObject.GetComponent<ItemSelfer> ().DestroyItem ();
    Inventory.Remove (indexOfItemRemoved);
  }
  private int TakeIndexOfPos () {
    // 99999 marks that no slot is free, and callers compare it against
    // PositionsAndOccupation.Count. A found slot is marked occupied here, so the caller owns it
    // even before anything is placed.
    int IndexOfFreePos = 99999;

    for (int i = 0; i < PositionsAndOccupation.Count; i++) {
      if (!PositionsAndOccupation[i].IsOccupied) {
        IndexOfFreePos = i;
        PositionsAndOccupation[i].IsOccupied = true;
        break;
      }
    }
    return IndexOfFreePos;
  }
  public bool EquipRelic (ALLItemTypes ItemToEquipd, int TheSprite, bool IsLoad = false, int TheSlot = -1) {
    EquipmentType EQType = ItemToEquipd.TheRelic.EQType;
    /* if we already have occupied the place, we unequip the old relic back to the inventory first, then we set the place as occupied again. */
    if (RelicsAndIsOccupied[EQType]) {
      // Moving the old relic back needs one free slot. If none is left, a message is shown and the
      // equip is refused.
      if (!IsThereFreeSlots (true, 1)) {
        return false;
      }
      RelicsAndGos[EQType].GetComponent<ItemSelfer> ().UnEquipAndAddToInv ();
    }

    RelicsAndIsOccupied[EQType] = true;

    GameObject Go = GameObject.Instantiate (ItemGoPrefab, RelicParent[(int)EQType]);
    Go.transform.position = RelicParent[(int)EQType].position;

    CustomSpriteInt GotSprite = GetSpriteRandomly (ItemMainType.Relic, ItemToEquipd.TheRelic.EQType, TheSprite);
    Go.GetComponent<ItemSelfer> ().TakeInfo (ItemToEquipd, (int)EQType, ItemHome.RelicInv, false, GotSprite);
    RelicsAndGos[EQType] = Go;

    AchievementManager.instance.CheckForAchievements ();
    /*  if the Load of the relic has been initiated by the Load function
    (LoadRelicsToRelicsInventory() ),
    we must not interact with the PlayerdData, because it will create duplicates.
    
    If the Load has not been initiated by the Load (called by user while system runs);
    the player had put the relic manualy to the inventory, and this method was called,
    and since it was called manualy, then we must add it to player Data. */
    if (!IsLoad) {
      // Saved by equipment type with a stack size of 1, so each type keeps at most one relic.
      if (playerData.instance.SavedEquipmentInventory.ContainsKey (EQType)) {
        playerData.instance.SavedEquipmentInventory[EQType] = new ItemsSaveData (ItemToEquipd, 1, GotSprite.SId);
      } else {
        playerData.instance.SavedEquipmentInventory.Add (EQType, new ItemsSaveData (ItemToEquipd, 1, GotSprite.SId));
      }
    }
    return true;
  }
  /// <summary>
  /// The parent index doubles as the EquipmentType value.
  /// </summary>
  public void UnEquipRelic (int WhichRelicParent, bool isLoad = false) {
    if (!isLoad) {
      playerData.instance.SavedEquipmentInventory.Remove ((EquipmentType)WhichRelicParent);
    }
    RelicsAndIsOccupied[(EquipmentType)WhichRelicParent] = false;
    RelicsAndGos[(EquipmentType)WhichRelicParent] = null;
  }
  public void ShowTab (int TabNumber) {
    foreach (int Key in ItemsTabsAsParents.Keys) {
      Tabs[Key].color = TabOriginalColor;
      ItemsTabsAsParents[Key].gameObject.SetActive (false);
    }
    Tabs[TabNumber].color = TabHighlightColor;
    ItemsTabsAsParents[TabNumber].gameObject.SetActive (true);
  }
  public void LoadItemsToMainInventory () {
    /* remove all item from main inventory (runtime)*/
    RemoveAllItemsFromMainInventory (true);
    // Passing true above keeps saved data intact so it can be replayed here.
    List<int> tempKeys = playerData.instance.SavedMainInventory.Keys.ToList ();
    foreach (int iterator in tempKeys) {
      ItemsSaveData toAdd = playerData.instance.SavedMainInventory[iterator];
      // Each saved unit is added one by one at its saved slot. The first creates the object, and
      // later stackable units merge into it.
      for (int i = 0; i < toAdd.StackSize; i++) {
        AddItemToInventory (toAdd.TheItem, false, toAdd.SpriteID, true, iterator);
      }
    }
  }
  public void LoadCardsToCardsInventory () {
    RemoveAllCardsFromCardsInventory (true);
    List<Rarity> tempKeys = playerData.instance.SavedPotionsInventory.Keys.ToList ();
    foreach (Rarity iterator in tempKeys) {
      // PotionsStackSize sets how many saved cards are replayed, so it must not exceed the list
      // length.
      for (int i = 0; i < playerData.instance.PotionsStackSize[iterator]; i++) {
        AddCardToInventory (playerData.instance.SavedPotionsInventory[iterator][i], true);
      }
    }
  }
  public void LoadRelicsToRelicsInventory () {
    RemoveAllRelicsFromRelicInventory (true);
    foreach (int iterator in playerData.instance.SavedEquipmentInventory.Keys.ToList ()) {
      ItemsSaveData item = playerData.instance.SavedEquipmentInventory[(EquipmentType)iterator];
      for (int i = 0; i < item.StackSize; i++) {
        EquipRelic (item.TheItem, item.SpriteID, true, iterator);
      }
    }
  }
  public void RemoveAllItemsFromMainInventory (bool IsLoading = false) {
    // Keys are copied because RemoveItemFromInventory removes them from Inventory during the loop.
    foreach (int iterator in Inventory.Keys.ToList ()) {
      RemoveItemFromInventory (iterator, IsLoading);
    }
    Inventory = new Dictionary<int, CustomALLItemTypesAndGo> ();
    ListOfStackables.Clear ();
    PositionsAndOccupation.Clear ();
    // Slots are rebuilt for every tab, so indexes restart from 0.
    for (int x = 1; x <= playerData.instance.NumberOfTabs; x++) {
      ResetPosAndOccList (x);
    }
  }

  public void RemoveAllRelicsFromRelicInventory (bool IsLoad = false) {
    foreach (int iterator in RelicsAndGos.Keys.ToList ()) {
      if (RelicsAndGos[(EquipmentType)iterator] != null) {
        RelicsAndGos[(EquipmentType)iterator].GetComponent<ItemSelfer> ().UnequipRelic (IsLoad, true);
      }
    }
  }
  public void RemoveAllCardsFromCardsInventory (bool IsLoad = false) {
    // Only the first four rarities are handled, so CardsParent needs at least four entries.
    for (int i = 0; i < 4; i++) {
      if (CardsAndGos[(Rarity)i] != null) {
        CardsAndGos[(Rarity)i].DestroyItem ();

      }
      if (!IsLoad) {
        if (playerData.instance.PotionsStackSize.ContainsKey ((Rarity)i)) {
          playerData.instance.PotionsStackSize[(Rarity)i] = 0;
        }
        if (playerData.instance.SavedPotionsInventory.ContainsKey ((Rarity)i)) {
          playerData.instance.SavedPotionsInventory[(Rarity)i].Clear ();
        }
      }
      CardsAndIsOccupied[(Rarity)i] = false;
      HighestCardLevel[(Rarity)i] = 0;
    }
  }
  public void RemoveAllExtraTabs () {
    // Both dictionaries are cleared first, because CreateANewTab adds the same tab numbers again
    // and Add would throw on a duplicate key.
    Tabs.Clear ();
    ItemsTabsAsParents.Clear ();

    /* removes all tabs and their item parents*/
    foreach (Transform item in TabsParent) {
      // Destroy takes effect at the end of the frame, so old and new tabs coexist until then.
      GameObject.Destroy (item.gameObject);
    }
    foreach (Transform item in ItemsParent) {
      GameObject.Destroy (item.gameObject);
    }
    /*the rest is same as AwakeMe*/
    for (int numOfT = 1; numOfT <= playerData.instance.NumberOfTabs; numOfT++) {
      CreateANewTab (numOfT);
    }
    ShowTab (1);
  }
  /// <summary>
  /// Static, so the map from global slot index to item is shared by every InventoryManager and
  /// outlives one instance.
  /// </summary>
  public static Dictionary<int, CustomALLItemTypesAndGo> Inventory = new Dictionary<int, CustomALLItemTypesAndGo> ();

  public void SortInventory () {
    /* sorts stacks first */
    SortStacks ();
    /* removes and repositions all the items back in line from the index 0 to last index TO PREVENT UNUSED INDEXES */
    List<int> OccupiedPositions = Inventory.Keys.ToList ();
    OccupiedPositions.Sort ();
    /*the list if all the positions from 0 to the last occupied position
     Key = position
     Value = amount of free spaces left till that position
    */
    Dictionary<int, int> EntireRangeOfIndexes = new Dictionary<int, int> ();
    /*the list of all free positions until the last occupied position*/
    List<int> FreePositions = new List<int> ();
    if (OccupiedPositions.Count == 0) {
      return;
    }
    /* sets  EntireRangeOfIndexes and FreePositions*/
    for (int i = 0; i < OccupiedPositions[OccupiedPositions.Count - 1] + 1; i++) {
      // Example: occupied slots 0, 2 and 5 give FreePositions 1, 3, 4 and EntireRangeOfIndexes
      // {0:0, 2:1, 5:3}. Pass 0 moves slot 5 into slot 1. After the decrement, slot 2 holds 0 and
      // slot 0 holds -1, so neither moves and the result is 0, 1, 2.
      if (OccupiedPositions.Contains (i)) {
        EntireRangeOfIndexes.Add (i, FreePositions.Count);
      } else {
        FreePositions.Add (i);
      }
    }
    /*Moving the last occupied positions into the free ones*/
    for (int i = 0; i < FreePositions.Count; i++) {
      // A value above zero means a free slot lies before this item, so moving it lowers its index.
      // Items with no free slot before them stay where they are.
      if ((OccupiedPositions.Count - i - 1) >= 0 && EntireRangeOfIndexes[OccupiedPositions[OccupiedPositions.Count - i - 1]] > 0) {
        ALLItemTypes LastItem = Inventory[OccupiedPositions[OccupiedPositions.Count - i - 1]].TheItem;
        if (!LastItem.TheItem.IsStackable) {
          int SpriteOfTheElement = Inventory[OccupiedPositions[OccupiedPositions.Count - i - 1]].TheGameObject.GetComponent<ItemSelfer> ().MySpriteID;
          // The item is added before its old slot is freed, so TakeIndexOfPos hands it the lowest
          // free slot. Passing its sprite ID keeps the same icon.
          AddItemToInventory (LastItem, false, SpriteOfTheElement);
          RemoveItemFromInventory (OccupiedPositions[OccupiedPositions.Count - i - 1]);
        } else {
          for (int j = 0; j < ListOfStackables.Count; j++) {
            if (ListOfStackables[j].ItemNumberInInventory == OccupiedPositions[OccupiedPositions.Count - i - 1]) {
              int NumberOfStacks = ListOfStackables[j].ItemStacks;
              // Reducing every unit frees the slot and drops the stack entry on the last one. The
              // re-adds then fill non-full stacks with the same name before taking the lowest free
              // slot.
              for (int y = 0; y < NumberOfStacks; y++) {
                ReduceStackableSize (ListOfStackables[j].ItemNumberInInventory);
              }
              for (int y = 0; y < NumberOfStacks; y++) {
                AddItemToInventory (LastItem);
              }
              break;
            }
          }
        }
        /* At the end of all We want to Sort, we decremen the numbers of keys in entire range to sort the next element.*/
        foreach (int Key in EntireRangeOfIndexes.Keys.ToList ()) {
          EntireRangeOfIndexes[Key]--;
        }
      }
    }
  }
  private void SortStacks () {
    for (int count = ListOfStackables.Count, i = 0; i < count; i++) {
      for (int j = i + 1; j < count; j++) {
        if (ListOfStackables[i].TheItem.TheItem.ItemName == ListOfStackables[j].TheItem.TheItem.ItemName) {
          // Units moved are min(99 - stacks of i, stacks of j). For example, stacks of 90 and 20
          // move 9 units and leave j at 11.
          int FreeSpaces = CurrencyStackSize - ListOfStackables[i].ItemStacks;
          if (FreeSpaces > ListOfStackables[j].ItemStacks) {
            FreeSpaces = ListOfStackables[j].ItemStacks;
          }
          for (int k = 0; k < FreeSpaces; k++) {
            // Each unit is added before it is taken from j, and the add goes to the first non-full
            // stack of that name in the list.
            AddItemToInventory (ListOfStackables[j].TheItem);
            if (ReduceStackableSize (ListOfStackables[j].ItemNumberInInventory)) {
              // True means j's last unit was taken and its entry removed from ListOfStackables, so
              // the loop bound shrinks to match the list and the next stack, now at j, is visited.
              count--;
              j--;
            }
          }
          if (ListOfStackables[i].ItemStacks >= CurrencyStackSize) {
            break;
          }
        }
      }
    }
  }
  public void UseAllCards () {
    double TotalHeroDMGdealt = 0;
    double TotalClickDMGdealt = 0;
    playerData pa = playerData.instance;
    // Returns early when no rarity has ever been saved; otherwise rarities 0 to 3 are summed.
    if (pa.SavedPotionsInventory.Count == 0) { return; }

    for (int i = 0; i < 4; i++) {
      Rarity rity = ((Rarity)i);
      /*if dictionary contains this potion as a Key, otherwise skip this iteration*/
      if (pa.SavedPotionsInventory.ContainsKey (rity)) {
        for (int j = pa.SavedPotionsInventory[rity].Count - 1; j >= 0; j--) {
          /* we summ all potions damage for click and for hero*/
          TotalClickDMGdealt += pa.SavedPotionsInventory[rity][j].TheCard.CardClickDamage;
          TotalHeroDMGdealt += pa.SavedPotionsInventory[rity][j].TheCard.CardHeroDamage;
          pa.HowManyPotionUsed++;
        }
        // Each used rarity is reset to empty here, and the saved lists are cleared all at once
        // below.
        pa.PotionsStackSize[rity] = 0;
        HighestCardLevel[rity] = 0;
        CardsAndIsOccupied[rity] = false;
        if (CardsAndGos[rity] != null) {
          CardsAndGos[rity].DestroyItem ();
        }
      }
    }
    pa.SavedPotionsInventory.Clear ();
    AchievementManager.instance.CheckForAchievements ();
    /* we call the flat damage coroutines with the summed damage */
    PlayerManager.instance.StartCoroutine ("FlatHeroDamage", new CustomDoubleBool (TotalHeroDMGdealt, true));
    // Like the call above, this coroutine is started by method name, so renaming it in
    // PlayerManager breaks the call without a compile error.
    PlayerManager.instance.StartCoroutine ("FlatClickDamage", new CustomDoubleBool (TotalClickDMGdealt, true));
  }
  public void SellAllEquipmentInInvertory () {
    SoundManager.instance.UnleashShopBuySoundEffect (false);
    SoundManager.instance.UnleashShopBuySoundEffect (false);
    SoundManager.instance.UnleashShopBuySoundEffect (false);
    /* Sells all equipmt in inventory */
    List<int> Keys = Inventory.Keys.ToList ();
    foreach (int key in Keys) {
      /* Checks if relic exists and sells it*/
      if (Inventory[key].TheItem.TheRelic != null) {
        // Only relics are sold; other items stay in place.
        Inventory[key].TheGameObject.GetComponent<ItemSelfer> ().SellThisItem ();
      }
    }
  }
  private void Update () {
    /* Shortcut: A uses all cards */
    if (Input.GetKeyDown (KeyCode.A)) {
      UseAllCards ();
    }
  }
}
/* Classes Declarations and Serialization/Dezerialization variables for SaveData */
#region Classes
public class CustomSpriteInt {
  public Sprite TheSprite;
  public int SId;
  public CustomSpriteInt (Sprite sp, int id) {
    TheSprite = sp;
    SId = id;
  }
}
/* The Class for use in Inventory (Dictionary)
  TheItem:ALLItemTypes Item of the type we will retrieve if we look at item
  TheGameObject:GameObject
 */
public class CustomALLItemTypesAndGo {
  public ALLItemTypes TheItem;
  public GameObject TheGameObject;
  public CustomALLItemTypesAndGo (ALLItemTypes item, GameObject go) {
    TheItem = item;
    TheGameObject = go;
  }
}
/* Class is made for use in checking potions,currencies and items which are stacked.
  TheItem: ALLItemTypes item which is stacked
  ItemStack: An integer which increments each time a similar item appears
  ItemNumberInInventory: shows at which place this item was located in order to change info at diffenrent place
*/
public class CustomItemIntInt {
  public ALLItemTypes TheItem;
  public int ItemStacks;
  public int ItemNumberInInventory;
  public CustomItemIntInt (ALLItemTypes item, int itemStacks, int itemNumber) {
    TheItem = item;
    ItemStacks = itemStacks;
    ItemNumberInInventory = itemNumber;
  }
}
/* A class to hold if some position which represents a place the user
  cab put items in is used, then the position, to reuse its place, and the tab number
  so that the item is placed under the parent of its tab
*/
public class CustomBoolIntVector2 {
  public bool IsOccupied;
  /// <summary>
  /// World position derived from the X1Y1, X2Y1 and X1Y2 grid corners.
  /// </summary>
  public Vector2 aPos;
  public int TabNumber;
  public CustomBoolIntVector2 (bool occ, int tab, Vector2 pos) {
    IsOccupied = occ;
    TabNumber = tab;
    aPos = pos;
  }
}
/* A Class which holds Information about all ItemTypes the player can ever possess in his inventory
 This Class is serialized because it is saved locally.
  TheItem: item which holds main variables for an item
  TheCard: if it is a card, this also has a value
  TheCurrency: if this is a currency this also has a value
  TheRelic: if this is a relic this also has a value
  TheWorld: if this is a world this also has a value
*/
[System.Serializable]
public class ALLItemTypes {
  /// <summary>
  /// TheItem is always set. Of the rest, only the member for the item's type is non-null, and
  /// TheRelic != null is how relics are told apart.
  /// </summary>
  public Item TheItem;
  public Card TheCard;
  public Currency TheCurrency;
  public Relic TheRelic;
  public World TheWorld;
  public ALLItemTypes (Item item, Card card, Currency currency, Relic relic, World world) {
    TheItem = item;
    TheCard = card;
    TheCurrency = currency;
    TheRelic = relic;
    TheWorld = world;
  }
}
/* a class who contains:
  TheItem: ALLItemTypes item itself together with all its properties
  StackSize: How many are stacked in this place, especialy usefull for Currencies*/
[System.Serializable]
public class ItemsSaveData {
  public ALLItemTypes TheItem;
  public int StackSize;
  /// <summary>
  /// Stored so a reload shows the same randomly chosen icon.
  /// </summary>
  public int SpriteID;
  public ItemsSaveData (ALLItemTypes theItem, int stacks, int spriteID) {
    TheItem = theItem;
    StackSize = stacks;
    SpriteID = spriteID;
  }
}

#endregion Classes
