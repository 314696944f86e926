/*
 * Serializable settings for entering the home castle: where the team starts and which building
 * menu to open first. They also supply the weather from the themed season and the home castle
 * stage prefab, and an asset wrapper returns the stored descriptor.
 */
using UnityEngine;

[System.Serializable()]
public class IngameModeHomeCastleDescriptor : IngameModeDescriptor {
	public HomeCastleStartPoint startPoint ;
	public BuildingType _menuToOpen = BuildingType.Invalid;
	public IngameModeHomeCastleDescriptor() {
		startPoint = new HomeCastleStartPoint(BuildingType.Invalid) ;
	}

	public override Weather GetWeather() {
		return CacheThemedSeason.GetCurrentWeather();
	}

	public override GameObject GetStagePrefab() {
		return PrefabBank.Instance.prefabBankModeHomeCastle.homeCastleRootPrefab.gameObject;
	}
}

public class IngameModeHomeCastleDescriptorAsset : IngameModeDescriptorAsset {
	public IngameModeHomeCastleDescriptor descriptor;
	
	public override IngameModeDescriptor GetDescriptor() {
		return descriptor;
	}
}
