using UnityEngine;

public class SoundSelfer : MonoBehaviour
{
	public SoundType MyType;

	AudioClip MyClip;
	AudioSource MySource;

	/// <summary>
	/// Runs on every activation by the pool; the AudioSource is cached on the first run.
	/// </summary>
	void OnEnable()
	{
		//Get the audio clip info
		if (MyClip == null)
		{
			MyClip = gameObject.GetComponent<AudioSource>().clip;
			MySource = gameObject.GetComponent<AudioSource>();
		}

		//random the pitch then play the sound
		MySource.pitch = Random.Range(0.9f, 1.1f);
		MySource.Play();

		//Now wait for the clip to end, at most 0.3 seconds
		float InvokeWait = 0.3f;
		// A 1.2 s clip is paused at 0.3 s; a 0.2 s clip returns after 0.2 s.
		if (MyClip.length < InvokeWait) InvokeWait = MyClip.length;
		// Called by name, so renaming SoundEnded breaks this without a compile error.
		Invoke("SoundEnded", InvokeWait);
	}
	// A new object is enabled once on creation and again when the pool hands it out, so the
	// return scheduled by the first enable is dropped when the pool deactivates it.
	void OnDisable()
	{
		CancelInvoke("SoundEnded");
	}
	void SoundEnded()
	{
		MySource.Pause();
		// MyType must match the prefab's pool. A type with no branch is never returned.
		if (MyType == SoundType.ClickAttack)
		{
			SoundManager.instance.UnleashClickAttackSoundEffect(true, this.gameObject);
			return;
		}
		else if (MyType == SoundType.ArrowHit)
		{
			SoundManager.instance.UnleashArrowHitSoundEffect(true, this.gameObject);
			return;
		}
		else if (MyType == SoundType.MonsterDeath)
		{
			SoundManager.instance.UnleashMonsterDeathSoundEffect(true, this.gameObject);
			return;
		}
		else if (MyType == SoundType.PotionUsage)
		{
			SoundManager.instance.UnleashPotionUsageSoundEffect(true, this.gameObject);
			return;
		}
		else if (MyType == SoundType.ButtonsClick)
		{
			SoundManager.instance.UnleashButtonClickSoundEffect(true, this.gameObject);
			return;
		}
		else if (MyType == SoundType.BookUsage)
		{
			SoundManager.instance.UnleashBookUsageSoundEffect(true, this.gameObject);
			return;
		}
		else if (MyType == SoundType.EquipmentUsage)
		{
			SoundManager.instance.UnleashEquipmentGearSoundEffect(true, this.gameObject);
			return;
		}
		else if (MyType == SoundType.ShopBuying)
		{
			SoundManager.instance.UnleashShopBuySoundEffect(true, this.gameObject);
			return;
		}
	}
}
