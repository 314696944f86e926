/*
 * Runs the base for home-castle game modes, which are always pacifist. It opens the player account
 * popup and the gold seller popup from prefabs. It also forwards world-map navigation requests to
 * whoever subscribed to the two events. A flag lets a subclass block those requests for a time,
 * and the building hooks are left empty for subclasses to fill in.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class IngameModeHomeCastleGeneric : IngameModeController
{
	public System.Action EventGotoWorldMap;
	public System.Action<Mission> EventGoToWorldMapWithFocusOn;

	protected Building							_activeBuilding;

 	protected Dictionary<BuildingType, float>  _buildingXs;

	/// <summary>
	/// While false, both world-map requests are silently dropped; EnableGotoWorldMap and
	/// DisableGotoWorldMap toggle it.
	/// </summary>
	protected bool _enableGotoWorldMap = true;

	public override bool Pacifist
	{
			get
			{
				return true;
			}
	}
	
	public virtual void OnGotoHomeCastleBuilding(BuildingType building)
	{

	}

	public virtual void OnBackToHomeCastle(BuildingType buildingType, bool refresh)
	{

	}

	public void OnShowPlayerAccountPopup(bool showGauntlet = false)
	{
		PlayerAccountPopup accountPopup = (PlayerAccountPopup)GameObject.Instantiate(PrefabBankManagement.Instance.playerAccountPopup);
		if (showGauntlet) accountPopup.ShowGauntlet ();
	}

	public void OnGotoGoldSeller(Currency currency)
	{
		MenuGoldSellerController goldSellerMenu = GameObject.Instantiate(PrefabBankManagement.Instance.goldSellerPopup) as MenuGoldSellerController;
		goldSellerMenu.FocusOption(currency);
		// Closing the gold seller calls OnBackToHomeCastle, which does nothing here unless a
		// subclass overrides it.
		goldSellerMenu.EventBackToHomeCastle = OnBackToHomeCastle;
	}

	public void OnGotoWorldMap()
	{
		// Nothing happens if no listener is attached or navigation is disabled.
		if (EventGotoWorldMap != null && _enableGotoWorldMap) {
			EventGotoWorldMap ();
		}
	}
	public void OnGotoWorldMapWithFocusOn(Mission mission)
	{
		if (EventGoToWorldMapWithFocusOn != null && _enableGotoWorldMap) {
			EventGoToWorldMapWithFocusOn (mission);
		}
	}
	public void EnableGotoWorldMap()
	{
		_enableGotoWorldMap = true;
	}
	public void DisableGotoWorldMap()
	{
		_enableGotoWorldMap = false;
	}
}
