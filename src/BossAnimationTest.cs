using UnityEngine;

/// <summary>
/// Plays each clip of the child Animation once, in enumeration order, then wraps back to the first.
/// </summary>
public class BossAnimationTest : MonoBehaviour 
{
	private int currentAnimationIndex = 0;
	private bool playing = false;

	void Start () 
	{

	}//end Start
	
	// Update is called once per frame
	void Update () 
	{
		Animation animation = GetComponentInChildren<Animation>();
		int i = 0;

		foreach (AnimationState state in animation)
		{
			if(i == currentAnimationIndex)
			{
				string name = state.name;

				//if not animation
				if(!animation.IsPlaying(name))
				{
					// playing tells "not started yet" from "finished", since both report not
					// playing.
					if(!playing) //case we havent played the animation yet
					{
						playing = true;
						animation.Play(name);
					}
					else		//case we are done with the animation
					{
						currentAnimationIndex++;
						if(currentAnimationIndex >= animation.GetClipCount())
						{
							currentAnimationIndex = 0;
						}

						animation.Stop(name);
						playing = false;
					}
				}
				// Only the state at currentAnimationIndex is handled each frame.
				return;
			}
			i++;
		}
	}//end Update()
}
