/*
 * Draws a bolt by stretching and turning this object's child plane between two transforms while
 * its texture scrolls. Awake records the mesh's height as the unit length. Update advances the
 * texture offsets each frame with random jitter. AnimPlane takes elapsed time and maxTime: the
 * bolt grows from init toward end up to maxLength, then shrinks back. It rotates, positions and
 * scales this transform, and sets the texture tiling and offset.
 */
using UnityEngine;

public class LightingBolt : MonoBehaviour {
	
	public GameObject boltPlane;

	public float maxLength = 1.1f;
	public float velXOffset;
	
	public float velYOffset = 0.3f;
	public float tilingYScale = 1f;
	
	private float length = 0f;
	private float currentXOffset = 0f;
	private float currentYOffset = 0f;
	
	private void Awake() {
		// World-space height of the first child mesh at Awake. AnimPlane divides by it, so the
		// plane must have non-zero height.
		length =  GetComponentInChildren<MeshRenderer>().bounds.size.y;
		
		if( currentXOffset > 0f ) {
			currentXOffset = 	UnityEngine.Random.Range(0f,1f);	
		}
		
		if( currentYOffset > 0f ) {
			currentYOffset = 	UnityEngine.Random.Range(0f,1f);	
		}
	}
	
	private void Update() {
		// Each offset grows by vel times deltaTime, plus random jitter up to 10% of vel when vel
		// is positive. Example: velYOffset 0.3 and deltaTime 0.02 add 0.006 plus [0, 0.03).
		currentXOffset += velXOffset * Time.deltaTime + (velXOffset > 0f ? UnityEngine.Random.Range( 0, velXOffset * 0.1f) : 0f);
		currentYOffset += velYOffset * Time.deltaTime + (velYOffset > 0f ? UnityEngine.Random.Range( 0, velYOffset * 0.1f) : 0f);
		
	}
	
	public void AnimPlane(Transform init, Transform end, float time, float maxTime, float z) {
		if (init == null || end == null) {
			return;
		}
		
		Vector3 initVector = init.GetComponent<Targetable>() != null ? init.GetComponent<Targetable>().GetModelCenter() : init.position;
		Vector3 endVector = end.GetComponent<Targetable>() != null ? end.GetComponent<Targetable>().GetModelCenter() : end.position;
		
		Vector3 relativeEnd = new Vector3(endVector.x, endVector.y, 0f) - new Vector3(initVector.x, initVector.y, 0f);
		
		if (relativeEnd.magnitude == 0f) {
			return;	
		}
		
		// 57.29578 converts radians to degrees, giving the direction's angle from the +X axis.
		float uAngle = 57.29578f * Mathf.Atan2(relativeEnd.normalized.y, relativeEnd.normalized.x);
		// Example: length 1, distance 2, maxLength 1.1 gives maxProportion 1.1, proportion 2 and k
		// 0.55.
		float maxProportion = ((relativeEnd.magnitude < maxLength) ? relativeEnd.magnitude : maxLength) / length;
		float proportion = (relativeEnd.magnitude) / length;
		float k = maxProportion/proportion;
		// t rises from 0 to 1 over maxTime and then falls, reaching 0 at maxTime*(1+k). Example:
		// maxTime 1, k 0.55, time 1.275 gives (0.55-0.275)/0.55 = 0.5.
		float t = time <= maxTime ?  (time/maxTime) : ((maxTime * k) - (time - maxTime))/(maxTime * k);
		
		// Caps the scale at maxLength's share and clamps t's negative values to 0.
		proportion = Mathf.Clamp( proportion * t, 0, maxProportion);

		// Adding 270 degrees turns the plane's local Y axis to lie along the direction.
		transform.rotation = Quaternion.Euler(0f, 0f, 270 + uAngle);
		// Moves back by half the scaled length, so the plane's centre sits that far behind the
		// interpolated point and the bolt trails it.
		transform.position = Vector3Util.LerpXY(initVector,endVector,time/maxTime,z) - (relativeEnd.normalized * (length * proportion * 0.5f));
		transform.localScale = new Vector3(1f, proportion, 1f);

		// Tiling follows the Y scale so the texture repeats instead of stretching.
		GetComponentInChildren<MeshRenderer>().material.mainTextureScale = new Vector2(1f, proportion * tilingYScale);
		GetComponentInChildren<MeshRenderer>().material.mainTextureOffset = new Vector2( currentXOffset, currentYOffset);
	}

}
