/*
 * Picks one of eight songs at random and plays its Puzzle, Arcade, Success or Fail variant, named
 * by the song title plus that suffix. During arcade play a beat loop runs while playingArcadePart
 * is set. Clearing the flag lets the loop finish its current beat and then stop the arcade track.
 * Releasing the mice plays a swell and crossfades from puzzle to arcade. At level end, the code
 * waits for the arcade track to stop before playing the result track.
 */
using System;
using System.Collections;
using UnityEngine;

public class S_MusicController : S_Mono
{
    static S_MusicController Instance;

	int randomizedSong = 0;

	string[] songTitles = {"CatCuriousity", "CheezyLove", "ChillyBlocks", "CrackingAndStacking",
        "Experimouse", "GoudaPath", "LabTest", "MouseBlocked"};

	/// <summary>
	/// One beat length in seconds per song, matched to songTitles by index.
	/// </summary>
	float[] beatTimes = {1.953f, 2.14f, 2.693f, 2.634f, 2.523f, 2.959f, 2.82f, 2.634f};

	bool playingArcadePart = false;

	float arcadeFade = 0;
	
	void Awake()
    {
		if(Instance == null)
			Instance = this;
		else
			Destroy(gameObject);
    }
	
	IEnumerator WaitForBeat()
	{
		// The flag keeps a second call from starting a parallel loop while one runs.
		if (!playingArcadePart)
		{
			playingArcadePart = true;

			while (playingArcadePart)
			{
				yield return StartCoroutine(Beat(beatTimes[randomizedSong]));
			}

			// Reached once the flag is cleared and the current beat has ended, or once the cheese
			// is no longer out, so the arcade track stops on a beat boundary.
			if (IsPlayingArcadeMusic())
			{
				AudioController.Stop(songTitles[randomizedSong] + "Arcade", arcadeFade);
			}
			
			arcadeFade = 0;
		}
	}
	
	IEnumerator Beat(float beatLength)
	{
		float elapsedTime = 0;

		var cheeseScript = S_Cheese.instance();

		// Accumulates frame time until the beat length, such as 2.14 seconds for the second song,
		// has passed, ending early if the cheese is no longer out.
		while(elapsedTime < beatLength && cheeseScript.p_cheeseOut)
		{
			yield return StartCoroutine(WaitForFrameEnd());
			elapsedTime += Time.deltaTime;
		}
	}

	public void InitGame(S_Brick_Manager.GameMode gameMode, bool repeat)
	{
	    if (gameMode == S_Brick_Manager.GameMode.Arcade)
		{
			randomizedSong = UnityEngine.Random.Range(0, songTitles.Length);
			AudioController.Play(songTitles[randomizedSong] + "Arcade");
        
		    StartCoroutine(WaitForBeat());
		}
		else if(!repeat || ( repeat && !AudioController.IsPlaying(songTitles[randomizedSong] + "Puzzle"))) 
		{
            // A puzzle start picks a new song unless this is a repeat whose puzzle track is still
            // playing, in which case the music carries on.
            randomizedSong = UnityEngine.Random.Range(0, songTitles.Length);
			AudioController.Play(songTitles[randomizedSong] + "Puzzle");
			playingArcadePart = false;
		}
	}
	
	public void OnMiceReleased()
	{
		// Stops any running beat loop, and its arcade track, before the swell and arcade transition.
		StopAllCoroutines();
		playingArcadePart = false;
		AudioController.Stop(songTitles[randomizedSong] + "Arcade");
		StartCoroutine(MiceReleasedCoroutine());
	}

	IEnumerator MiceReleasedCoroutine()
	{
		AudioController.Play("Swell");
		// The cheese and game-over state are checked again after each wait, since either can
		// change during it.
		yield return StartCoroutine(WaitForTime(0.6f));
		
		if(S_Cheese.instance().p_cheeseOut)
		{
			AudioController.Stop(songTitles[randomizedSong] + "Puzzle", 0.6f);
			
			yield return StartCoroutine(WaitForTime(0.6f));
			
			if (!IsPlayingArcadeMusic() && !S_Brick_Manager.instance().GetGameOverCoroutineStarted() && S_Cheese.instance().p_cheeseOut)
			{
				AudioController.Play(songTitles[randomizedSong] + "Arcade");
				
				StartCoroutine(WaitForBeat());
			}
		}
	}

	public IEnumerator LevelEndedCoroutine(bool win)
	{
		// Clearing the flag makes the beat loop stop the arcade track; the result track waits
		// until it has stopped.
		playingArcadePart = false;
		
		while(IsPlayingArcadeMusic())
		{
			yield return StartCoroutine(WaitForFrameEnd());
		}
		
		if(win)
			AudioController.Play(songTitles[randomizedSong] + "Success");
		else
			AudioController.Play(songTitles[randomizedSong] + "Fail");
	}
	
	public void Clear(bool repeat)
	{
        playingArcadePart = false;
		
        // On a repeat with the cheese not out, the music is left running.
        if(repeat && !S_Cheese.instance().p_cheeseOut)
			return;
		
		playingArcadePart = false;
		AudioController.Stop(songTitles[randomizedSong] + "Arcade");
		
		AudioController.Stop(songTitles[randomizedSong] + "Puzzle");
		AudioController.Stop("Swell");

        AudioController.Stop(songTitles[randomizedSong] + "Fail");
		AudioController.Stop(songTitles[randomizedSong] + "Success", 1);
	}

	public IEnumerator UndidCheeseOut()
	{
		arcadeFade = 0;
		playingArcadePart = false;

        if (AudioController.IsPlaying("Swell"))
        {
            AudioController.Stop("Swell");
        }
		
		while(IsPlayingArcadeMusic())
		{
			yield return StartCoroutine(WaitForFrameEnd());
		}
		
		AudioController.Play(songTitles[randomizedSong] + "Puzzle");
	}
	
	public void FadeOutCurrentMusic(float fadeLength)
	{
		AudioController.Stop(songTitles[randomizedSong] + "Arcade", fadeLength);
	}
	
	public void FadeInCurrentMusic(float fadeLength)
	{
		// Starts the arcade track, then tweens its audio item's Volume to the music volume from
		// settings over fadeLength seconds.
		AudioController.Play(songTitles[randomizedSong] + "Arcade", 0, 0, 0);
		
		Holoville.HOTween.HOTween.To(AudioController.GetAudioItem(
			songTitles[randomizedSong] + "Arcade"), fadeLength, new Holoville.HOTween.TweenParms().Prop(
			"Volume", S_Settings.Instance.GetMusicVolume()));
	}
	
    public static S_MusicController instance()
    {
        return Instance;
    }
	
    public bool IsPlayingArcadeMusic()
    {
		return AudioController.IsPlaying(songTitles[randomizedSong] + "Arcade");
    }

    public bool IsPlayingPuzzleMusic()
    {
		return AudioController.IsPlaying(songTitles[randomizedSong] + "Puzzle");
    }
}
