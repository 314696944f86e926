/*
 * Turns serialized team asset data into a TeamInformation. Each character asset, and the optional
 * mercenary asset, yields its CharInformation, and each gets its inventory stats set. The
 * mercenary also receives the configured life percentage.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetTeamInformation
{
	public AssetCharInformation [] assetsChars;
	public PetInformation pet;
	public AssetCharInformation assetMercenary;
	public float mercenaryLife;
	
	public TeamInformation BuildTeamInformation()
	{
		CharInformation [] chars = Array.ConvertAll(assetsChars, x => x.BuildCharInformation());
		foreach(CharInformation c in chars)
			c.inventory.SetInventoryStats();
		
		CharInformation mercenary;
		// A missing mercenary asset gives the team a null mercenary.
		if(assetMercenary != null)
		{
			mercenary = assetMercenary.BuildCharInformation();
			// BuildCharInformation returns the asset's own stored field, so these writes change
			// that stored object.
			mercenary.lifePercentage = mercenaryLife;
			mercenary.inventory.SetInventoryStats();
		}
		else
		{
			mercenary = null;
		}
		
		TeamInformation teamInformation = new TeamInformation(chars, pet, mercenary, SchemaMercenary.SourceType.None);
		return teamInformation;
	}
}
