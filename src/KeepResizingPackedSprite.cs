/*
 * Reapplies the size w by h to this GameObject's PackedSprite every frame.
 */
using UnityEngine;

public class KeepResizingPackedSprite : MonoBehaviour {
	
	public float w;
	public float h;
		
	void Update ()
	{
		GetComponent<PackedSprite>().SetSize(w, h);
	}
}
