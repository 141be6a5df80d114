/*
 * Plays music, effects and voice through four AudioSources and audio mixer snapshots. Music
 * alternates between two sources: each new clip goes to the idle source, and the mixer moves to
 * that source's snapshot, or to its low-pass variant while low-pass is on. Mute setters also write
 * the setting to Player.Instance.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
	private const float DEFAULT_TRANSITION_TIME = 1.5f;
	private const float LOWPASS_TIME = 0.4f;

	private static SoundManager _instance = null;
	public  static SoundManager Instance
	{
		get
		{
			if (_instance == null) 
			{
				// The manager is only looked up in the scene, never created, so this is null when
				// none exists.
				_instance = FindObjectOfType<SoundManager>();
			}

			return _instance;
		}
	}
		                
	private bool _activeFirstMusicSource = false;
	private bool _lowpass                = false;

	[Header("Sources")]
	public AudioSource MusicSource1;
	public AudioSource MusicSource2;
	public AudioSource SfxSource;
	public AudioSource DuckSource;

	[Header("Snapshots")]
	public AudioMixerSnapshot Music1Snapshot;
	public AudioMixerSnapshot Music2Snapshot;
	public AudioMixerSnapshot Music1LPSnapshot;
	public AudioMixerSnapshot Music2LPSnapshot;

	void Awake()
	{
		if (transform.parent == null) 
		{
			// DontDestroyOnLoad applies to root objects, so a manager under a parent stays tied to
			// its scene.
			DontDestroyOnLoad (gameObject);
		}
	}

	public bool MuteMusic
	{
		get
		{
			// Reads as muted only when both music sources are muted.
			return MusicSource1.mute && MusicSource2.mute;
		}

		set 
		{
			MusicSource1.mute = value;
			MusicSource2.mute = value;
			Alpha.Player.Instance.MusicEnabled = !value;
		}
	}

	public bool MuteSfx
	{
		get
		{
			return SfxSource.mute;
		}

		set
		{
			SfxSource.mute = value;
			DuckSource.mute = value;
			Alpha.Player.Instance.SfxEnabled = !value;
		}
	}

	public void PlayMusic(AudioClip clip)
	{
		// True means source 1 holds the current clip, so the new clip goes to source 2; the very
		// first call uses source 1. The previous source is not stopped here.
		if (_activeFirstMusicSource) 
		{
			MusicSource2.clip = clip;
			MusicSource2.Play ();
			(_lowpass ? Music2LPSnapshot : Music2Snapshot).TransitionTo (DEFAULT_TRANSITION_TIME);

			_activeFirstMusicSource = false;
		} 
		else 
		{
			MusicSource1.clip = clip;
			MusicSource1.Play ();
			(_lowpass ? Music1LPSnapshot : Music1Snapshot).TransitionTo (DEFAULT_TRANSITION_TIME);

			_activeFirstMusicSource = true;
		}
	}

	public bool IsMusicPlaying
	{
		get
		{
			return MusicSource1.isPlaying || MusicSource2.isPlaying;
		}
	}

	public void Lowpass(bool enable)
	{
		// Repeating the current value does nothing; otherwise the current source's snapshot
		// switches over 0.4 s.
		if (_lowpass == enable) 
		{
			return; 
		}

		_lowpass = enable;

		if (_activeFirstMusicSource) 
		{
			if (_lowpass) 
			{
				Music1LPSnapshot.TransitionTo (LOWPASS_TIME);
			}
			else 
			{
				Music1Snapshot.TransitionTo (LOWPASS_TIME);
			}
		} 
		else 
		{
			if (_lowpass) 
			{
				Music2LPSnapshot.TransitionTo (LOWPASS_TIME);
			}
			else 
			{
				Music2Snapshot.TransitionTo (LOWPASS_TIME);
			}
		}
	}

	public void PlayMusic(string path)
	{
		PlayMusic (GetClip (path));
	}

	public void StopMusic()
	{
		MusicSource1.Stop ();
		MusicSource2.Stop ();
	}

	public void PlaySfx(AudioClip clip, bool fade = false)
	{
		if (fade) 
		{
			// Faded effects share DuckSource with PlayVoice instead of using SfxSource.
			DuckSource.PlayOneShot (clip);
		} 
		else 
		{
			SfxSource.PlayOneShot (clip);
		}
	}

	public void PlaySfx(string path, bool fade = false)
	{
		PlaySfx (GetClip (path), fade);
	}

	public void PlayVoice(AudioClip clip, float delay = 0)
	{
		// Setting the clip replaces whatever DuckSource was playing.
		DuckSource.clip = clip;
		if (delay > 0) 
		{
			DuckSource.PlayDelayed (delay);
		} 
		else 
		{
			DuckSource.Play();
		}
	}

	public void PlayVoice(string path)
	{
		PlayVoice (GetClip (path));
	}

	public void StopVoice()
	{
		DuckSource.Stop ();
	}
		
	// Tools
	public AudioClip GetClip(string path)
	{
		return Resources.Load<AudioClip>(path);
	}
}
