/*
 * Lets the player collect a building's produced currency by tapping it. Activation either reports
 * full storage or queues a collect request. A successful response is split into loot drops that
 * spawn at pilePosition, one per frame. Each drop flies to a GUI icon and only then credits its
 * share and subtracts it from resourceToCollect. _isCollecting stops a second tap from starting
 * another request while one is running, and OnDestroy credits whatever had not yet arrived.
 */
using System;
using System.Collections;
using UnityEngine;

public class ResourceCollect : MultipleFloorBuilding
{
	public Currency resourceType;
	public GameObject resourceDrop;
	public string resourceIconName;

	public int minTimeToCollectInSeconds;
	public int dropCountPerPileLevel = 3;

	/// <summary>
	/// This is the the anchor for the spawned drops.
	/// Drops will fall out of this location.
	/// </summary>
	public Transform pilePosition;

	/// <summary>
	/// Amount from the last successful request that has not been credited yet.
	/// </summary>
	int resourceToCollect = 0;
	/// <summary>
	/// Time.time before which no further storage-full label is shown. It is set one second ahead,
	/// so repeated taps show at most one label per second.
	/// </summary>
	float _lastFeedbackTime = 0f;
	bool _isCollecting = false;

	/// <summary>
	/// Always reports the activation as handled. With the bank at or over its limit it gives
	/// feedback instead of collecting. Otherwise collecting starts only after strictly more than
	/// minTimeToCollectInSeconds since floor 0's last collect time.
	/// </summary>
	protected override bool HandleActivation()
	{
		if (CacheTeamInfo.GetBankBalance(resourceType) >= CacheTeamInfo.GetBankLimit(resourceType))
		{
			if (Time.time > _lastFeedbackTime)
			{
				_lastFeedbackTime = Time.time + 1f;
				FeedbackLabelUtil.CreateStorageFullFeedbackLabel(resourceType, pilePosition.position);
			}
			
			// show mini-tutorial to upgrade warehouse if it's not max yet
			if(!IsWarehouseFullyUpgraded())
			{
				IngameModeHomeCastle m = LevelManager.GetInstance().modeController as IngameModeHomeCastle;
				if(m!=null)
				{
					m.EnableFullStorageMiniTutorial();
				}
			}
		}
		else if ((TimeUtil.GetCorrectedUTCNow() - CacheTeamInfo.GetCollectTime(resourceType, 0)).TotalSeconds > minTimeToCollectInSeconds)
		{
			StartCoroutine(CollectCoroutine());
		}

		return true;
	}

	private bool IsWarehouseFullyUpgraded()
	{
		return	CacheHomeCastle.GetBuildingBasicInfo(BuildingType.Warehouse).GetFloorInfo(0).IsAtLastLevel() &&
				CacheHomeCastle.GetBuildingBasicInfo(BuildingType.Warehouse).GetFloorInfo(1).IsAtLastLevel() &&
				CacheHomeCastle.GetBuildingBasicInfo(BuildingType.Warehouse).GetFloorInfo(2).IsAtLastLevel() &&
				CacheHomeCastle.GetBuildingBasicInfo(BuildingType.Warehouse).GetFloorInfo(3).IsAtLastLevel();
	}

