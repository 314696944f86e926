/*
 * At Awake, places the portrait prefab chosen by _face as a child at this object's origin, with no
 * rotation and a uniform scale of _scale.
 */
using UnityEngine;

/// <summary>
/// Portrait icon
/// </summary>
public class PortraitIconSprite : MonoBehaviour 
{
	public PortraitFace _face;
	public float _scale = 1.0f;
	
	void Awake()
	{
		GameObject goPortrait = PrefabBankTutorial.Instance.GetPortraitPrefab(_face);
		GameObject  go   = Instantiate(goPortrait) as GameObject;
		Transform   t    = go.transform;
		t.parent         = transform;
		t.localPosition  = Vector3.zero;
		t.localRotation  = Quaternion.identity;
		t.localScale     = Vector3.one*_scale;
	}
}
