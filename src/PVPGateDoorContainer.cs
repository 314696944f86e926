/*
 * Init instantiates the PrefabList entry for the given level and, if an instance comes back,
 * parents it to _gateLevelInstanceAnchor with its locals reset.
 */
using UnityEngine;

public class PVPGateDoorContainer : MonoBehaviour 
{
	public PrefabList _gateLevelPrefabs;
	public Transform _gateLevelInstanceAnchor;
	
	public void Init(int level)
	{
		CreateLevel(level);
	}
	
	private GameObject CreateLevel(int level)
	{
		GameObject instance = _gateLevelPrefabs.GetPrefabInstance(level);
		if (instance != null) 
		{
			Hierarchy.ParentToAndResetLocals(instance.transform, _gateLevelInstanceAnchor);
		}

		return instance;
	}
}
