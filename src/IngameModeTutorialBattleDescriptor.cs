/*
 * Tutorial battle mode settings whose stage is taken from a prefab bank instance, so no separate
 * stage loading is requested.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[System.Serializable]
public class IngameModeTutorialBattleDescriptor : IngameModeDescriptor
{
	public override bool RequiresStageLoading
	{
		get
		{
			return false;
		}
	}

	public float cannonnerDamage = 5f;

	public override GameObject GetStagePrefab()
	{
		return PrefabBank.Instance.prefabBankModeCombatTutorial.tutorialCombatCastleRoot.gameObject;
	}
}
