/// <summary>
/// Who asks UIManager.ShowMessage for a message box; each has its own sentence.
/// </summary>
public enum ErrorMessageBoxCallers { NoEnoughScrap, NoInventorySlotsLeft, NoCardStackSlotLeft, CurrentlyInWorld, ItemIsAlreadySameRarity }
