/*
 * Keyboard-driven viewer that moves a camera between preset points and plays clips on the object's
 * legacy Animation component. Each frame, Update polls ten letter keys (Z X C V B N M A S D),
 * which map in order to cameraPos indices 0 to 9. It also polls the digits 1 to 9, on the top row
 * or the keypad, which map to indices 0 to 8 of animationNames and animationLoop. The two
 * animation arrays are read in parallel but guarded separately, so their lengths may differ.
 * Several keys pressed in the same frame are all handled, in code order.
 */
using UnityEngine;

public class AnimationPlayer : MonoBehaviour {
   
    /// <summary>
    /// Clip names looked up on the Animation component; the entry at index i is played by digit key
    /// i+1.
    /// </summary>
    public string[] animationNames;
    /// <summary>
    /// Marker objects whose positions CameraGO is moved to; only position is copied, so the camera
    /// keeps its current rotation.
    /// </summary>
    public GameObject[] cameraPos;
    public GameObject CameraGO;

    /// <summary>
    /// When true, clips blend in over crossfadeTime seconds instead of switching at once.
    /// </summary>
    public bool useCrossfade;
	/// <summary>
	/// Per-clip looping flag, parallel to animationNames: true selects WrapMode.Loop and false
	/// selects WrapMode.Once.
	/// </summary>
	public bool[] animationLoop;
	/// <summary>
	/// Fade length in seconds passed to CrossFade; it is read only when useCrossfade is true.
	/// </summary>
	public float crossfadeTime = 0.2f;

