/*
 * Scene singleton holding references to the management screen's popup controllers. Awake sets the
 * static instance and OnDestroy clears it. When the field is null, the Instance getter searches
 * the scene for the object by name, so a caller that runs before this Awake still gets the
 * component.
 */
using UnityEngine;

public class PrefabBankManagement : MonoBehaviour
{
	private static PrefabBankManagement instance;

	public NotEnoughResourcesPopup notEnoughResourcesPopup;
	public InformationPopup informationPopup;
	public MenuGoldSellerController goldSellerPopup;
	public MenuKeepController keepPopup;
	public MenuWarMasterController warmasterPopup;
	public MenuBlacksmithController blacksmithPopup;
	public MenuWarehouseController warehousePopup;
	public MenuPetShopController petshopPopup;
	public MenuBazaarController bazaarPopup;
	public MenuTavernController tavernPopup;
	public MenuArmoryController barracksPopup;
	public PlayerAccountPopup playerAccountPopup;
	public BlacksmithSetBonusPopup setBonusPopup;
	public AccountConflictPopup accountConflictPopup;
	public InviteFriendsPopup inviteFriendsPopup;
	public WatchVideoPopupController videoAdsPopup;

	public static PrefabBankManagement Instance
	{
		get
		{
			if (instance == null)
			{
				// GameObject.Find sees only active objects, so this fallback needs an active
				// object named exactly PrefabBankManagement that carries this component.
				instance = GameObject.Find("PrefabBankManagement").GetComponent<PrefabBankManagement>();
			}
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		// Clearing here stops Instance from returning a destroyed component after the scene
		// unloads; the next access searches again.
		instance = null;
	}
}
