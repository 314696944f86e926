/*
 * Holds crafting expectations per character type, equipment slot and cost.
 * CraftingExpectationsCalculator computes them synchronously, and SetDirty drops them until the
 * next reload.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompleteCraftingInfo
{
	public Dictionary<CharType, Dictionary<EquipSlot, Dictionary<CraftCost, CraftingExpectations>>> expectations;
	
	public CompleteCraftingInfo()
	{
	}
	
	public CraftingExpectations GetExpectations(CharType charType, EquipSlot slot, CraftCost cost)
	{
		// Throws KeyNotFoundException when any of the three keys is missing.
		return expectations[charType][slot][cost];
	}
}

public static class CacheCrafting
{
	private static CompleteCraftingInfo info;
	
	public static void SetDirty()
	{
		info = null;
	}
	
	public static bool IsDirty
	{
		get
		{
			return info == null;
		}
	}
	
	public static void WaitForCraftingExpectations()
	{
		if (info == null)
		{
			ReloadCraftingExpectations();
		}
	}
	
	public static void ReloadCraftingExpectations()
	{
		info = CraftingExpectationsCalculator.Calculate();
	}
	
	public static CraftingExpectations GetExpectations(CharType charType, EquipSlot slot, CraftCost cost)
	{
		// Returns null rather than computing anything when nothing is cached, so call
		// WaitForCraftingExpectations first.
		return info != null ? info.GetExpectations(charType, slot, cost) : null;
	}
};
