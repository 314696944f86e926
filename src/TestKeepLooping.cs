using UnityEngine;

public class TestKeepLooping : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update()
    {
		// Restarts the default clip whenever it stops. This needs the Animation to have a default
		// clip.
		if(!animation.IsPlaying (animation.clip.name) )
        {
		    animation.Play();
		}
	}

    private void Play()
    {
        animation.Play();
    }
}
