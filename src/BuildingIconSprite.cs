/*
 * At Awake, fetches the icon for _building from IconBankManager and attaches it as a child at the
 * local origin, scaled by _scale and on this object's layer.
 */
using UnityEngine;

public class BuildingIconSprite : MonoBehaviour {
	
	public BuildingType _building;
	private GameObject _icon;
	public float _scale = 1.0f;
	
	void Awake ()
	{
		if(_icon == null)
		{
			_icon = IconBankManager.Instance.GetBuildingIcon(_building,0);
			_icon.transform.localScale = new Vector3(_scale,_scale,_scale);
			_icon.transform.parent = gameObject.transform;
			_icon.transform.localPosition = Vector3.zero;
			_icon.gameObject.layer = gameObject.layer;
		}
	}
}
