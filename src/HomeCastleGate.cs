/*
 * Shows the gate model that matches the current Gate research level and raises or lowers it
 * according to how close the team's heroes are. Start and Update both read that level from
 * CacheHomeCastle, and Update swaps in a new instance from gateList whenever the level differs
 * from the one shown. The shared `closed` value moves toward 0 while the gate is unlocked and any
 * hero is within distanceFromPartyToOpen on x, and toward 1 otherwise. PositionSprite then turns
 * `closed` into a position and a top truncation.
 */
using UnityEngine;

public class HomeCastleGate : MonoBehaviour 
{
	public float openOffset;
	public float openSpeed;
	public float closeSpeed;
	public float distanceFromPartyToOpen;
	public float openSpriteTruncateFactor = 0.3f;
	
	public bool _locked;
	
	/// <summary>
	/// Openness state, where 1 is fully closed and 0 is fully open; each open or close step clamps
	/// it back into that range.
	/// </summary>
	private float closed = 1f;
	
	private Vector3 openPosition;
	private Vector3 closedPosition;
	
	public PrefabList gateList;
	private int currentGateLevelShown = 0;
	private GameObject currentGate;
	
	private SpriteRoot sprite;

	void Start()
	{		
		ResearchBasicInfo gateResearchInfo = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Gate);
		
		currentGateLevelShown = gateResearchInfo.schemaResearch.current.level;
		
		currentGate = gateList.GetPrefabInstance(currentGateLevelShown);
		
		if(currentGate != null)
		{
			Hierarchy.ParentToAndResetLocals(currentGate.transform, this.transform);
			sprite = currentGate.GetComponentInChildren<SpriteRoot>();
		}
		
		closedPosition = this.transform.position;
		// Both end points are captured once here, so moving this object later does not move the
		// range the gate slides along.
		openPosition = closedPosition + Vector3.up * openOffset;
		
		_locked = false;
	}
	
	void Update()
	{	
		ResearchBasicInfo gateResearchInfo = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Gate);
		
		if(currentGateLevelShown != gateResearchInfo.schemaResearch.current.level)
		{
			//Process destruction
			if (currentGate != null)
			{
				Destroy(currentGate);
				sprite = null;
				currentGate = null;
			}
			
			//Process construction
            currentGateLevelShown = gateResearchInfo.schemaResearch.current.level;
			
			currentGate = gateList.GetPrefabInstance(currentGateLevelShown);
		
			if(currentGate != null)
			{
				Hierarchy.ParentToAndResetLocals(currentGate.transform, this.transform);
				sprite = currentGate.GetComponentInChildren<SpriteRoot>();
			}
		}
		
		LevelManager lm = LevelManager.GetInstance();
		if ((lm != null) && (lm.team != null))
		{
			bool find = false;
			
			if (_locked == false)
			{
				foreach (Hero hero in lm.team.teamList) 
				{
					if (hero!=null) 
					if (Distance.X(hero.X, transform.position.x) < distanceFromPartyToOpen)
					{
						UpdateOpenGate();
						find = true;
						break;
					}
				}
			}
			
			// A locked gate skips the hero search, so it keeps closing even with heroes right next
			// to it.
			if (!find) UpdateCloseGate();
			PositionSprite();
		}
	}
	
	void UpdateOpenGate()
	{
		closed -= openSpeed * Time.deltaTime;
		closed = Mathf.Clamp01(closed);
	}
	
	void UpdateCloseGate()
	{
		closed += closeSpeed * Time.deltaTime;
		closed = Mathf.Clamp01(closed);
	}

	void PositionSprite()
	{
		currentGate.transform.position = Vector3.Lerp(openPosition, closedPosition, closed);
		
		// Example: with factor 0.3 and closed 0.5, the truncation is 0.3 + 0.7 * 0.5 = 0.65; fully
		// open gives 0.3 and fully closed gives 1.
		float truncatePercentage = openSpriteTruncateFactor + (1.0f-openSpriteTruncateFactor)*closed;
		sprite.TruncateTop(truncatePercentage);
	}
	
	public void Lock()
	{
		_locked = true;
	}
	
	public void Unlock()
	{
		_locked = false;
	}
}
