/*
 * Places a shadow sprite on the ground under a character. Init stores the model and its parent,
 * and Start caches this transform and sprite. Update casts a ray down from just above the parent
 * onto the ground layer, then positions, tilts, scales and fades the shadow from the hit point and
 * normal. Update skips the raycast while neither the parent's x nor the model's groundY has
 * changed.
 */
using UnityEngine;

/// <summary>
/// Handles the creation of a shadow under char
/// </summary>
public class CharShadow : MonoBehaviour
{
	private const float zDepth = 7.5f;
	private const int groundLayerMask = 1 << (int)Layer.Ground;
	private const float offsetY = 0.1f;

	private Transform parentTransform;
	private ModelContainer model;
	
	private Transform transformRef;
	private PackedSprite sprite;
	
	private bool _externalShadowResize;
	
	public bool ExternalShadowResize
	{
		get { return _externalShadowResize; }
		set { _externalShadowResize = value; }
	}
	
	public float halfX = 2f;
	
	public float halfY = 0.5f;

	
	public void Init(ModelContainer model)
	{
		parentTransform = model.transform.parent;
		this.model = model;
	}
	
	void Start () 
	{
		transformRef = transform;
		sprite = GetComponent<PackedSprite>();
	}

	float lastHalfX = 0;
	float lastHalfY = 0;
	float diagonal = 0;
	float variation = 0;
	
	void Update()
	{
		if (!gameObject.active)
			return;

		if (lastHalfX != halfX || lastHalfY != halfY)
		{
			lastHalfX = halfX;
			lastHalfY = halfY;
			// The half extents are cached as a radius and an angle, so the width of the rotated
			// box can be projected from them below.
			diagonal = Mathf.Sqrt(halfX * halfX + halfY * halfY);
			variation = Mathf.Atan2(halfY, halfX);
		}
		if (parentTransform == null)
		{
			renderer.enabled = false;
			return;
		}
		
		if ((lastPosX == parentTransform.position.x) && (lastGroundY == model.groundY))
			return;

		lastPosX = parentTransform.position.x;
		lastGroundY = model.groundY;
		RaycastHit hit;
		if (Physics.Raycast(parentTransform.position + new Vector3(0, 0.5f, 0), Vector3.down, out hit,Mathf.Infinity,groundLayerMask))
		{
			renderer.enabled = true;
			Vector3 pos = hit.point;
			pos.y += model.groundY + offsetY;
			pos.z = zDepth;
			transformRef.position = pos;
			transformRef.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-hit.normal.x, hit.normal.y) * Mathf.Rad2Deg);
			if (!_externalShadowResize)
			{
				float angle = parentTransform.rotation.eulerAngles.z * Mathf.Deg2Rad;
				// This is the projected half width of the rotated box. With halfX 2, halfY 0.5 and
				// no rotation it is 2.06 times cos 0.245, which is 2.
				float multiplyer = diagonal * Mathf.Max(Mathf.Abs(Mathf.Cos(angle + variation)), Mathf.Abs(Mathf.Cos(angle - variation)));
				
				transformRef.localScale = new Vector3((model.baseShadowScale * multiplyer) / hit.normal.y, model.baseShadowScale, 1);
				float clostnessScale = Mathf.Min(1, 10 / hit.distance);
				(sprite as SpriteRoot).SetColor(new Color(1, 1, 1, hit.normal.y * hit.normal.y * clostnessScale));
			}
		}
		else
		{
			renderer.enabled = false;
		}
	}
	
	
	private float lastPosX = 0;
	private float lastGroundY = 0;
}
