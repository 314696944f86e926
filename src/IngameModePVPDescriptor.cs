/*
 * Holds raw PvP team data and converts it into TeamInformation for the game modes. Every character
 * schema is turned into a fully restored CharInformation, and null entries stay null. The enemies
 * and allies arrays feed the per-team conversions. enemyTeamInfo feeds the single-team conversion,
 * which also handles a mercenary and clears sidearms sitting in the wrong slot.
 */
using UnityEngine;

public class IngameModePVPDescriptor : IngameModeDescriptor
{
	public class PVPTeamInfo
	{
		public SchemaCharacter[] schemaCharacters;
		public PetInformation pet;
		public SchemaMercenary mercenary;
	}
	
	public PVPTeamInfo[] enemies;
	public PVPTeamInfo[] allies;
	public PVPTeamInfo enemyTeamInfo;

	public TeamInformation[] GetEnemiesInformations()
	{
		TeamInformation[] teamInfos = new TeamInformation[enemies.Length];
        for (int i = 0; i < teamInfos.Length; i++)
        {
			// Each schema goes through LifeFullyRestored, so a null schema keeps a null slot.
			// These teams never carry a mercenary, and their source is None.
			CharInformation[] charInfos = System.Array.ConvertAll(enemies[i].schemaCharacters, LifeFullyRestored);
			teamInfos[i] = new TeamInformation(charInfos, enemies[i].pet, null, SchemaMercenary.SourceType.None);
        }
        return teamInfos;
	}

	public TeamInformation[] GetAlliesInformations()
	{
		TeamInformation[] teamInfos = new TeamInformation[allies.Length];
        for (int i = 0; i < teamInfos.Length; i++)
        {
			CharInformation[] charInfos = System.Array.ConvertAll(allies[i].schemaCharacters, LifeFullyRestored);
			teamInfos[i] = new TeamInformation(charInfos, allies[i].pet, null, SchemaMercenary.SourceType.None);
		}

        return teamInfos;
	}
	
	public TeamInformation GetTeamInformation()
	{
		// Unlike the list conversions, this builds one team and may include the mercenary's
		// CharInformation and source.
		CharInformation[] charInfos = System.Array.ConvertAll(enemyTeamInfo.schemaCharacters, LifeFullyRestored);
		
		CharInformation mercenaryCharInfo = null;
		SchemaMercenary.SourceType soucreType = SchemaMercenary.SourceType.None;
		if(enemyTeamInfo.mercenary != null)
		{
			mercenaryCharInfo = enemyTeamInfo.mercenary.charInfo;
			soucreType = enemyTeamInfo.mercenary.Source;
			
			// The mercenary's charInfo is the object held by the descriptor. An item in its
			// Sidearm position whose own slot is not Sidearm is removed in place.
			Item sidearm = mercenaryCharInfo.inventory.Sidearm;
			if((sidearm != null) 
				&& (sidearm.slot != EquipSlot.Sidearm))
			{
				mercenaryCharInfo.inventory.SetItemAtSlot(EquipSlot.Sidearm, null);
			}
		}

		foreach(CharInformation charInfo in charInfos) {
			// Null character entries are skipped; the others get the same sidearm check as the
			// mercenary.
			if(charInfo != null) {
				Item sidearm = charInfo.inventory.Sidearm;
				if((sidearm != null) 
					&& (sidearm.slot != EquipSlot.Sidearm))
				{
					charInfo.inventory.SetItemAtSlot(EquipSlot.Sidearm, null);
				}
			}
		}
		
		return new TeamInformation(charInfos, enemyTeamInfo.pet, mercenaryCharInfo, soucreType);
	}

	/// <summary>
	/// Converts one schema, returning null for a null schema so that ConvertAll keeps array
	/// positions aligned.
	/// </summary>
	private static CharInformation LifeFullyRestored(SchemaCharacter schem)
	{
		if(schem == null) return null;
		return schem.GetCharInformationFullyRestored();
	}
}
