// Stand-in for the audio toolkit's AudioObject: one playing sound on its own GameObject, ended after its clip.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
	internal AudioItem audioItem;
	internal bool stopped;
	internal bool paused;
	float ownVolume = 1f;
	float delayLeft;
	float timeLeft;

	public float volume
	{
		get { return ownVolume; }
		set { ownVolume = value; _ApplyVolumeBoth(); }
	}

	internal void Init(AudioItem item, float volume, float delay, float startTime)
	{
		audioItem = item;
		ownVolume = volume;
		delayLeft = delay;
		AudioClip clip = item.subItems != null && item.subItems.Length > 0 && item.subItems[0] != null ? item.subItems[0].Clip : null;
		timeLeft = (clip != null ? clip.length : 0f) - startTime;
		AudioSource source = GetComponent<AudioSource>();
		source.clip = clip;
		_ApplyVolumeBoth();
		if (delay <= 0f)
			source.Play();
	}

	// Ends the sound at once.
	public void Stop()
	{
		if (stopped)
			return;
		stopped = true;
		Destroy(gameObject);
	}

	// The source plays at this object's volume times its item's and its category's.
	public void _ApplyVolumeBoth()
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source == null || audioItem == null)
			return;
		source.volume = ownVolume * audioItem.Volume * (audioItem.category != null ? audioItem.category.Volume : 1f);
	}

	void Update()
	{
		if (stopped || paused)
			return;
		// Follows the item's volume, which may be tweened.
		_ApplyVolumeBoth();
		float dt = Time.deltaTime;
		if (delayLeft > 0f) {
			delayLeft -= dt;
			if (delayLeft > 0f)
				return;
			dt = -delayLeft;
			delayLeft = 0f;
			GetComponent<AudioSource>().Play();
		}
		if (audioItem.Loop)
			return;
		timeLeft -= dt;
		if (timeLeft <= 0f)
			Stop();
	}
}
