/*
 * Holds the home-castle prefab references assigned in the inspector, such as the root, HUD,
 * building buttons and popups. On Awake it registers itself with PrefabBank through
 * SetModeHomeCastleBank.
 */
using UnityEngine;

public class PrefabBankModeHomeCastle : MonoBehaviour 
{
	public HomeCastleRoot homeCastleRootPrefab;
	public HomeCastleHUD homeCastleHUDPrefab;
	public UpgradeBuildingButton upgradeBuildingButtonPrefab;
	/// <summary>
	/// The build and construct buttons use the same UpgradeBuildingButton type as the upgrade
	/// button, each with its own prefab.
	/// </summary>
	public UpgradeBuildingButton buildBuildingButtonPrefab;
	public UpgradeBuildingOngoing upgradeBuildingOngoingPrefab;
	
	public UpgradeBuildingPopup upgradeBuildingPopupPrefab;
	public HurryBuildingPopup hurryBuildingPopupPrefab;
	public UpgradeBuildingButton constructBuildingButtonPrefab;
	
	public PeaceTreatyPopup peaceTreatyPopupPrefab;
	
	public DailyRewardPopup dailyRewardPopupPrefab;
	public DailyRewardPopupOld dailyRewardPopupOldPrefab;
	public StarterChestOfferPopup staterChestOfferPopupPrefab;
		
	public MissionHomeCastlePopup missionHomeCastlePopup;
	public EndSeasonPopup endSeasonPopup;
	public ShowGiftPopup giftPopup;
	
	public MissionCompleteNotification missionCompletePrefab;
	
	public ThemedSeasonPopup themedSeasonPopupPrefab;
	public ThemedSeasonPopup themedSeasonSetPopupPrefab;
	
	void Awake() 
	{
		PrefabBank.Instance.SetModeHomeCastleBank(this);
	}
}
