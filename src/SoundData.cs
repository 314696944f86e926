/*
 * Sound effect asset that plays its clip through SoundManager with its own volume and loop flag.
 * It can skip playing while the same clip is already playing.
 */
using UnityEngine;

public class SoundData : ScriptableObject {

  public AudioClip _clip;
  public bool  _loop;
  public bool _skipIfIsPlaying;
  public float _volume=1;//default volume
  
  public virtual AudioSource Play()
  {
		// When skipped, Play returns null instead of an AudioSource.
		if(_skipIfIsPlaying && IsPlaying()) return null;
	
		return SoundManager.Instance.PlaySoundEffect(_clip,_volume,_loop);
  }
  
	private bool IsPlaying()
	{
		return SoundManager.Instance.IsPlayingSFX(_clip);
	}
}
