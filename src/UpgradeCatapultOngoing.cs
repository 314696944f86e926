/*
 * Catapult variant of the ongoing-upgrade HUD. Init shows the icon for the current catapult
 * research level and displays the panel. Each frame, Update reads the reload state from the PvP
 * cache and feeds its ratio and remaining seconds to the shared bar, and it hides the panel
 * (firing the finished callback) once loading stops. Hurry queues a hurry-catapult request at the
 * price computed by the latest bar update.
 */
using UnityEngine;

public class UpgradeCatapultOngoing : UpgradeOngoingHUD 
{
	public void Init(System.Action<UpgradeOngoingHUD> OnFinished)
	{
		Type = UpgradeOngoingHUD.UpgradeOngoingType.Catapult;
		EventOnFinished = OnFinished;
		
		// The icon uses the current research level, whereas the research variant shows the next
		// level.
		int currentLevel = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Catapult).schemaResearch.current.level;
		GameObject catapultIcon = IconBankManager.Instance.GetWarmasterResearchesIcon(
			WarmasterResearch.Catapult, currentLevel, false );
		
		InitIcon(catapultIcon);
		
		Show();
	}
	
	protected override void Update()
	{
		base.Update();
		
		// Nothing updates before the cache has loaded or while the panel is hidden, so Hide runs
		// once per reload, when loading ends.
		if( CentralCache.HasLoaded() && Displayed )
		{
			CatapultReloadState reloadState = CachePVP.GetCatapultReloadState();
			if( reloadState.CurrentState == CatapultReloadState.State.Loading )
			{
				UpdateBarAndLabels(string.Empty, reloadState.Ratio, reloadState.GetTimeToCompleteInSeconds());
			}
			else
			{
				Hide();
			}
		}
	}
	
	protected override void Hurry()
	{
		HurryCatapultRequest request = new HurryCatapultRequest(_hurryPrice);
		RequestQueue.Instance.Add( request );
	}
	
	protected override BuildingType BuildingTypeToReturnToAfterNotEnoughResourcesPopup
	{
		get
		{
			return BuildingType.Keep;
		}
	}
}
