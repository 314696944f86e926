/*
 * Plays _sound once at _volume, without looping, through SoundManager when the object starts.
 */
using UnityEngine;

public class SoundPlayOnSpawn : MonoBehaviour 
{
	public AudioClip _sound;

	[SerializeField]
	[Range(0.0f, 1.0f)]
	public float _volume = 1.0f;

	private void Start() 
	{
		SoundManager.Instance.PlaySoundEffect(_sound, _volume, false);
	}
}