	IEnumerator CollectCoroutine()
	{
		// A tap during a pending request, or while drops are still spawning, ends here.
		if (_isCollecting)
		{
			yield break;
		}

		_isCollecting = true;

		CollectRequest request = new CollectRequest(resourceType, 10);
		RequestQueue.Instance.Add(request);
		// Waits on the queue's own coroutine until the request completes. A failed request spawns
		// nothing and only clears _isCollecting below.
		yield return RequestQueue.Instance.StartCoroutine(request.WaitForCompletion());

		if (request.WasSuccessful())
		{
			AnalyticsManager.Instance.Logger.LogResourcesCollected(resourceType, request.currencyValue, CacheTeamInfo.GetBankLimit(resourceType));

			resourceToCollect = request.currencyValue;
			int totalResources = request.currencyValue;
			
			// Determine how many drops we should spawn
			// If there are a small amount of resources in the pile.
			// We'll just spawn one drop per resource. Otherwise we'll use the formula.
			// 1 Pile == 3 Drops. 2 Piles == 6 Drops. 3 Piles = 9 Drops, etc.
			int totalDropCount = (totalResources <= (dropCountPerPileLevel*2))? 
			                      totalResources :
			                      Math.Max(1, gameObject.GetComponent<ResourcePileManager>().PileCount * dropCountPerPileLevel);

			// This is 0 only when the request returned no resources. With the default of 3, 5
			// resources give 5 drops, and 100 resources with PileCount 2 give 6 drops. PileCount 0
			// gives 1 drop through the Max. PileCount is read before Refresh, so it reflects the
			// pile before this collection.
			if(totalDropCount == 0)
			{
				_isCollecting = false;
				yield break;
			}
			
			// Refresh the pile graphics
			gameObject.GetComponent<ResourcePileManager>().Refresh();
			
			// play collection sound
			if(resourceType == Currency.Silver)
			{
				SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.silverCollect, false);
			}
			else if(resourceType == Currency.Stone)
			{
				SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.stoneCollect, false);
			}
			
			// Integer division: 100 resources over 6 drops gives 16 per drop.
			int resourcesPerDrop = totalResources / totalDropCount;
			
			for (int i = 0; i < totalDropCount; i++)
			{
				GameObject drop = Instantiate(resourceDrop) as GameObject;
				drop.transform.position = pilePosition.position;
				drop.GetComponent<LootDrop>().Initialize(new CurrencyAmount(resourceType, resourcesPerDrop), Collected, false);
				yield return null;
			}
		}

		_isCollecting = false;
	}

	void Collected(LootDrop dropInstance, bool collided)
	{
		// The flight runs on the drop's own coroutine, so it stops if the drop is destroyed.
		dropInstance.StartCoroutine(AnimateLoot(dropInstance, resourceIconName));
	}

	IEnumerator AnimateLoot(LootDrop dropInstance, string resourceIconName)
	{
		GameObject iconObject = GameObject.Find(resourceIconName);

		Hierarchy.SetLayerRecursively(dropInstance.gameObject, CollisionLayers.GUI);

		dropInstance.transform.localScale = Vector3.one;
		dropInstance.GetComponent<LootDrop>().DisablePhysics();

		// Maps the main camera's view to the GUI camera through viewport coordinates, so the drop
		// starts where it appeared on screen.
		Vector3 initPos = Camera.main.WorldToViewportPoint(dropInstance.transform.position);
		initPos = GUICamera.Instance.camera.ViewportToWorldPoint(initPos);
		initPos = new Vector3(initPos.x, initPos.y, 0.1f);

		Vector3 finalPos = iconObject.transform.position;
		finalPos = new Vector3(finalPos.x, finalPos.y, 0.1f);
		
		dropInstance.transform.position = initPos;

		Vector3 initVel = Vector3.zero;

		// SmoothDamp with a 0.7 second smoothing time eases the drop in until it is within 0.01
		// units. A drop destroyed on the way credits nothing.
		while(dropInstance != null && (finalPos - dropInstance.transform.position).magnitude > .01f)
		{
			dropInstance.transform.position = Vector3.SmoothDamp(dropInstance.transform.position, 
			                                                     finalPos, 
			                                                     ref initVel, 
			                                                     0.7f);
			yield return null;
		}
		
		if(dropInstance != null)
		{
			Destroy(dropInstance.gameObject);
			CacheTeamInfo.AddCurrencyAmount(dropInstance.currencyAmount);
			resourceToCollect -= dropInstance.currencyAmount.amount;
		}
	}
	
	void OnDestroy()
	{
		// Credits the part that in-flight drops had not delivered.
		if (resourceToCollect > 0)
		{
			CacheTeamInfo.AddCurrency( resourceType, resourceToCollect);
		}
	}
}
