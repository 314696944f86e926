/*
 * Serializable start spot that holds either a building type or, when _usePosition is true, an
 * explicit x coordinate; each constructor sets only one of them.
 */
using UnityEngine;

[System.Serializable]
public class HomeCastleStartPoint 
{
	public bool _usePosition;
	public BuildingType _buildingType;
	public float _x;
	
	public HomeCastleStartPoint(BuildingType buildingType)
	{
		_usePosition = false;
		_buildingType = buildingType;
	}
	
	public HomeCastleStartPoint(float x)
	{
		_usePosition = true;
		_x = x;
	}
}
