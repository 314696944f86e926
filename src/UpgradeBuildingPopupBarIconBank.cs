/*
 * Maps each bar icon kind to an icon prefab assigned in the Inspector. It hands out a new instance
 * of that prefab, which the caller then parents and keeps.
 */
using UnityEngine;

public class UpgradeBuildingPopupBarIconBank : MonoBehaviour 
{
	public GameObject armoryReductionIcon;
	public GameObject blacksmithAttackIcon;
	public GameObject blacksmithArmorIcon;
	public GameObject blacksmithHpIcon;
	public GameObject silverProductionIcon;
	public GameObject silverCapacityIcon;
	public GameObject stoneProductionIcon;
	public GameObject stoneCapacityIcon;
	
	public GameObject GetIcon(UpgradeBuildingPopupBarIcon type)
	{
		// Every call instantiates a new copy, so each bar setup produces its own icon object.
		switch(type)
		{
		case UpgradeBuildingPopupBarIcon.ArmoryReduction:
			return Instantiate( armoryReductionIcon ) as GameObject;
		
		case UpgradeBuildingPopupBarIcon.BlacksmithAttack:
			return Instantiate( blacksmithAttackIcon ) as GameObject;
			
		case UpgradeBuildingPopupBarIcon.BlacksmithArmor:
			return Instantiate( blacksmithArmorIcon ) as GameObject;
			
		case UpgradeBuildingPopupBarIcon.BlacksmithHp:
			return Instantiate( blacksmithHpIcon ) as GameObject;
			
		case UpgradeBuildingPopupBarIcon.SilverProduction:
			return Instantiate( silverProductionIcon ) as GameObject;
			
		case UpgradeBuildingPopupBarIcon.SilverCapacity:
			return Instantiate( silverCapacityIcon ) as GameObject;
			
		case UpgradeBuildingPopupBarIcon.StoneProduction:
			return Instantiate( stoneProductionIcon ) as GameObject;
			
		case UpgradeBuildingPopupBarIcon.StoneCapacity:
			return Instantiate( stoneCapacityIcon ) as GameObject;
		}
		
		// Any icon kind not listed in the switch yields null.
		return null;
	}
}
