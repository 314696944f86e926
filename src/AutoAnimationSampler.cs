using UnityEngine;

/**
 * @class AutoAnimationSampler
 * 
 * Auto sample first frame of animation at start, can be used to avoid transitions between different scenes.
 *  
*/
public class AutoAnimationSampler : MonoBehaviour {
	
	/// <summary>
	/// StopAll leaves only the default clip in the sampled pose; objects with no default clip are
	/// left untouched.
	/// </summary>
	void Awake()
	{
		if(gameObject.animation != null && gameObject.animation.clip != null)
		{
			animation.Play(gameObject.animation.clip.name, PlayMode.StopAll);
			animation.Sample();
			animation.Stop();
		}
	}

}
