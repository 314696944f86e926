/*
 * Moves and shows the top floor according to how far the building's floors have been built, then
 * runs the base LateUpdate.
 */
using UnityEngine;

public class MultipleFloorBuilding : Building 
{
	public Transform topFloor;
	public float middleFloorHeight;
	
	private Vector3 topFloorBasePosition;
	
	void Start()
	{
		if (topFloor!=null)
		{
			topFloorBasePosition = topFloor.transform.localPosition;
		}
	}
	
	protected override void LateUpdate()
	{
		if (topFloor!=null)
		{	
			float topFloorHeight = 0;
			
			// The last floor that has a level gives i+1, and a floor that is only partly built
			// gives i+progress. Example: floors 0 and 1 built and floor 2 at 0.4 progress give
			// 2.4, so the top floor is raised by 2.4 middle floor heights.
			for (int i=0; i<floors.Length; ++i)
			{
				if (_visualStates[i].Level > 0) 
				{
					topFloorHeight = i+1;
				}
				else if (_visualStates[i].Progress > 0) 
				{
					topFloorHeight = i + _visualStates[i].Progress;
				}
			}
			
			topFloor.localPosition = 
				topFloorBasePosition + 
				middleFloorHeight * topFloorHeight * Vector3.up + 
				-0.01f * topFloorHeight * Vector3.forward;
			
			// The top floor stays hidden until at least one full floor height is reached.
			bool visible = topFloorHeight >= 1;
			Hierarchy.EnsureGameObjectActivity(topFloor.gameObject, visible);
		}

		base.LateUpdate();
	}
}
