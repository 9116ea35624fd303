using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the background music: one looping track at a time, at the player's music volume times
/// the current level. The clips are loaded by name from Audio/Music.
/// </summary>
public class MusicCommand : TypedBaseCommand<MusicCommand>
{
	public enum Music
	{
		Title,
		BallparkNormal,
	}

	/// <summary>
	/// Music level while the player bats, kept low so the pitch sounds stand out.
	/// </summary>
	public const float kAtBatMusicVolume = 0.3f;
	/// <summary>
	/// Music level while the game simulates between at-bats.
	/// </summary>
	public const float kSimulationVolume = 1f;

	const string kMusicFolder = "Audio/Music/";
	const float kFadeTime = 0.5f;

	static MusicCommand instance;

	AudioResourceLoader audioLoader = new AudioResourceLoader();
	AudioSource source;
	Music? currentMusic;
	bool isSourcePlaying;
	float level = 1f;
	int fadeId;

	public static MusicCommand Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// True from PlayMusic until the music is stopped or ended.
	/// </summary>
	public bool IsPlaying
	{
		get { return currentMusic.HasValue; }
	}

	/// <summary>
	/// Creates the single instance under the command root; later calls return the existing one.
	/// </summary>
	public static MusicCommand Create()
	{
		if (instance == null)
		{
			instance = Create(null);
		}
		return instance;
	}

	void Awake()
	{
		source = gameObject.AddComponent<AudioSource>();
		source.ignoreListenerVolume = true;
		OptionsLogic.OnMusicVolumeChange += OnMusicVolumeChange;
		OptionsLogic.OnMusicVolumeToggled += OnMusicVolumeToggled;
	}

	/// <summary>
	/// Loops the track: it starts again when the clip has played to its end.
	/// </summary>
	void Update()
	{
		if (isSourcePlaying && !source.isPlaying)
		{
			source.Play();
		}
	}

	/// <summary>
	/// Starting the track that is already playing leaves it running. A new track starts at full
	/// level. While music is switched off in the options the track is only remembered, and starts
	/// when music is switched back on.
	/// </summary>
	public void PlayMusic(Music music)
	{
		if (currentMusic == music && isSourcePlaying)
		{
			return;
		}

		StopSource();
		currentMusic = music;
		level = 1f;

		if (!OptionsLogic.CanPlayMusic())
		{
			return;
		}

		AudioClip clip = audioLoader.RequestAudio(kMusicFolder + music);
		if (clip == null)
		{
			return;
		}
		source.clip = clip;
		source.volume = TargetVolume;
		source.Play();
		isSourcePlaying = true;
	}

	public void StopMusic()
	{
		StopSource();
		currentMusic = null;
	}

	/// <summary>
	/// Fades the music out over fadeTime seconds, then stops it. IsPlaying is false at once.
	/// </summary>
	public void StopMusic(float fadeTime)
	{
		currentMusic = null;
		StartCoroutine(Fade(0f, fadeTime, true));
	}

	/// <summary>
	/// Stops the music and unloads its clips; the next PlayMusic loads the track again.
	/// </summary>
	public void EndMusic()
	{
		StopMusic();
		source.clip = null;
		audioLoader.PurgeAudioClips();
	}

	/// <summary>
	/// Sets the level the current track plays at (0 to 1, relative to the player's music volume),
	/// fading to it when fade is true. It holds until another track starts.
	/// </summary>
	public void SetVolume(float volume, bool fade)
	{
		level = Mathf.Clamp01(volume);
		if (fade)
		{
			StartCoroutine(Fade(TargetVolume, kFadeTime, false));
		}
		else
		{
			StopFade();
			source.volume = TargetVolume;
		}
	}

	float TargetVolume
	{
		get { return level * (OptionsLogic.GetMusicToggled() ? OptionsLogic.GetMusicVolume() : 0f); }
	}

	/// <summary>
	/// A later fade, stop or volume change ends this fade: each one takes a new fade id.
	/// </summary>
	IEnumerator Fade(float to, float duration, bool stopAtEnd)
	{
		int id = ++fadeId;
		float from = source.volume;
		float elapsed = 0f;
		while (elapsed < duration)
		{
			elapsed += Time.deltaTime;
			source.volume = Mathf.Lerp(from, to, elapsed / duration);
			yield return null;
			if (id != fadeId)
			{
				yield break;
			}
		}
		source.volume = to;
		if (stopAtEnd)
		{
			StopSource();
		}
	}

	void StopFade()
	{
		fadeId++;
	}

	void StopSource()
	{
		StopFade();
		source.Stop();
		isSourcePlaying = false;
	}

	void OnMusicVolumeChange(float volume)
	{
		StopFade();
		source.volume = TargetVolume;
	}

	/// <summary>
	/// Switching music off stops the track but keeps it as the current one, so switching it on
	/// again resumes it.
	/// </summary>
	void OnMusicVolumeToggled(bool on)
	{
		if (!currentMusic.HasValue)
		{
			return;
		}
		Music music = currentMusic.Value;
		float currentLevel = level;
		if (on)
		{
			PlayMusic(music);
			level = currentLevel;
			source.volume = TargetVolume;
		}
		else
		{
			StopSource();
		}
	}

	protected override void OnDestroy()
	{
		OptionsLogic.OnMusicVolumeChange -= OnMusicVolumeChange;
		OptionsLogic.OnMusicVolumeToggled -= OnMusicVolumeToggled;
		if (instance == this)
		{
			instance = null;
		}
	}
}
