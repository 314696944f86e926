/*
 * Deactivates objects whose horizontal span leaves the main orthographic camera's view and pauses
 * their particle systems. It reactivates them and plays the particles again when they come back.
 * One flag per object makes each switch happen only once per crossing.
 */
using UnityEngine;

public class DisableObject : MonoBehaviour {
	
	public GameObject[] _objects;
	
	private bool[] _disabled;
	
	public float _offset = 1.0f;
	
	void Awake ()
	{
		// The flag array is sized to _objects as it is at Awake.
		_disabled = new bool[_objects.Length];
	}
	
	void Update ()
	{
		// Half the view width is orthographicSize times aspect. For example, size 5, aspect 1.6
		// and camera x 0 give edges at -8 and 8.
		float leftWorldEdgeOfScreen = Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect;
		float rightWorldEdgeOfScreen = Camera.main.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect;
		
		float leftEdgeObj = 0;
		float rightEdgeObj = 0;
		
		for( int i = 0; i<_objects.Length; i++ )
		{
			// Each object is treated as spanning _offset on either side of its x position,
			// whatever its real size.
			leftEdgeObj = _objects[i].transform.position.x - _offset;
			rightEdgeObj = _objects[i].transform.position.x + _offset;
			
			if((leftWorldEdgeOfScreen > rightEdgeObj) || (rightWorldEdgeOfScreen < leftEdgeObj))
			{
				if((_disabled[i] == false))
				{
					_disabled[i] = true;
					_objects[i].SetActiveRecursively(false);
					
					ParticleSystem[] ss = _objects[i].GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem s in ss)
					{
						s.Pause();	
					}
				}
			}
			else if((leftWorldEdgeOfScreen < rightEdgeObj) && (rightWorldEdgeOfScreen > leftEdgeObj) && (_disabled[i] == true))
			{
				// Both tests are strict, so an object exactly touching a screen edge keeps its
				// current state.
				_disabled[i] = false;
				_objects[i].SetActiveRecursively(true);
				
				ParticleSystem[] ss = _objects[i].GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem s in ss)
				{
					s.Play();	
				}
			}
		}
	}
}
