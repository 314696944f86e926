/*
 * Plays _audioClip through SoundManager while the main camera is within _distance of this object
 * on the x axis, lowering the volume linearly toward that edge and stopping the source once the
 * camera moves out of range.
 */
using UnityEngine;

public class Sound2D : MonoBehaviour
{
	public AudioClip _audioClip;
	public float _distance;
	public bool _loop;

	[SerializeField]
	[Range(0f, 1.0f)]
	public float _volume = 1.0f;

	private Transform _audioListener;
	private AudioSource _audioSource;
	private bool _isPlaying;
	
	private void Start()
	{
		_audioListener = Camera.main.transform;
	}

	private void OnDestroy()
	{
		if(_audioSource != null)
		{
			_audioSource.Stop();
			_audioSource.clip = null;
			_audioSource.loop = false;
			_audioSource = null;
		}
	}

	private void Update()
	{
		float distance;

		// Start playing if in distance and keep checking if the clip is finished
		distance = Mathf.Abs(_audioListener.position.x - transform.position.x);

		if(distance <= _distance)
		{
			if(!_isPlaying)
			{
				_isPlaying = true;
				_audioSource = SoundManager.Instance.PlaySoundEffect(_audioClip, _loop);
			}

			if(_audioSource != null)
			{
				// A finished clip clears the source, but _isPlaying stays true, so it only plays
				// again after the camera leaves and re-enters range.
				if(!_audioSource.isPlaying)
					_audioSource = null;
			}

			if(_audioSource != null)
			{
				float ratio;
				// When the distance is half of _distance, ratio is 0.5; at the edge it is 0.
				ratio = 1.0f - distance / _distance;
				_audioSource.volume = SoundManager.Instance.SfxVolume * (_volume * ratio);
			}
		}
		else if(_isPlaying)
		{
			_isPlaying = false;
			if(_audioSource != null)
			{
				_audioSource.Stop();
				_audioSource.clip = null;
				_audioSource.loop = false;
				_audioSource = null;
			}
		}
	}
}
