/*
 * Plays _sound once at _volume, without looping, through SoundManager whenever PlaySound is
 * called.
 */
using UnityEngine;

public class SoundPlayOnCall : MonoBehaviour 
{
	public AudioClip _sound;

	[SerializeField]
	[Range(0.0f, 1.0f)]
	public float _volume = 1.0f;


	public void PlaySound()
	{
		SoundManager.Instance.PlaySoundEffect(_sound, _volume, false);
	}
}