	/// <summary>
	/// GetKeyDown is true only in the frame a key goes down, so holding a key does not repeat the
	/// camera move or restart the clip.
	/// </summary>
	void Update () {
	
        // Camera Positions
        if (Input.GetKeyDown(KeyCode.Z))
        {
            // Every camera key checks the array length first, so a key whose index is past the end
            // does nothing; for example, with 3 markers, V (index 3) is ignored.
            if(cameraPos.Length > 0)            
                CameraGO.transform.position = cameraPos[0].transform.position;
        }

        if (Input.GetKeyDown(KeyCode.X))
        {
            if (cameraPos.Length > 1)
                CameraGO.transform.position = cameraPos[1].transform.position;
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            if (cameraPos.Length > 2)
                CameraGO.transform.position = cameraPos[2].transform.position;
        }

        if (Input.GetKeyDown(KeyCode.V))
        {
            if (cameraPos.Length > 3)
                CameraGO.transform.position = cameraPos[3].transform.position;
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            if (cameraPos.Length > 4)
                CameraGO.transform.position = cameraPos[4].transform.position;
        }

        if (Input.GetKeyDown(KeyCode.N))
        {
            if (cameraPos.Length > 5)
                CameraGO.transform.position = cameraPos[5].transform.position;
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            if (cameraPos.Length > 6)
                CameraGO.transform.position = cameraPos[6].transform.position;
        }

        // A, S and D continue the camera sequence at indices 7, 8 and 9 once the bottom-row
        // letters run out.
        if (Input.GetKeyDown(KeyCode.A))
        {
            if (cameraPos.Length > 7)
                CameraGO.transform.position = cameraPos[7].transform.position;
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            if (cameraPos.Length > 8)
                CameraGO.transform.position = cameraPos[8].transform.position;
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            if (cameraPos.Length > 9)
                CameraGO.transform.position = cameraPos[9].transform.position;
        }


        //Animation clips

        // 1 or Numpad 1
        if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
        {           
			// The wrap mode is set on the component before the clip starts, so the newly played
			// clip uses it; if animationLoop is too short for this index, the mode left by an
			// earlier key stays in force.
			if(animationLoop.Length > 0)
			{
				if(animationLoop[0])
					this.animation.wrapMode = WrapMode.Loop;

				else
					this.animation.wrapMode = WrapMode.Once;
			}

            // Worked case: with animationLoop of length 2 and animationNames of length 4, pressing
            // 3 skips the wrap-mode block and plays animationNames[2] under whatever mode was last
            // set.
            if (animationNames.Length > 0)
            {
                // Play switches to the clip immediately, while CrossFade fades it in and fades the
                // other clips out over crossfadeTime.
                if (!useCrossfade)
                    this.animation.Play(animationNames[0]);
                else
                    this.animation.CrossFade(animationNames[0], crossfadeTime);
            }
        } 

        // 2 or Numpad 2 Run
        if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
        {
			// Same pattern as key 1, shifted to index 1; every later digit block repeats it with
			// its own index.
			if(animationLoop.Length > 1)
			{
	            if(animationLoop[1])
	                this.animation.wrapMode = WrapMode.Loop;
	
	            else
	                this.animation.wrapMode = WrapMode.Once;	
			}

			if (animationNames.Length > 1)
			{
				if (!useCrossfade)
					this.animation.Play(animationNames[1]);
				else
					this.animation.CrossFade(animationNames[1], crossfadeTime);
			}
        }

        // 3 or Numpad 3 Attack
        if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
        {
			if(animationLoop.Length > 2)
			{
	            if(animationLoop[2])
	                this.animation.wrapMode = WrapMode.Loop;
	
	            else
	                this.animation.wrapMode = WrapMode.Once;
			}

			if(animationNames.Length > 2)
			{
				if (!useCrossfade)
					this.animation.Play(animationNames[2]);
				else
					this.animation.CrossFade(animationNames[2], crossfadeTime);
			}
		}

		// 4 or Numpad 4 
		if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4))
		{
			if(animationLoop.Length > 3)
			{
	            if(animationLoop[3])
	                this.animation.wrapMode = WrapMode.Loop;
	
	            else
	                this.animation.wrapMode = WrapMode.Once;			
			}

			if (animationNames.Length > 3)
			{
				if (!useCrossfade)
					this.animation.Play(animationNames[3]);
				else
					this.animation.CrossFade(animationNames[3], crossfadeTime);
			}
		}

		// 5 or Numpad 5 
		if (Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5))
        {			
			if(animationLoop.Length > 4)
			{
	            if(animationLoop[4])
	                this.animation.wrapMode = WrapMode.Loop;
	
	            else
	                this.animation.wrapMode = WrapMode.Once;
			}

			if (animationNames.Length > 4)
			{
				if (!useCrossfade)
					this.animation.Play(animationNames[4]);
				else
					this.animation.CrossFade(animationNames[4], crossfadeTime);
			}
		}

        // 6 or Numpad 6 Attack 2
        if (Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6))
        {
            if (animationLoop.Length > 5)
            {
                if (animationLoop[5])
                    this.animation.wrapMode = WrapMode.Loop;

                else
                    this.animation.wrapMode = WrapMode.Once;
            }

            if (animationNames.Length > 5)
            {
                if (!useCrossfade)
                    this.animation.Play(animationNames[5]);
                else
                    this.animation.CrossFade(animationNames[5], crossfadeTime);
            }
        }

        // 7 or Numpad 7 
        if (Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7))
        {
			if(animationLoop.Length > 6)
			{
	            if(animationLoop[6])
	                this.animation.wrapMode = WrapMode.Loop;
	
	            else
	                this.animation.wrapMode = WrapMode.Once;
			}

			if (animationNames.Length > 6)
			{
				if (!useCrossfade)
					this.animation.Play(animationNames[6]);
				else
					this.animation.CrossFade(animationNames[6], crossfadeTime);
			}
		}

        // 8 or Numpad 8 
        if (Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8))
        {
            if (animationLoop.Length > 7)
            {
                if (animationLoop[7])
                    this.animation.wrapMode = WrapMode.Loop;

                else
                    this.animation.wrapMode = WrapMode.Once;
            }

            if (animationNames.Length > 7)
            {
                if (!useCrossfade)
                    this.animation.Play(animationNames[7]);
                else
                    this.animation.CrossFade(animationNames[7], crossfadeTime);
            }
        }

        // 9 or Numpad 9 
        if (Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKeyDown(KeyCode.Keypad9))
        {
            // Key 9 is the last one handled, so entries from index 9 onward in either animation
            // array are never played.
            if (animationLoop.Length > 8)
            {
                if (animationLoop[8])
                    this.animation.wrapMode = WrapMode.Loop;

                else
                    this.animation.wrapMode = WrapMode.Once;
            }

            if (animationNames.Length > 8)
            {
                if (!useCrossfade)
                    this.animation.Play(animationNames[8]);
                else
                    this.animation.CrossFade(animationNames[8], crossfadeTime);
            }
        }
	}
}
