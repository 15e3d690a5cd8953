/*
 * Drives a timed casting bar. Update adds frame time until Cooldown is reached, filling CastingBar
 * as it goes, then makes the button interactable. DoCastingResult grants the reward for the
 * CastingFunctions value stored in playerData.instance. It then draws the next value by weighted
 * random and restarts the bar with a label for that value. Rewards go through the EnemySelfer on
 * the object named Enemy, except gold, which goes through PlayerManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class CastingManager : MonoBehaviour {
    public Image CastingBar;
    public Button CastingButton;
    public TextMeshProUGUI CastingText;
    private float TimerForCasting;
    private float Cooldown;
    private float Percentage;
    private EnemySelfer AccES;
    bool IsCasting = true;
    void Start() {
        AccES = GameObject.Find("Enemy").GetComponent<EnemySelfer>();
        ChangeCooldownBecauseOfCastSpeed();
        StartCasting();
    }
    /// <summary>
    /// Doesn't reset the timer, so a bar in progress just rescales its fill on the next frame
    /// against the new Cooldown.
    /// </summary>
    public void ChangeCooldownBecauseOfCastSpeed() {
        if (playerData.instance.Tree_IsReduceCastingCooldown == true) {
            Cooldown = 10;
        } else {
            Cooldown = DatabaseManager.CastingCoolDown;
        }
    }
    public void StartCasting() {
        CastingButton.interactable = false;
        TimerForCasting = 0;
        CastingBar.fillAmount = 0;
        Percentage = 0;
        // Labels the button with the reward that is already chosen. A value with no branch here
        // keeps the previous label.
        if(playerData.instance.CurrentCastingFunction == CastingFunctions.Damage) {
            CastingText.text = "10x Damage";
        }
        else if(playerData.instance.CurrentCastingFunction == CastingFunctions.Potion) {
            CastingText.text = "+2 Potions";
        }
        else if (playerData.instance.CurrentCastingFunction == CastingFunctions.Equipment) {
            CastingText.text = "+1 Equipment";
        }
        else if (playerData.instance.CurrentCastingFunction == CastingFunctions.Book) {
            CastingText.text = "+1 Book";
        }
        else if (playerData.instance.CurrentCastingFunction == CastingFunctions.World) {
            CastingText.text = "+1 Dungeon";
        }
        else if (playerData.instance.CurrentCastingFunction == CastingFunctions.Gold) {
            CastingText.text = "+5 Gold";
        }
        IsCasting = true;
    }
    /// <summary>
    /// Weighted draw. It sums every rate in CastingDropRate, picks a random value from 1 to that
    /// sum, and walks indices from 0 until the running sum reaches it. Example: rates 50, 30, 20
    /// sum to 100, and a draw of 65 passes 50 and stops at 80, index 1, Potion. The loop assumes
    /// the keys are the enum values 0 through Count-1.
    /// </summary>
    CastingFunctions PickRandomFunction() {
        CastingFunctions Result = CastingFunctions.Damage;
        float sum = 0;
        float Summation = 0;
        foreach (CastingFunctions AccKey in playerData.instance.CastingDropRate.Keys) {
            Summation += playerData.instance.CastingDropRate[AccKey];

        }
        var playerAccess = playerData.instance;
        float RandomValue = Random.Range(1f, Summation);
        for (int i = 0; i < playerAccess.CastingDropRate.Count; i++) {
            sum += playerAccess.CastingDropRate[(CastingFunctions)i];
            if (RandomValue <= sum) {
                if (i == 0) {
                    Result = CastingFunctions.Damage;
                } else if (i == 1) {
                    Result = CastingFunctions.Potion;
                } else if (i == 2 && playerAccess.EnemiesMaxReachedLevel >= playerAccess.EquipmentUnlockLevel) {
                    Result = CastingFunctions.Equipment;
                } else if (i == 3 && playerAccess.EnemiesMaxReachedLevel >= playerAccess.BookUnlockLevel) {
                    Result = CastingFunctions.Book;
                } else if (i == 4 && playerAccess.EnemiesMaxReachedLevel >= playerAccess.DungeonUnlockLevel) {
                    Result = CastingFunctions.World;
                } else if (i == 5 && playerAccess.EnemiesMaxReachedLevel >= playerAccess.EquipmentUnlockLevel) {
                    Result = CastingFunctions.Gold;
                } else {
                    Result = CastingFunctions.Damage;
                }
                break;
            }
        }
        return Result;
    }
    void DoCast() {
        if (IsCasting == true) {
            TimerForCasting += Time.deltaTime;
            // FinishCasting clears IsCasting, so ticking stops after this frame. The fill below is
            // still written and clamped to 1.
            if (TimerForCasting >= Cooldown) {
                FinishCasting();
            }
            // Example: Cooldown 10 and a timer of 2.5 give a fill of 0.25.
            Percentage = TimerForCasting / Cooldown;
            if (Percentage > 1.0f)
                Percentage = 1.0f;
            CastingBar.fillAmount = Percentage;
        }
    }
    void FinishCasting () {
        IsCasting = false;
        CastingButton.interactable = true;
    }
    public void AssignCastingFunction () {
        playerData.instance.CurrentCastingFunction = PickRandomFunction();
    }
    /// <summary>
    /// Order matters. The reward uses the stored function before AssignCastingFunction replaces it,
    /// and StartCasting then labels the new one.
    /// </summary>
    public void DoCastingResult () {
        GivePlayerReward();
        AssignCastingFunction();
        StartCasting();
    }
    void GivePlayerReward () {
        CastingFunctions what = playerData.instance.CurrentCastingFunction;
        if(what == CastingFunctions.Damage) {
            // Deals ten times the current hero damage in one hit.
            AccES.TakeDamage(10d * playerData.instance.PlayerTotalHeroDamage, true);
        }else if(what == CastingFunctions.Potion) {
            // Called twice to give the two potions the label promises.
            AccES.DropPotion(false, 0, true);
            AccES.DropPotion(false, 0, true);
        } else if(what == CastingFunctions.Equipment) {
            AccES.DropEquipment(false, 0);
        } else if (what == CastingFunctions.Book) {
            AccES.DropBook(-1);
        } else if (what == CastingFunctions.World) {
            AccES.DropDungeon(false, 0);
        } else if (what == CastingFunctions.Gold) {
            PlayerManager.instance.ChangeGold(5);
        }
    }
    // Update is called once per frame
    void Update() {
        DoCast();
    }
}
