/*
 * On low graphics quality, Awake deactivates and destroys each non-null object in
 * _objectsToDisable, then drops the array.
 */
using UnityEngine;

public class HomeCastleRoot : MonoBehaviour 
{	
	public WorldMapBoard _balloon;
	public GameObject[] _objectsToDisable;
	
	private void Awake()
	{
		if (GfxQualitySettings.Quality == GfxQualitySettings.GfxQuality.Low)
		{
			foreach (GameObject go in _objectsToDisable)
			{
				if (go != null)
				{	
					go.SetActiveRecursively(false);
					Destroy(go);
				}
			}
			
			_objectsToDisable = null;
		}
	}
}
