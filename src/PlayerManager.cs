/*
 * Applies the player's progression and stat changes to the shared playerData singleton, then asks
 * UIManager to redraw. Knowledge experience levels up with carry-over, and gold is clamped to a
 * range. Each stat has a coroutine that takes a value-plus-add/remove wrapper, updates a raw total
 * and an effective capped value, and triggers any dependent recalculation. The coroutines are
 * started by name string, so their method names are part of the contract with callers such as
 * ResetManager and the tree points. AwakeMe must run first to set the singleton and cache the
 * managers the other methods use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;
using System;

public class PlayerManager : MonoBehaviour {

    /// <summary>
    /// Set by the first AwakeMe call. A later instance that calls AwakeMe returns early and leaves
    /// this pointing at the first one.
    /// </summary>
    public static PlayerManager instance = null;

    /// <summary>
    /// Cached from the other singletons in AssignInstances. The gold, knowledge and stat methods
    /// dereference these, so they must be assigned before any such call.
    /// </summary>
    UIManager UIInstance;
    playerData PDInstance;

    public FloatingNumbersManager AccFNM;
    public PlayerController AccPC;
    public EnemySelfer AccES;

    InventoryManager AccIM;
    ShopManager AccSM;
    /// <summary>
    /// Found by GameObject name in AwakeMe; CastSpeed needs it to rescale spell cooldowns.
    /// </summary>
    CastingManager AccCM;

    public void AwakeMe()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            return;
        }

        AssignInstances();
        AccIM = GameObject.Find("InventoryManager").GetComponent<InventoryManager>();
        AccSM = GameObject.Find("ShopManager").GetComponent<ShopManager>();
        AccCM = GameObject.Find("CastingManager").GetComponent<CastingManager>(); //Magic spell Code

    }

    /// <summary>
    /// Fills only fields that are still null, so running it again keeps existing references. If
    /// playerData.instance is not set yet at this point, ForceAssigningPlayerData can assign it
    /// later.
    /// </summary>
    private void AssignInstances()
    {
        if (PDInstance == null)
        {
            PDInstance = playerData.instance;
        }

        if(UIInstance == null)
        {
            UIInstance = UIManager.instance;
        }
    }

    /// <summary>
    /// Overwrites PDInstance unconditionally, unlike AssignInstances, so it picks up a replaced
    /// playerData.instance.
    /// </summary>
    public void ForceAssigningPlayerData()
    {
        PDInstance = playerData.instance;
    }

    /// <summary>
    /// Adds experience and levels up when the total reaches the threshold, passing the overflow
    /// into a recursive call. Example: threshold 100, current 90 and gain 30 give 120, so the carry
    /// is 20, current becomes 0 and the level rises. The new threshold is fetched, then the call
    /// with 20 repeats the check against it.
    /// </summary>
    public void KnowledgeManager(float ExpToGain)
    {

        PDInstance.CurrentKnowledgeExp += ExpToGain;

        if (PDInstance.CurrentKnowledgeExp >= PDInstance.KnowledgeExpToReachLevel)
        {
            float CarryExpForTheNext = PDInstance.CurrentKnowledgeExp - PDInstance.KnowledgeExpToReachLevel;
            PDInstance.CurrentKnowledgeExp = 0;
            PDInstance.KnowledgeLevel++;

            // The new threshold is looked up for KnowledgeLevel + 1, the level after the one just
            // reached.
            PDInstance.KnowledgeExpToReachLevel = DatabaseManager.KnowledgeExpNeededToGoLevel(PDInstance.KnowledgeLevel + 1);

            // A gain that lands exactly on the threshold leaves a carry of 0, so no recursive call
            // is made and the new level starts empty.
            if (CarryExpForTheNext > 0)
            {
                KnowledgeManager(CarryExpForTheNext);
            }

        }

        // Runs once per recursion depth, so a multi-level gain refreshes the knowledge UI several
        // times, innermost call first.
        UIInstance.KnowledgeManager();

    }

	/// <summary>
	/// Applies a signed change and clamps the result to 0..DatabaseManager.MaxScrap. For example,
	/// 50 gold with Amount -80 ends at 0 instead of -30. Achievements are checked only when their
	/// manager exists.
	/// </summary>
	public void ChangeGold(int Amount){
		PDInstance.PlayerGold += Amount;

        if (PDInstance.PlayerGold < 0) {
            PDInstance.PlayerGold = 0;
        }
        else if(PDInstance.PlayerGold > DatabaseManager.MaxScrap)
        {
            PDInstance.PlayerGold = DatabaseManager.MaxScrap;
        }

		UIInstance.ScrapManager();
        if (AchievementManager.instance != null)
        {
            AchievementManager.instance.CheckForAchievements();
        }
	}

    /// <summary>
    /// With IsSpendAlso false this is a pure check, with no side effects and no message. With it
    /// true, the amount is deducted through ChangeGold on success, and the not-enough-scrap message
    /// is shown on failure.
    /// </summary>
    public bool IsHaveEnoughScrapToSpend(int AmountNeeded,bool IsSpendAlso = false)
    {
        if (IsSpendAlso == false) {

            if (PDInstance.PlayerGold >= AmountNeeded) {
                return true;
            }
            else
            {
                return false;
            }

        }

        if (PDInstance.PlayerGold >= AmountNeeded) {
            ChangeGold(-AmountNeeded);
            return true;
        }
        else {
            UIInstance.ShowMessage(ErrorMessageBoxCallers.NoEnoughScrap);
            return false;
        }
        
    }

    /// <summary>
    /// Zeroes scalar fields only; the DamageMulti list keeps its entries.
    /// </summary>
    public void MakePlayerStatsZEROES() //To use before giving the new one
    {
        PDInstance.FlatHeroDamage = 0;
        PDInstance.PlayerTotalHeroDamage = 0;

        PDInstance.FlatClickDamage = 0;
        PDInstance.PlayerTotalClickDamage = 0;

        PDInstance.FlatPlayerAttackSpeed = 0;
        PDInstance.PlayerAttackSpeed = 0;

        PDInstance.PlayerCriticalChance = 0;
        PDInstance.PlayerTotalCriticalChance = 0;

        PDInstance.PlayerCriticalMulti = 0;
        PDInstance.PlayerTotalCriticalMulti = 0;

        PDInstance.GoldFromSaleIncreases = 0;
        PDInstance.TotalGoldFromSaleIncreases = 0;

        PDInstance.RarityIncreases = 0;
        PDInstance.TotalRarityIncreases = 0;

        PDInstance.DamageAdditive = 0;

        PDInstance.PlayerAttackSpeedAddi = 0;

        PDInstance.CastSpeed = 0;
        PDInstance.TotalCastSpeed = 0;
    }

    /// <summary>
    /// Each call passes a zero with add set to true. That changes no stored sum but reruns that
    /// stat's clamping, derived totals and UI refresh. Unity runs a started coroutine up to its
    /// first yield immediately, so the values are updated by the time this returns. CastSpeed is
    /// not included in this list.
    /// </summary>
    public void GiveAllStatsAZeroStatJusToRefreshThem()
    {
        StartCoroutine("FlatHeroDamage",new CustomDoubleBool(0,true));
        StartCoroutine("FlatClickDamage",new CustomDoubleBool(0,true));

        StartCoroutine("MultiDamage",new CustomFloatBool(0, true));
        StartCoroutine("AddiDamage",new CustomFloatBool(0, true));

        StartCoroutine("CriticalChance",new CustomFloatBool(0, true));
        StartCoroutine("CriticalMulti",new CustomFloatBool(0, true));

        StartCoroutine("AttackSpeed",new CustomFloatBool(0,true));

        StartCoroutine("GoldFind",new CustomFloatBool(0,true));
        StartCoroutine("RarityFind",new CustomFloatBool(0,true));
    }

	/// <summary>
	/// Adds or removes one damage modifier, then recomputes both totals from scratch. Raw and Click
	/// use the double argument, Multi and Addi use the float, and the other argument is ignored.
	/// </summary>
	void DamageCalculator(float FAmount,double DAmount,StatModifier SM,bool IsToAdd){

		if(IsToAdd){//To Add
			if(SM == StatModifier.Raw){
				PDInstance.FlatHeroDamage += DAmount;
			}else if(SM == StatModifier.Click){
				PDInstance.FlatClickDamage += DAmount;
			}else if(SM == StatModifier.Multi){
				PDInstance.DamageMulti.Add(FAmount);
			}else if(SM == StatModifier.Addi){
				PDInstance.DamageAdditive += FAmount;
			}
		}else{//To Remove
			if(SM == StatModifier.Raw){
				PDInstance.FlatHeroDamage -= DAmount;
			}else if(SM == StatModifier.Click){
				PDInstance.FlatClickDamage -= DAmount;
			}else if(SM == StatModifier.Multi && PDInstance.DamageMulti.Contains(FAmount)){
				PDInstance.DamageMulti.Remove(FAmount);
			}else if(SM == StatModifier.Addi){
				PDInstance.DamageAdditive -= FAmount;
			}
		}

		//CALCULATIONS
		float Additive = 1 + (PDInstance.DamageAdditive / 100);
		// Additive stacks linearly as a percent and is floored at 0.1. Example: DamageAdditive -95
		// gives 0.05, which is raised to 0.1.
		if(Additive <= 0){Additive = 0.1f;}
		float Multi = 1;
		// Each multiplier compounds: entries 20 and 50 give 1.2 * 1.5 = 1.8.
		for(int i = 0;i < PDInstance.DamageMulti.Count;i++){
			Multi *= 1 + (PDInstance.DamageMulti[i] / 100);
		}
		if(PDInstance.DamageMulti.Count <= 0){Multi = 1;}

		// Flat damages never drop below the starting values, which also turns any zero or negative
		// result of a removal into the starting value.
		if(PDInstance.FlatHeroDamage < PDInstance.StartingPlayerHeroDamage){
			PDInstance.FlatHeroDamage = PDInstance.StartingPlayerHeroDamage;
		}
		if(PDInstance.FlatClickDamage < PDInstance.StartingPlayerClickDamage){
			PDInstance.FlatClickDamage = PDInstance.StartingPlayerClickDamage;
		}

		// Example: flat hero damage 10, DamageAdditive 50 and multipliers 20 and 50 give 10 * 1.5
		// * 1.8 = 27.
		double NewHeroDamage = PDInstance.FlatHeroDamage * Additive * Multi;
		double NewClickDamage = PDInstance.FlatClickDamage * Additive * Multi;

		// The combined factor, 2.7 in the example above, is saved alongside both totals.
		PDInstance.PlayerTotalDamageMultiplier = Additive * Multi;
		PDInstance.PlayerTotalHeroDamage = NewHeroDamage;
		PDInstance.PlayerTotalClickDamage = NewClickDamage;
	}

	//STATS!!!

	///FLAT DAMAGE!
	public IEnumerator FlatHeroDamage(CustomDoubleBool ValueAndIsAdd)
	{
		// Started by name with a CustomDoubleBool. The UI refresh follows the recalculation, so
		// the details panel shows the new totals.
		DamageCalculator(0,ValueAndIsAdd.TheDouble,StatModifier.Raw,ValueAndIsAdd.TheBool);

		UIInstance.RefreshDetailsStats();
		yield return null;
	}

	public IEnumerator FlatClickDamage(CustomDoubleBool ValueAndIsAdd)
	{
		DamageCalculator(0,ValueAndIsAdd.TheDouble,StatModifier.Click,ValueAndIsAdd.TheBool);

		UIInstance.RefreshDetailsStats();
		yield return null;
	}

	///MULTIPLIER DAMAGE & ADDITIVE!
	public IEnumerator MultiDamage(CustomFloatBool ValueAndIsAdd)
	{
		// Multiplier and additive changes go through the same calculator, so either one also
		// rescales the hero and click totals.
		DamageCalculator(ValueAndIsAdd.TheFloat,0,StatModifier.Multi,ValueAndIsAdd.TheBool);

		UIInstance.RefreshDetailsStats();
		yield return null;
	}

	public IEnumerator AddiDamage(CustomFloatBool ValueAndIsAdd)
	{
		DamageCalculator(ValueAndIsAdd.TheFloat,0,StatModifier.Addi,ValueAndIsAdd.TheBool);

		UIInstance.RefreshDetailsStats();
		yield return null;
	}

		//ATTACK SPEED -AND- SPELL COOLDOWNS
		public IEnumerator CastSpeed(CustomFloatBool ValueAndIsAdd){
			// TotalCastSpeed holds the uncapped sum, and CastSpeed is the effective value, capped
			// at DatabaseManager.MaxCastSpeed below. A removal that drops the total below 1 resets
			// both to 1.
			if(ValueAndIsAdd.TheBool){ //Is True
				PDInstance.CastSpeed += ValueAndIsAdd.TheFloat;
				PDInstance.TotalCastSpeed += ValueAndIsAdd.TheFloat;
			}else{
				PDInstance.CastSpeed -= ValueAndIsAdd.TheFloat;
				PDInstance.TotalCastSpeed -= ValueAndIsAdd.TheFloat;

				if(PDInstance.TotalCastSpeed < 1){
					PDInstance.CastSpeed = 1;
					PDInstance.TotalCastSpeed = 1;
				}
			}

			// Example: if MaxCastSpeed were 300 and the total 350, CastSpeed becomes 300 while
			// TotalCastSpeed keeps 350. Removing 50 later then leaves CastSpeed at 300.
			if(PDInstance.TotalCastSpeed > DatabaseManager.MaxCastSpeed){
				PDInstance.CastSpeed = DatabaseManager.MaxCastSpeed;
			}else{
				PDInstance.CastSpeed = PDInstance.TotalCastSpeed; 
			}

            // Needs AccCM from AwakeMe. Cooldowns are rescaled only after CastSpeed is final.
            AccCM.ChangeCooldownBecauseOfCastSpeed();

			UIManager.instance.RefreshDetailsStats();
			yield return null;
		}

		//CRITICAL CHANCE AND MULTIPLIER
		public IEnumerator CriticalChance(CustomFloatBool ValueAndIsAdd)
		{
			// Same total/effective split as CastSpeed, but the floor on removal is 0 and the cap
			// is DatabaseManager.MaxCritChance.
			if(ValueAndIsAdd.TheBool){ //Is True
				PDInstance.PlayerCriticalChance += ValueAndIsAdd.TheFloat;
				PDInstance.PlayerTotalCriticalChance += ValueAndIsAdd.TheFloat;
			}else{
				PDInstance.PlayerCriticalChance -= ValueAndIsAdd.TheFloat;
				PDInstance.PlayerTotalCriticalChance -= ValueAndIsAdd.TheFloat;

				if(PDInstance.PlayerTotalCriticalChance < 0){
					PDInstance.PlayerCriticalChance = 0;
					PDInstance.PlayerTotalCriticalChance = 0;
				}
			}

			if(PDInstance.PlayerTotalCriticalChance > DatabaseManager.MaxCritChance){
				PDInstance.PlayerCriticalChance = DatabaseManager.MaxCritChance;
			}else{
				PDInstance.PlayerCriticalChance = PDInstance.PlayerTotalCriticalChance;
			}

			UIManager.instance.RefreshDetailsStats();
			yield return null;
		}

		/// <summary>
		/// Same pattern again, with floor 0 and cap DatabaseManager.MaxCritMulti.
		/// </summary>
		public IEnumerator CriticalMulti(CustomFloatBool ValueAndIsAdd){
			if(ValueAndIsAdd.TheBool){ //Is True
				PDInstance.PlayerCriticalMulti += ValueAndIsAdd.TheFloat;
				PDInstance.PlayerTotalCriticalMulti += ValueAndIsAdd.TheFloat;
			}else{
				PDInstance.PlayerCriticalMulti -= ValueAndIsAdd.TheFloat;
				PDInstance.PlayerTotalCriticalMulti -= ValueAndIsAdd.TheFloat;

				if(PDInstance.PlayerTotalCriticalMulti < 0){
					PDInstance.PlayerCriticalMulti = 0;
					PDInstance.PlayerTotalCriticalMulti = 0;
				}
			}

			if(PDInstance.PlayerTotalCriticalMulti > DatabaseManager.MaxCritMulti){
				PDInstance.PlayerCriticalMulti = DatabaseManager.MaxCritMulti;
			}else{
				PDInstance.PlayerCriticalMulti = PDInstance.PlayerTotalCriticalMulti;
			}

			UIManager.instance.RefreshDetailsStats();
			yield return null;
		}

		//ATTACK SPEED:
		public IEnumerator AttackSpeed(CustomFloatBool ValueAndIsAdd)
		{
			// A removal becomes a negative addition. ValueAndIsAdd is a class, so the caller's
			// object is negated too.
			if(!ValueAndIsAdd.TheBool){ //Is False
				ValueAndIsAdd.TheFloat *= -1;
			}

			PDInstance.PlayerAttackSpeedAddi += ValueAndIsAdd.TheFloat;

			// A percent bonus applied to the flat speed, floored at 0.1 like damage. Example: flat
			// 150 with bonus 20 gives 1.2 * 150 = 180.
			float Additive = 1 + (PDInstance.PlayerAttackSpeedAddi / 100);
			if(Additive <= 0){Additive = 0.1f;}

			PDInstance.PlayerAttackSpeed = Additive * PDInstance.FlatPlayerAttackSpeed;

			// Speeds are stored scaled by 100, so the cap is compared against MaxAttackSpeed *
			// 100.
			if(PDInstance.PlayerAttackSpeed > DatabaseManager.MaxAttackSpeed * 100){
				PDInstance.PlayerAttackSpeed = DatabaseManager.MaxAttackSpeed * 100;
			}
				
			// PlayerController is told after the value is final, then the panel is refreshed.
			AccPC.ChangeAttackSpeedOfAttack();
			UIManager.instance.RefreshDetailsStats();

			yield return null;
		}

		/// <summary>
		/// Changes the base speed, then reruns AttackSpeed with zero to reapply the percent bonus
		/// and the cap. A result at or below 0 is replaced by 100.
		/// </summary>
		public IEnumerator AttackSpeedFlat(CustomFloatBool ValueAndIsAdd)
		{
			if(!ValueAndIsAdd.TheBool){ //Is False
				ValueAndIsAdd.TheFloat *= -1;
			}

			PDInstance.FlatPlayerAttackSpeed += ValueAndIsAdd.TheFloat;
			if(PDInstance.FlatPlayerAttackSpeed <= 0){
				PDInstance.FlatPlayerAttackSpeed = 100;
			}

			// Started by name, so this nested AttackSpeed runs to its yield before this coroutine
			// continues.
			StartCoroutine("AttackSpeed",new CustomFloatBool(0,true));

			yield return null;
		}

		//GOLD FIND AND RARITY FIND
		public IEnumerator GoldFind(CustomFloatBool ValueAndIsAdd){
			// Gold find uses the same total/effective pattern: floor 0 on removal and cap
			// DatabaseManager.MaxGoldFind.
			if(ValueAndIsAdd.TheBool){ //Is True
				PDInstance.GoldFromSaleIncreases += ValueAndIsAdd.TheFloat;
				PDInstance.TotalGoldFromSaleIncreases += ValueAndIsAdd.TheFloat;
			}else{
				PDInstance.GoldFromSaleIncreases -= ValueAndIsAdd.TheFloat;
				PDInstance.TotalGoldFromSaleIncreases -= ValueAndIsAdd.TheFloat;

				if(PDInstance.TotalGoldFromSaleIncreases < 0){
					PDInstance.GoldFromSaleIncreases = 0;
					PDInstance.TotalGoldFromSaleIncreases = 0;
				}
			}

			if(PDInstance.TotalGoldFromSaleIncreases > DatabaseManager.MaxGoldFind){
				PDInstance.GoldFromSaleIncreases = DatabaseManager.MaxGoldFind;
			}else{
				PDInstance.GoldFromSaleIncreases = PDInstance.TotalGoldFromSaleIncreases;
			}

			UIManager.instance.RefreshDetailsStats();
			yield return null;
		}

		/// <summary>
		/// Same pattern with cap DatabaseManager.MaxRarityFind; it then rescales the player's
		/// per-rarity drop chances.
		/// </summary>
		public IEnumerator RarityFind(CustomFloatBool ValueAndIsAdd){
			if(ValueAndIsAdd.TheBool){ //Is True
				PDInstance.RarityIncreases += ValueAndIsAdd.TheFloat;
				PDInstance.TotalRarityIncreases += ValueAndIsAdd.TheFloat;
			}else{
				PDInstance.RarityIncreases -= ValueAndIsAdd.TheFloat;
				PDInstance.TotalRarityIncreases -= ValueAndIsAdd.TheFloat;

				if(PDInstance.TotalRarityIncreases < 0){
					PDInstance.RarityIncreases = 0;
					PDInstance.TotalRarityIncreases = 0;
				}
			}

			if(PDInstance.TotalRarityIncreases > DatabaseManager.MaxRarityFind){
				PDInstance.RarityIncreases = DatabaseManager.MaxRarityFind;
			}else{
				PDInstance.RarityIncreases = PDInstance.TotalRarityIncreases;
			}

			UIManager.instance.RefreshDetailsStats();//to change the text of the right panel stats

            //CHANGE MONSTERS DROP RARITY
            for (int i = 1; i < DatabaseManager.RarityChanceToDrop.Count; i++)
            {
                // Index 0 of Rarity is skipped, and only rarities with a positive current chance
                // are updated. Each is recomputed from the database base chance, so repeated calls
                // do not compound: base 10 with RarityIncreases 25 gives 12.5.
                if (PDInstance.RarityChanceToDrop[(Rarity)i] > 0)
                {
                    PDInstance.RarityChanceToDrop[(Rarity)i] = DatabaseManager.RarityChanceToDrop[(Rarity)i] * (1 + (PDInstance.RarityIncreases / 100f));
                }
            }
			
			yield return null;
		}
}

/// <summary>
/// A reference type carrying one value and an add/remove flag, passed as the single argument
/// StartCoroutine by name accepts. Coroutines that change TheFloat change the caller's object.
/// </summary>
public class CustomFloatBool //i could use tuble but this is for backward copatibility!
{
	public float TheFloat;
	public bool TheBool;
	public CustomFloatBool(float theValue,bool isAdd)
	{
		TheFloat = theValue;
		TheBool = isAdd;
	}
}

/// <summary>
/// The double counterpart, taken by FlatHeroDamage and FlatClickDamage.
/// </summary>
public class CustomDoubleBool //i could use tuble but this is for backward copatibility!
{
	public double TheDouble;
	public bool TheBool;
	public CustomDoubleBool(double theValue,bool isAdd)
	{
		TheDouble = theValue;
		TheBool = isAdd;
	}
}

    /// <summary>
    /// An editor-created asset describing one skill-tree point; TreeHoverer reads these fields to
    /// build its tooltip.
    /// </summary>
    [CreateAssetMenu]
    public class PointTree : ScriptableObject
    {
        public string functionName; //THIS IS THE RAW FUNCTION NAME THAT WILL BE CALLED IN THE PlayerManager.
        /// <summary>
        /// TreeHoverer replaces #VALUE# in DisplayName with the scaled, rounded value.
        /// </summary>
        [Header("Example +50% STR >> +#VALUE#% STR")]
        public string DisplayName; //WHAT DO YOU WANT THIS POINT ON THE TREE TO BE NAMED WITH
        public int RoundToNearest; //  "5" >> 5.5 // "0" >> 6
        public int MaximumPoint; //1 OR 18!

        public int WhichTree; //0,1,2
        public int PlaceInTree; //0,1,2,3,4,5,6,7
        /// <summary>
        /// Indexed by points bought minus one, and TreeHoverer reads up to index MaximumPoint - 1,
        /// so it needs at least MaximumPoint entries.
        /// </summary>
        public float[] Values;
        public float DivideValueBy; //Example: AntiCritDamage = 10,50,200 >> 0.1,0.5,2
    }
