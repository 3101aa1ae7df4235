/*
 * Plays background music and sound effects through InAudio, and stores the sound and music on/off
 * choices in PlayerPrefs under "sound" and "music", where a missing key reads as 1 (on). Start
 * keeps a track already chosen by a Play...Music call, or else picks the December track or the
 * intro track, applies the saved toggles and fades the track in. Each Play...Music method
 * crossfades from currentMusic, or only records its choice while nothing is set yet.
 */
using UnityEngine;


public class SoundController : MonoBehaviour {

	/// <summary>
	/// Indices into musicGroups, so the inspector array needs at least six groups in this order.
	/// </summary>
	const int musicIntro = 0;
	const int musicNight = 1;
	const int musicArena = 2;
	const int musicSpin = 3;
	const int musicBoss = 4;
	const int musicXMAS = 5;

	[SerializeField]
	InAudioNode soundNode;

	public InMusicGroup[] musicGroups;
	InMusicGroup currentMusic;
	GameObject cam;


	void Start () 
	{
		cam = Camera.main.gameObject;


		bool sounds = PlayerPrefs.GetInt("sound", 1) == 1;
		bool music = PlayerPrefs.GetInt("music", 1) == 1;
		if (currentMusic == null)
		{
			if (System.DateTime.Now.Month == 12)
			{
				currentMusic = musicGroups[musicXMAS];
			}else
			{
				currentMusic = musicGroups[musicIntro];
			}
		}
		SoundToggle(sounds);
		MusicToggle(music);
		InAudio.Music.PlayWithFadeIn(currentMusic, .5f, InAudioLeanTween.LeanTweenType.easeInOutQuad);



	}


	public void ToggleSound(bool log = true)
	{

		GameController.instance.sound.PlayClick();
		bool sounds = PlayerPrefs.GetInt("sound", 1) == 1;
		// Flips the stored value, e.g. a missing key reads 1 (on) and becomes 0 (off).
		sounds = !sounds;

		if (log)
		{
			MyAnalytics.LogClick("Turning sound " + (!sounds ? "OFF" : "ON"), "Click");
		}
		PlayerPrefs.SetInt("sound", sounds ? 1 : 0);
		
		
		SoundToggle(sounds);
	}

	public void ToggleMusic(bool log = true)
	{
		GameController.instance.sound.PlayClick();

		bool music = PlayerPrefs.GetInt("music", 1) == 1;
		music = !music; 

		if (log)
		{
			MyAnalytics.LogClick("Turning music " + (!music ? "OFF" : "ON"), "Click");
		}
		PlayerPrefs.SetInt("music", music ? 1 : 0);


		MusicToggle(music); 
	}

	public bool MusicOn
	{
		get
		{
			// Checks only currentMusic, but MusicToggle mutes every group together, so this also
			// reflects the other groups.
			return !InAudio.Music.IsMuted(currentMusic); 
		}
	}


	public void PlaySfx(Sfx sfx)
	{
		if (sfx != Sfx.None)
		{
			// Each Sfx value is used directly as an index into soundNode's children, so the enum
			// order must match the child order.
			InAudio.Play(cam, soundNode._getChildren[(int)sfx]);
		}


	}


	public void PauseMusic(bool pause)
	{
		if(pause)
			InAudio.Music.Stop(currentMusic);
		else
			InAudio.Music.Play(currentMusic);
	}
	
	public void PlayClick()
	{
		PlaySfx(Sfx.click);
	}

	void MusicToggle(bool on)
	{
		for (int i = 0; i < musicGroups.Length; i++)
		{
			InAudio.Music.Mute(musicGroups[i], !on);
		}
	}

	void SoundToggle(bool on)
	{
		// Volume 0 silences the whole folder without stopping sounds that are playing.
		InAudio.SetVolumeForAudioFolder(soundNode, on ? 1 : 0); 
	}


	void PlayMusic()
	{
		InAudio.Music.PlayWithFadeIn(currentMusic, .5f, InAudioLeanTween.LeanTweenType.easeInOutQuad);
	}

	public void PauseAndResumeCurrentMusic()
	{
		InAudio.Music.FadeAndStop(currentMusic, .25f, InAudioLeanTween.LeanTweenType.easeInOutQuad);
		// The method is called by name, so this string must match PlayMusic, which fades the same
		// track back in after 3 seconds.
		Invoke("PlayMusic", 3f);
	}

	void SwitchMusic(InMusicGroup from, InMusicGroup to, float volumn = 1)
	{
		// Switching to the track that is already playing does nothing, but a stopped track is
		// started again.
		if (from == to && InAudio.Music.IsPlaying(from))
			return;
	    currentMusic = to;
		if(from!=null)
			InAudio.Music.FadeAndStop(from, volumn, 1f, InAudioLeanTween.LeanTweenType.easeInOutQuad);
		InAudio.Music.PlayWithFadeIn(to, volumn, 1f, InAudioLeanTween.LeanTweenType.easeInOutQuad);
	}

	public void PlayDayMusic()
	{
		// When the requested track is already current, nothing happens, even if it is stopped.
		if (currentMusic != null && currentMusic != musicGroups[musicIntro])
		{
			SwitchMusic(currentMusic, musicGroups[musicIntro]);
		} else if(currentMusic == null)
		{
			currentMusic = musicGroups[musicIntro];
		}
	}

	public void PlayNightMusic()
	{
		if (currentMusic != null && currentMusic != musicGroups[musicNight])
		{
			SwitchMusic(currentMusic, musicGroups[musicNight]);
		} else if(currentMusic == null)
		{
			currentMusic = musicGroups[musicNight];
		}
	}

	public void PlayArenaMusic()
	{
		if (currentMusic != null && currentMusic != musicGroups[musicArena])
		{
			SwitchMusic(currentMusic, musicGroups[musicArena]);
		} else if(currentMusic == null)
		{
			currentMusic = musicGroups[musicArena];
		}
	}

	public void PlaySpinShop()
	{
		if (currentMusic != null && currentMusic != musicGroups[musicSpin])
		{
			SwitchMusic(currentMusic, musicGroups[musicSpin]);
		} else if(currentMusic == null)
		{
			currentMusic = musicGroups[musicSpin];
		}
	}

	public void PlayBossMusic()
	{
		if (currentMusic != null && currentMusic != musicGroups[musicBoss])
		{
			SwitchMusic(currentMusic, musicGroups[musicBoss]);
		} else if(currentMusic == null)
		{
			currentMusic = musicGroups[musicBoss];
		}
	}

	public void PlayXMASMusic()
	{
		if (currentMusic != null && currentMusic != musicGroups[musicXMAS])
		{
			SwitchMusic(currentMusic, musicGroups[musicXMAS]);
		} else if(currentMusic == null)
		{
			currentMusic = musicGroups[musicXMAS];
		}
	}
	public void PlayTownMusic()
	{
		// In December the festive track replaces the day and night tracks.
		if (System.DateTime.Now.Month == 12)
		{
			PlayXMASMusic();
			return;
		}
 

		if (GameController.instance.time.dayTime)
		{
			PlayDayMusic();
		}else
		{
			PlayNightMusic();
		}
	}
}
