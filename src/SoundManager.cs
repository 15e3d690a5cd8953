/*
 * Keeps one reusable pool of sound-effect objects for each of eight sound kinds. Each Unleash
 * method has two modes. With IsJustAdd false, it takes an object from that kind's queue, creating
 * one from the prefab when the queue is empty, and activates it. With IsJustAdd true, it
 * deactivates the given object and puts it back. A SoundSelfer on each object plays its clip when
 * enabled and later calls the matching method in return mode. AwakeMe must run before that first
 * return, because returns go through the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Set only by AwakeMe. SoundSelfer uses it to send objects back, so it must be non-null before
	/// any played sound finishes.
	/// </summary>
	public static SoundManager instance;
	/// <summary>
	/// Each queue holds only inactive objects waiting to be reused. Its paired prefab is copied
	/// only when the queue is empty. Pools grow to the largest number of sounds of that kind
	/// playing at once and never shrink.
	/// </summary>
	private Queue<GameObject> ClickAttackSoundQ = new Queue<GameObject>();
	public GameObject ClickAttackPrefab;
	private Queue<GameObject> ArrowHitSoundQ = new Queue<GameObject>();
	public GameObject ArrowHitPrefab;
	private Queue<GameObject> MonsterDeathSoundQ = new Queue<GameObject>();
	public GameObject MonsterDeathPrefab;
	private Queue<GameObject> PotionUsageSoundQ = new Queue<GameObject>();
	public GameObject PotionUsagePrefab;
	private Queue<GameObject> ButtonsClickSoundQ = new Queue<GameObject>();
	public GameObject ButtonsClickPrefab;
	private Queue<GameObject> BookUsageSoundQ = new Queue<GameObject>();
	public GameObject BookUsagePrefab;
	private Queue<GameObject> EquipmentGearSoundQ = new Queue<GameObject>();
	public GameObject EquipmentGearPrefab;
	private Queue<GameObject> ShopBuySoundQ = new Queue<GameObject>();
	public GameObject ShopBuyPrefab;

	/// <summary>
	/// The first caller becomes the instance, and later calls change nothing. Because this is not
	/// Unity's own Awake, other code has to call it.
	/// </summary>
	public void AwakeMe()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public void UnleashClickAttackSoundEffect(bool IsJustAdd = false, GameObject SounderToAdd = null)
	{
		// Return mode needs a non-null SounderToAdd, since SetActive is called on it directly.
		if (IsJustAdd)
		{
			// Deactivating before queuing keeps every pooled object inactive, so the later
			// SetActive(true) fires OnEnable again and replays the sound.
			SounderToAdd.SetActive(false);
			ClickAttackSoundQ.Enqueue(SounderToAdd);
			return;
		}
		if (ClickAttackSoundQ.Count == 0)
		{
			// The copy is parented under this manager and passed through return mode, so it goes
			// through the same deactivate-and-enqueue step. With an empty queue the count goes 0,
			// then 1 after the add, then back to 0 after the dequeue below.
			GameObject newSounder = Instantiate(ClickAttackPrefab, this.transform);
			UnleashClickAttackSoundEffect(true, newSounder);
		}
		// The branch above guarantees the queue is not empty here, so Dequeue cannot throw.
		GameObject effectInQ = ClickAttackSoundQ.Dequeue();
		effectInQ.SetActive(true);
	}
	/// <summary>
	/// Works the same way as the click-attack method. This method and the six after it differ only
	/// in which queue and prefab they use.
	/// </summary>
	public void UnleashArrowHitSoundEffect(bool IsJustAdd = false, GameObject SounderToAdd = null)
	{
		if (IsJustAdd)
		{
			SounderToAdd.SetActive(false);
			ArrowHitSoundQ.Enqueue(SounderToAdd);
			return;
		}
		if (ArrowHitSoundQ.Count == 0)
		{
			GameObject newSounder = Instantiate(ArrowHitPrefab, this.transform);
			UnleashArrowHitSoundEffect(true, newSounder);
		}
		GameObject effectInQ = ArrowHitSoundQ.Dequeue();
		effectInQ.SetActive(true);
	}
	public void UnleashMonsterDeathSoundEffect(bool IsJustAdd = false, GameObject SounderToAdd = null)
	{
		if (IsJustAdd)
		{
			SounderToAdd.SetActive(false);
			MonsterDeathSoundQ.Enqueue(SounderToAdd);
			return;
		}
		if (MonsterDeathSoundQ.Count == 0)
		{
			GameObject newSounder = Instantiate(MonsterDeathPrefab, this.transform);
			UnleashMonsterDeathSoundEffect(true, newSounder);
		}
		GameObject effectInQ = MonsterDeathSoundQ.Dequeue();
		effectInQ.SetActive(true);
	}
	public void UnleashPotionUsageSoundEffect(bool IsJustAdd = false, GameObject SounderToAdd = null)
	{
		if (IsJustAdd)
		{
			SounderToAdd.SetActive(false);
			PotionUsageSoundQ.Enqueue(SounderToAdd);
			return;
		}
		if (PotionUsageSoundQ.Count == 0)
		{
			GameObject newSounder = Instantiate(PotionUsagePrefab, this.transform);
			UnleashPotionUsageSoundEffect(true, newSounder);
		}
		GameObject effectInQ = PotionUsageSoundQ.Dequeue();
		effectInQ.SetActive(true);
	}
	public void UnleashButtonClickSoundEffect(bool IsJustAdd = false, GameObject SounderToAdd = null)
	{
		if (IsJustAdd)
		{
			SounderToAdd.SetActive(false);
			ButtonsClickSoundQ.Enqueue(SounderToAdd);
			return;
		}
		if (ButtonsClickSoundQ.Count == 0)
		{
			GameObject newSounder = Instantiate(ButtonsClickPrefab, this.transform);
			UnleashButtonClickSoundEffect(true, newSounder);
		}
		GameObject effectInQ = ButtonsClickSoundQ.Dequeue();
		effectInQ.SetActive(true);
	}
	public void UnleashBookUsageSoundEffect(bool IsJustAdd = false, GameObject SounderToAdd = null)
	{
		if (IsJustAdd)
		{
			SounderToAdd.SetActive(false);
			BookUsageSoundQ.Enqueue(SounderToAdd);
			return;
		}
		if (BookUsageSoundQ.Count == 0)
		{
			GameObject newSounder = Instantiate(BookUsagePrefab, this.transform);
			UnleashBookUsageSoundEffect(true, newSounder);
		}
		GameObject effectInQ = BookUsageSoundQ.Dequeue();
		effectInQ.SetActive(true);
	}
	public void UnleashEquipmentGearSoundEffect(bool IsJustAdd = false, GameObject SounderToAdd = null)
	{
		if (IsJustAdd)
		{
			SounderToAdd.SetActive(false);
			EquipmentGearSoundQ.Enqueue(SounderToAdd);
			return;
		}
		if (EquipmentGearSoundQ.Count == 0)
		{
			GameObject newSounder = Instantiate(EquipmentGearPrefab, this.transform);
			UnleashEquipmentGearSoundEffect(true, newSounder);
		}
		GameObject effectInQ = EquipmentGearSoundQ.Dequeue();
		effectInQ.SetActive(true);
	}
	public void UnleashShopBuySoundEffect(bool IsJustAdd = false, GameObject SounderToAdd = null)
	{
		if (IsJustAdd)
		{
			SounderToAdd.SetActive(false);
			ShopBuySoundQ.Enqueue(SounderToAdd);
			return;
		}
		if (ShopBuySoundQ.Count == 0)
		{
			GameObject newSounder = Instantiate(ShopBuyPrefab, this.transform);
			UnleashShopBuySoundEffect(true, newSounder);
		}
		GameObject effectInQ = ShopBuySoundQ.Dequeue();
		effectInQ.SetActive(true);
	}
}
