// Stand-in for the audio toolkit's AudioController: items and categories set in the scene, sounds tracked by id.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Audio items are looked up by name across the scene's categories, and each Play makes a new
/// object under the controller or the given parent, tracked in a shared list until it stops.
/// </summary>
[Serializable]
public class AudioCategory
{
	public string Name;
	public float Volume = 1f;
	public AudioItem[] AudioItems;
}

[Serializable]
public class AudioItem
{
	public string Name;
	public float Volume = 1f;
	// A looping item plays until it is stopped; any other ends after its first clip.
	public bool Loop;
	public AudioSubItem[] subItems;
	[NonSerialized]
	public AudioCategory category;
}

[Serializable]
public class AudioSubItem
{
	public AudioClip Clip;
}

public class AudioController : MonoBehaviour
{
	public AudioCategory[] AudioCategories;

	static AudioController instance;
	static readonly List<AudioObject> playing = new List<AudioObject>();
	static AudioObject currentMusic;

	void Awake()
	{
		instance = this;
	}

	static AudioController Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType(typeof(AudioController)) as AudioController;
			return instance;
		}
	}

	public static AudioObject Play(string audioID) { return Play(audioID, 1f, 0f, 0f, null); }
	public static AudioObject Play(string audioID, Transform parentObj) { return Play(audioID, 1f, 0f, 0f, parentObj); }
	public static AudioObject Play(string audioID, float volume, float delay = 0f, float startTime = 0f) { return Play(audioID, volume, delay, startTime, null); }

	public static AudioObject PlayMusic(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		StopMusic();
		currentMusic = Play(audioID, volume, delay, startTime, null);
		return currentMusic;
	}

	static AudioObject Play(string audioID, float volume, float delay, float startTime, Transform parentObj)
	{
		AudioItem item = GetAudioItem(audioID);
		if (item == null) {
			Debug.LogWarning("AudioController: no audio item \"" + audioID + "\"");
			return null;
		}
		GameObject go = new GameObject("AudioObject " + audioID);
		go.transform.parent = parentObj != null ? parentObj : Instance.transform;
		go.transform.localPosition = Vector3.zero;
		go.AddComponent<AudioSource>();
		AudioObject audioObject = go.AddComponent<AudioObject>();
		audioObject.Init(item, volume, delay, startTime);
		Prune();
		playing.Add(audioObject);
		return audioObject;
	}

	// A fade is not played out: the sound ends at once.
	public static bool Stop(string audioID) { return Stop(audioID, 0f); }

	public static bool Stop(string audioID, float fadeOut)
	{
		bool stopped = false;
		foreach (AudioObject audioObject in Playing())
			if (audioObject.audioItem.Name == audioID) {
				audioObject.Stop();
				stopped = true;
			}
		return stopped;
	}

	public static bool StopMusic() { return StopMusic(0f); }

	/// <summary>
	/// fadeOut is ignored here and the music stops at once, while the toolkit fades it out over
	/// that many seconds.
	/// </summary>
	public static bool StopMusic(float fadeOut)
	{
		AudioObject music = GetCurrentMusic();
		currentMusic = null;
		if (music == null)
			return false;
		music.Stop();
		return true;
	}

	public static bool IsPlaying(string audioID)
	{
		foreach (AudioObject audioObject in Playing())
			if (audioObject.audioItem.Name == audioID)
				return true;
		return false;
	}

	public static AudioObject GetCurrentMusic()
	{
		return currentMusic != null && !currentMusic.stopped ? currentMusic : null;
	}

	/// <summary>
	/// fadeOut is ignored, so the category pauses at once, where the toolkit fades it out first.
	/// </summary>
	public static void PauseCategory(string categoryName, float fadeOut = 0f)
	{
		foreach (AudioObject audioObject in GetPlayingAudioObjectsInCategory(categoryName, true))
			audioObject.paused = true;
	}

	/// <summary>
	/// fadeIn is ignored as well, unlike the toolkit, which fades the sounds back in.
	/// </summary>
	public static void UnpauseCategory(string categoryName, float fadeIn = 0f)
	{
		foreach (AudioObject audioObject in GetPlayingAudioObjectsInCategory(categoryName, true))
			audioObject.paused = false;
	}

	public static AudioObject[] GetPlayingAudioObjectsInCategory(string categoryName, bool includePausedAudio = false)
	{
		return Playing().FindAll(a => a.audioItem.category != null && a.audioItem.category.Name == categoryName
			&& (includePausedAudio || !a.paused)).ToArray();
	}

	// 1 for a category the scene does not hold.
	public static float GetCategoryVolume(string name)
	{
		AudioCategory category = GetCategory(name);
		return category != null ? category.Volume : 1f;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		AudioCategory category = GetCategory(name);
		if (category == null)
			return;
		category.Volume = volume;
		foreach (AudioObject audioObject in GetPlayingAudioObjectsInCategory(name, true))
			audioObject._ApplyVolumeBoth();
	}

	public static AudioItem GetAudioItem(string audioID)
	{
		AudioController controller = Instance;
		if (controller == null || controller.AudioCategories == null)
			return null;
		foreach (AudioCategory category in controller.AudioCategories)
			if (category != null && category.AudioItems != null)
				foreach (AudioItem item in category.AudioItems)
					if (item != null && item.Name == audioID) {
						item.category = category;
						return item;
					}
		return null;
	}

	static AudioCategory GetCategory(string name)
	{
		AudioController controller = Instance;
		if (controller == null || controller.AudioCategories == null)
			return null;
		return Array.Find(controller.AudioCategories, c => c != null && c.Name == name);
	}

	static void Prune()
	{
		playing.RemoveAll(a => a == null || a.stopped);
	}

	static List<AudioObject> Playing()
	{
		Prune();
		return new List<AudioObject>(playing);
	}
}
