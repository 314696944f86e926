/*
 * Research variant of the ongoing-upgrade HUD. Init records which research is running, shows the
 * icon for its next level and displays the panel. Update hides the panel once the cache reports no
 * research upgrade ongoing, and otherwise refreshes the bar from that research's progress. Hurry
 * queues a hurry-research request for that research at the current price.
 */
using UnityEngine;

public class UpgradeResearchOngoing : UpgradeOngoingHUD 
{
	/// <summary>
	/// This stays Invalid until Init sets it, and Update and Hurry both use it.
	/// </summary>
	private WarmasterResearch _research = WarmasterResearch.Invalid;

	public void Init(WarmasterResearch research, System.Action<UpgradeOngoingHUD> OnFinished)
	{
        Type = UpgradeOngoingType.Research;
		_research = research;
		EventOnFinished = OnFinished;

		ResearchBasicInfo info = CacheHomeCastle.GetResearchBasicInfo(research);
		GameObject researchIcon = IconBankManager.Instance.GetWarmasterResearchesIcon(research, info.schemaResearch.current.NextLevel, false);

		InitIcon(researchIcon);

		Show();
	}

	protected override void Update()
	{
		base.Update();

		if( CentralCache.HasLoaded() && Displayed )
		{
			// Hide does not end the method, so the rest of this frame's update still runs after
			// the panel is hidden.
			if( CacheHomeCastle.GetResearchUpgradeOngoing() == null )
			{
				Hide();
			}

			TouchInfo touchInfo = InputInfo.Instance.TouchForObject(GUICamera.Instance.camera, _hurryButton.gameObject);
			if (touchInfo != null)
			{
				if (touchInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
				{
					touchInfo.buttonActing = true;
				}
			}


			ResearchBasicInfo info = CacheHomeCastle.GetResearchBasicInfo(_research);
			// When no info is found, the bar keeps its last values for this frame.
			if (info != null)
			{
				UpdateBarAndLabels(string.Empty, info.GetUpgradePercentage(), info.GetUpgradeTimeRemainingInSeconds());
			}
		}
	}

	protected override void Hurry()
	{
		HurryResearchRequest request = new HurryResearchRequest(_research, _hurryPrice);
		RequestQueue.Instance.Add( request );
	}

	protected override BuildingType BuildingTypeToReturnToAfterNotEnoughResourcesPopup
	{
		get
		{
			return BuildingType.Warmaster;
		}
	}
}
