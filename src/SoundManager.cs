/*
 * Keeps one persistent audio object that plays looping music on one AudioSource and effects on a
 * fixed pool of sources, all created in Awake on this GameObject. Music changes fade the old clip
 * out and the new one in through coroutines, scaled by _bgmVolume. Effects take the first idle
 * channel, or, when all are busy, replace one chosen by priority and start time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class SoundManager : MonoBehaviour
{
	private static SoundManager _instance = null;
	
    public AudioClip UiPopupIn { get { return _uiPopupIn; } }
    public AudioClip UiPopupOut { get { return _uiPopupOut; } }
	
	public AudioClip _uiPressSound;
    public AudioClip _uiReleaseSound;
	public AudioClip _uiPopupIn;
    public AudioClip _uiPopupOut;
	
	public bool _enableBGM = true;
	public bool _enableSFX = true;
	public float _sfxVolume = 1f;
	/// <summary>
	/// Music level used as the top of every fade; PlayBGM overwrites it and ResumeBGM reuses it.
	/// </summary>
	private float _bgmVolume = 0.5f;
	public int _sfxChannelsNumber = 5;
	private AudioClip _currentBGM;
	
	private AudioSource _bgmSource;
	private AudioSource[] _sfxChannel;
	/// <summary>
	/// Time.time at which each channel last started a clip, parallel to _sfxChannel and used to
	/// pick which busy channel to replace.
	/// </summary>
	private float[] _sfxChannelTimeStamp;
	
	public AudioClip UiPressSound
	{
		get
		{
			return _uiPressSound;
		}
	}
	
	public AudioClip UiReleaseSound
	{
		get
		{
			return _uiReleaseSound;
		}
	}
	
	public static SoundManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public float SfxVolume
	{
		get
		{
			return _sfxVolume;
		}
	}
	
	public AudioClip CurrentBGM
	{
		get
		{
			return _currentBGM;
		}
	}	
	
	
	public bool EnableSFX
	{
		get
		{
			return _enableSFX;
		}
		set
		{
			_enableSFX = value;
		}
	}
	
	public bool EnableBGM
	{
		get
		{
			return _enableBGM;
		}
		set
		{
			// Only real transitions act: switching off stops playing music at once without a fade,
			// switching on resumes the remembered clip with a half-second fade, and setting the
			// same value does nothing.
			if (_enableBGM == true && value == false)
			{
				_enableBGM = value;
				
				if (_bgmSource != null&& _bgmSource.isPlaying == true)
				{
					_bgmSource.Stop();
				}
			}
			else if (_enableBGM == false && value == true)
			{
				_enableBGM = value;
				
				if (_bgmSource != null)
				{
					ResumeBGM(0.5f, true);
				}
			}
		}
	}
	
	void Awake()
	{
		gameObject.name = "SoundManager";
		
		// The second test catches a previous instance whose object was destroyed, since Unity
		// objects compare false once destroyed. Only the object that becomes the instance creates
		// audio sources.
		if ((_instance == null) || (_instance != null && !_instance))
		{
			_instance = this;
						
			// Create the SFX 
			_sfxChannel = new AudioSource[_sfxChannelsNumber];
			_sfxChannelTimeStamp = new float[_sfxChannelsNumber];
			
			for (int i = 0; i < _sfxChannelsNumber; ++i)
			{
				_sfxChannel[i] = gameObject.AddComponent<AudioSource>();
				_sfxChannel[i].volume = _sfxVolume;
				_sfxChannel[i].loop = false;
				_sfxChannel[i].playOnAwake = false;
			}
			
			// Create BGM
			_bgmSource = gameObject.AddComponent<AudioSource>();
			_bgmSource.loop = true;			
			_bgmSource.volume = _bgmVolume;
			_bgmSource.playOnAwake = false;

		}
		
		DontDestroyOnLoad(transform.gameObject);
	}
	
	void OnDestroy()
	{
		_instance = null;
	}

	public void SetGlobalPitch(float pitch)
	{
		if (_bgmSource != null)
		{
			_bgmSource.pitch = pitch;
		}
		
		foreach(AudioSource source in _sfxChannel)
		{
			if (source != null)
			{
				source.pitch = pitch;
			}
		}
	}
	
	public void ResumeBGM(float fadeTime, bool seekLastTime = false)
	{
		if (_currentBGM != null)
		{
			PlayBGM(_currentBGM, fadeTime, _bgmVolume, seekLastTime);
		}
	}
	
	public bool IsPlayingBGM(AudioClip bgm)
	{
		// Compares clips by name, so two separate clips with the same name count as playing.
		// Before any music, and once it is stopped, nothing is playing.
		if (_enableBGM == true && _currentBGM != null && _bgmSource.isPlaying && _currentBGM.name == bgm.name)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public void PlayBGM(AudioClip bgm, float fadeTime, float volume, bool seekLastTime=false)
	{
		if (_enableBGM == true)
		{
			_bgmVolume = volume;			
			_bgmSource.volume = volume;
			
			StartCoroutine(PlayBGMWithFade(bgm, fadeTime));
		}
		else
		{
			// With music off the clip is only remembered, so enabling music later through
			// EnableBGM starts it.
			_currentBGM = bgm;
		}
	}
	
	public void StopBGM(float fadeTime)
	{
		if (_enableBGM == true)
		{
			StartCoroutine(StopBGMWithFade(fadeTime));	
		}
	}
	
	private IEnumerator StopBGMWithFade(float fadeTime)
	{
		if (_bgmSource.isPlaying == true)
		{
			float time = fadeTime;
			
			while (time > 0)
			{
				// Linear fade: with fadeTime 1 and _bgmVolume 0.5, after half a second the volume
				// is 0.25. A fadeTime of zero or less skips the loop and stops at once.
				_bgmSource.volume = (time/fadeTime) * _bgmVolume;
				time -= Time.deltaTime;
				yield return null;
			}
			
			_bgmSource.Stop();
		}
	}
	
	private IEnumerator PlayBGMWithFade(AudioClip bgm, float fadeTime, float seekTime = 0)
	{
		if (bgm)
		{
			// Asking again for the clip already playing does nothing, so repeated calls do not
			// restart the music.
			if (_currentBGM != bgm || _bgmSource.isPlaying == false)
			{
				_currentBGM = bgm;
				
				float time = 0;
				// Fade Out
				if (_bgmSource.isPlaying == true)
				{				
					time = fadeTime;
				
					while (time > 0)
					{
						_bgmSource.volume = (time/fadeTime) * _bgmVolume;
						time -= Time.deltaTime;
						
						yield return null;
					}
				
					_bgmSource.Stop();
				}
				
				if (_bgmSource.isPlaying == true)
				{
					_bgmSource.Stop();	
				}
				
				// Play
				_bgmSource.clip = bgm;
				_bgmSource.Play();
				_bgmSource.time = seekTime;
				
				//Fade In
				time = Time.deltaTime;
				
				// The fade-in starts at one frame's worth of volume and rises each frame; with
				// fadeTime 0.5 and _bgmVolume 0.5 the volume is about 0.25 a quarter second in.
				while (time < fadeTime)
				{
					_bgmSource.volume = (time/fadeTime) * _bgmVolume;
					time += Time.deltaTime;
					yield return null;
				}
			}
		}
	}
	
	public void PauseAllSFX()
	{
		for (int i = 0; i < _sfxChannelsNumber; ++i)
		{
			_sfxChannel[i].Pause();
		}
	}
	
	public void ResumeAllSFX()
	{
		for (int i = 0; i < _sfxChannelsNumber; ++i)
		{
			// Only paused channels continue; stopped or finished ones stay silent.
			_sfxChannel[i].UnPause();
		}
	}
	
	public void StopSFX(AudioClip audioToStop)
	{
		for (int i = 0; i < _sfxChannelsNumber; ++i)
		{
			if (_sfxChannel[i].clip == audioToStop)
			{
				_sfxChannel[i].Stop();
				// Clearing clip and loop leaves the channel idle and unmatched by later clip
				// searches such as IsPlayingSFX.
				_sfxChannel[i].clip = null;
				_sfxChannel[i].loop = false;	
			}
		}
	}
	
	public void StopAllSFX()
	{
		for (int i = 0; i < _sfxChannelsNumber; ++i)
		{
			_sfxChannel[i].Stop();
			_sfxChannel[i].clip = null;
			_sfxChannel[i].loop = false;
		}
	}
	
	public AudioSource PlayRandomSoundEffect(AudioClip[] clips)
	{
		// Random.Range with integer bounds excludes the upper one, so any index from 0 to Length-1
		// can be picked; the array needs at least one clip.
		return PlaySoundEffect(clips[UnityEngine.Random.Range(0, clips.Length)], false);
	}
	
	public void PlayDelayedSoundEffect(AudioClip clip, float delay, float volume = 1, bool loop = false)
	{
		StartCoroutine(DelayedSoundEffect(clip, delay, volume, loop));
	}
	
	private IEnumerator DelayedSoundEffect(AudioClip clip, float delay, float volume = 1, bool loop = false)
	{
		yield return new WaitForSeconds(delay);
		// The enable flag and clip are checked only when the delay ends, and the channel returned
		// is dropped.
		PlaySoundEffect(clip, volume, loop);
	}
	
	public AudioSource PlaySoundEffect(SoundData soundData)
	{
		if (soundData != null)
		{
			return soundData.Play();
		}
		
		return null;
	}
	
	public AudioSource PlaySoundEffect(AudioClip clip)
	{
		return PlaySoundEffect(clip, 1, false);
	}

	public AudioSource PlaySoundEffect(AudioClip clip, bool loop = false)
	{
		return PlaySoundEffect(clip, 1, loop);
	}
	
	public AudioSource PlaySoundEffect(AudioClip clip, float volume = 1, bool loop = false)
	{
		// Search a free channel
		if (_enableSFX == true && clip)
		{
			int freeChannelIndex = 0;
			int lowChannelIndex = 0;
			
			for (; freeChannelIndex < _sfxChannelsNumber; ++freeChannelIndex)
			{
				// this channel is free play the sound on it
				if (_sfxChannel[freeChannelIndex].isPlaying == false)
				{
					_sfxChannel[freeChannelIndex].Stop();
					_sfxChannel[freeChannelIndex].clip = clip;
					_sfxChannel[freeChannelIndex].loop = loop;
					_sfxChannel[freeChannelIndex].Play();
					// Final volume is the global effect volume times the per-call factor, e.g. 0.8
					// × 0.5 = 0.4.
					_sfxChannel[freeChannelIndex].volume = _sfxVolume * volume;
					_sfxChannelTimeStamp[freeChannelIndex] = Time.time;
					return _sfxChannel[freeChannelIndex];
				}
				// check lower priority sound
				else if (_sfxChannel[lowChannelIndex].priority >= _sfxChannel[freeChannelIndex].priority && _sfxChannelTimeStamp[lowChannelIndex] > _sfxChannelTimeStamp[freeChannelIndex])
				{
					// A busy channel becomes the candidate when its priority number is not above
					// the candidate's and it started earlier. With equal priorities and start
					// times 3, 1 and 2, channel 1 is chosen, so the oldest sound is replaced.
					lowChannelIndex = freeChannelIndex;
				}
			}
			
			// All channels are in use. Use the lowest priority sound.
			if (freeChannelIndex == _sfxChannelsNumber)
			{
				// The loop only falls through after checking every channel, so this replaces the
				// candidate and refreshes its start time like a normal play.
				_sfxChannel[lowChannelIndex].Stop();
				_sfxChannel[lowChannelIndex].clip = clip;
				_sfxChannel[lowChannelIndex].loop = loop;
				_sfxChannel[lowChannelIndex].Play();
				_sfxChannel[lowChannelIndex].volume = _sfxVolume * volume;
				_sfxChannelTimeStamp[lowChannelIndex] = Time.time;
				return _sfxChannel[lowChannelIndex];
			}
		}
		// Reached when effects are off or the clip is null or destroyed, so no channel is touched.
		return null;
	}
	
	public bool IsPlayingSFX(AudioClip sfx)
	{
		for (int i = 0; i < _sfxChannelsNumber; ++i)
		{
			// Compares clip references, not names as IsPlayingBGM does, and skips channels that
			// are not playing.
			if (_sfxChannel[i].isPlaying == true && _sfxChannel[i].clip == sfx)
			{
				return true;
			}
		}
		return false;
	}
}
