/*
 * Draws a wire box of the given size at the object as a gizmo until Start clears the flag.
 */
using UnityEngine;


public class QuadDebug : MonoBehaviour {

	public  Vector2 size;
    bool debug = true;
	void Start ()
    {
        debug = false;
	}
	
	void Update ()
    {
	
	}
		
	void OnDrawGizmos ()
    {
        if (!debug)
            return;
		Gizmos.DrawWireCube(transform.position,size);	
	}
}
