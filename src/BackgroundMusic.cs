/*
 * Waits _delay seconds after the component starts, then asks SoundManager to play _music as
 * background music with the set fade and volume.
 */
using UnityEngine;
using System.Collections;

public class BackgroundMusic : MonoBehaviour 
{
	public AudioClip _music;
	public float _delay = 0.0f;
	public float _fade = 0.1f;
	public float _volume = 1.0f;
	
	IEnumerator Start()
	{
		yield return new WaitForSeconds(_delay);
	
		SoundManager.Instance.PlayBGM(_music,_fade,_volume,false);
	}	
}
