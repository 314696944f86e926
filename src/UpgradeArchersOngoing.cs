/// <summary>
/// A HUD entry tracks archer conscription. Init sets the archer type, stores the finish callback,
/// takes its icon from the current Archer research level, and shows itself. Each frame after the
/// base update, it feeds the conscription ratio and remaining seconds to the progress bar while
/// archers are queued, and hides when none remain. Hurry queues a paid archer hurry request, and
/// after a not-enough-resources popup the view returns to the Keep.
/// </summary>
public class UpgradeArchersOngoing : UpgradeOngoingHUD
{
	public void Init(System.Action<UpgradeOngoingHUD> OnFinished)
	{
		Type = UpgradeOngoingHUD.UpgradeOngoingType.Archer;
		EventOnFinished = OnFinished;
		int level = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Archer).schemaResearch.current.level;
		UnityEngine.GameObject icon = IconBankManager.Instance.GetWarmasterResearchesIcon(WarmasterResearch.Archer, level, false);
		InitIcon(icon);
		Show();
	}

	protected override void Update()
	{
		base.Update();
		
		if (CentralCache.HasLoaded() && Displayed)
		{
			ArcherConscriptionState conscriptionState = CachePVP.GetArcherConscriptionState();
			
			// A count of zero means conscription is finished or was never started, so the entry
			// hides.
			if ( conscriptionState.ArcherCount > 0 )
			{
				UpdateBarAndLabels(string.Empty, conscriptionState.Ratio, conscriptionState.GetTimeToCompleteInSeconds());
			}
			else
			{
				Hide();
			}
		}
	}
	
	protected override void Hurry()
	{
		// _hurryPrice comes from the base HUD and is sent as it is.
		HurryArchersRequest workshopHurry = new HurryArchersRequest(_hurryPrice);
		RequestQueue.Instance.Add(workshopHurry);
	}
	
	protected override BuildingType BuildingTypeToReturnToAfterNotEnoughResourcesPopup
	{
		get
		{
			return BuildingType.Keep;
		}
	}
}
