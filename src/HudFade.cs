using UnityEngine;
using System;

/// <summary>
/// Full-screen black overlay that fades out to opaque, holds for _lifeTime, then fades back in to
/// clear. Every state change is reported through EventChangeState.
/// </summary>
public class HudFade : MonoBehaviour
{
	public enum State
	{
		FadeOut, Idle, FadeIn, Finished,
	}
	
	public float _fadeOutTime = 0.1f;
	public float _fadeInTime = 0.1f;
	public float _lifeTime = 0.5f;
	public bool _autoFadeIn = true;
	public GameObject _texture;
	public bool _keepFadeTexture = false;
	private State _fadeState = State.Finished;
	private GameObject _textureInstance;
	
	private GUITexture _guiTexture;
	private float _currentTime = 0f;
	private float _stateAlpha;
	
	public Action<State> EventChangeState = null;

    public bool AutoFadeIn
    {
        get
        {
            return _autoFadeIn;
        }
        set
        {
            _autoFadeIn = value;
        }
    }
	// Getters
	// How does the hud fades ?
	public State FadeState
	{
		get
		{
			return _fadeState;
        }
	}

	void Awake() 
	{
		// Create the hud instance.
		_textureInstance = Instantiate(_texture) as GameObject;
		// Only the instantiated overlay is kept across scene loads, so it can cover a scene
		// switch; this component itself is not marked to persist.
		if (_keepFadeTexture){
			DontDestroyOnLoad(_textureInstance);
		}
		_guiTexture = _textureInstance.GetComponent<GUITexture>();
		// Hidden until a fade starts, so a transparent overlay costs nothing while Finished.
		_guiTexture.enabled = false;
		
		// Fix the pixel snapping.
		_guiTexture.pixelInset = new Rect
		(
			 0f, 	 0f, 
			(float)Screen.width, 
			(float)Screen.height 
		);
		
		// A z of 6 orders this GUITexture relative to other GUI textures, so it can be drawn over
		// them.
		_textureInstance.transform.position = new Vector3(0, 0, 6);

		// Configure the hud for the entering transition
		Color c = Color.black;
		c.a = 0;
		_guiTexture.color = c;
	}
	
	/// <summary>
	/// Starts going to black from fully transparent, whatever alpha the overlay had before.
	/// </summary>
	public void FadeOut()
	{
		_fadeState = State.FadeOut;
		
		// Reset the timer
		_currentTime = 0f;
		
		// Set the color to an alpha of 0%
		Color c = Color.black;
		c.a = 0;
		_guiTexture.color = c;

		// Get the current alpha
		_stateAlpha = _guiTexture.color.a;
		
		// Start the transition
		_guiTexture.enabled = true;

		if (EventChangeState != null) 
		{
			EventChangeState(this._fadeState);
		}
	}
	
	/// <summary>
	/// Starts clearing from fully opaque, skipping any remaining Idle wait. The caller does not
	/// need to have run FadeOut first.
	/// </summary>
	public void FadeIn()
	{
		// Set the color to an alpha of 100%
		Color c = Color.black;
		c.a = 1;
		_guiTexture.color = c;

		// Get the current alpha
		_stateAlpha = _guiTexture.color.a;
		
		// Start the transition
		_guiTexture.enabled = true;
		_fadeState = State.FadeIn;

		if (EventChangeState != null) 
		{
			EventChangeState(this._fadeState);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		float alpha = 0f;
		Color lColor = Color.black;
		
		switch (_fadeState)
		{
			case State.FadeOut:

				_currentTime += Time.deltaTime;
	
				// Linear ramp from the start alpha, e.g. with a start of 0 and _fadeOutTime 0.1,
				// alpha reaches 0.5 after 0.05 s. A _fadeOutTime of zero gives infinity, which is
				// clamped to 1 below.
				alpha = _stateAlpha + (_currentTime / _fadeOutTime); 
	
				// on complete
				if (alpha >= 1f)
				{
					alpha = 1f;
					_stateAlpha = 1f;
					_currentTime = 0f;
					// The fade out is complete. Wait for the _lifeTime on the black screen.
					_fadeState = State.Idle;

					if (EventChangeState != null) 
					{
						 EventChangeState(this._fadeState);
					}

				}
	
				// apply
				lColor.a = alpha;
				_guiTexture.color = lColor;

				break;
			case State.Idle:

				// With _autoFadeIn off the screen stays black until FadeIn is called from outside.
				if ( _autoFadeIn )
				{
					_currentTime += Time.deltaTime;
					if (_currentTime >= _lifeTime)
					{
						_currentTime = 0f;
						// fade in next frame
						_fadeState = State.FadeIn;

						if (EventChangeState != null) 
						{
							EventChangeState(this._fadeState);
						}
					}
				}

				break;
			case State.FadeIn:

				_currentTime += Time.deltaTime;

				// Mirror of the fade-out ramp, counting down from the alpha captured when FadeIn
				// started.
				alpha = _stateAlpha - (_currentTime / _fadeInTime); 

				// on complete
				if ( alpha <= 0 )
				{
					alpha = 0;
					_stateAlpha = 0;
	
					_currentTime = 0f;
													
					// Disabling the texture once fully clear ends the fade, so no overlay remains.
					_guiTexture.enabled = false;
					
					_fadeState = State.Finished;

					if (EventChangeState != null) 
					{
						 EventChangeState(this._fadeState);
					}
				}
	
				// apply
				lColor.a = alpha;
				_guiTexture.color = lColor;

				break;
		}
	}
	
	
}
