/*
 * Instantiates the tower model for a level under the anchor and hands its destructible parts to
 * the ArcherTower on this same object.
 */
using UnityEngine;

public class PVPTowerModelContainer : MonoBehaviour 
{
	private const float minimumConstructionTime = 1;
	
	public PrefabList _towerLevelPrefabs;
	public Transform _towerLevelInstanceAnchor;
	
	public void Init(int level)
	{
		GameObject levelInstance = CreateLevel(level);
		
		PVPTowerModel towerModel = levelInstance.GetComponent<PVPTowerModel>();
		ArcherTower towerInfo = GetComponent<ArcherTower>();
		
		// The parts are passed on only when both the model component and the tower component are
		// found.
		if((towerModel != null) && (towerInfo != null))
		{
			towerInfo.SetDestructibleParts(towerModel.parts);
		}
	}
	
	private GameObject CreateLevel(int level)
	{
		GameObject instance = _towerLevelPrefabs.GetPrefabInstance(level);
		if (instance != null) 
		{
			Hierarchy.ParentToAndResetLocals(instance.transform, _towerLevelInstanceAnchor);
		}

		return instance;
	}
}
