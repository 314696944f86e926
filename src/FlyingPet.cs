/*
 * Bobs the object up and down on a sine wave around its starting local position; Update adds the
 * vertical offset each frame unless Animate(false) stops it.
 */
using UnityEngine;

public class FlyingPet : MonoBehaviour
{
	private const float defaultSpeed = 0.25f;
	private float  speed;
	private float  t;
	
	private Vector3 basePosition;
	private float amplitude = 0.075f;
	public float flightBaseHeight = 0.5f;
	
	private bool _animate = true;
	
	
	public void Init( float amplitude, float flightBaseHeight, float speed = defaultSpeed )
	{
		this.amplitude = amplitude;
		this.flightBaseHeight = flightBaseHeight;
		// Turns cycles per second into radians per second, so the default 0.25 gives one full bob
		// every 4 seconds.
		this.speed = speed * (2 * Mathf.PI);
	}
	
	void Start ()
	{
		basePosition = transform.localPosition;
	}
	
	public void Animate(bool animate)
	{
		_animate = animate;
	}
	
	void Update ()
	{
		t += Time.deltaTime * speed;
		// Wrapping t keeps it small without changing the sine value.
		if( t > 2*Mathf.PI ) 
		{
			t -= 2*Mathf.PI;
		}
		float height = amplitude * Mathf.Sin( t ) + flightBaseHeight;
		// When not animating, the offset is zero, so the object rests at its start position, not
		// at the base height.
		transform.localPosition = basePosition + new Vector3(0, _animate? height : 0, 0);
	}
}
