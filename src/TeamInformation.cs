/*
 * Serializable team record of character entries, an optional pet and an optional mercenary with
 * its source; the helper methods treat null as absent.
 */
using System;

[Serializable]
public class TeamInformation
{
	// Player Info
	public CharInformation[] chars;
	public PetInformation pet;
	public CharInformation mercenary;
	public SchemaMercenary.SourceType mercenarySource;

	public TeamInformation()
	{
		chars = null;
		pet = null;
		mercenary = null;
	}

	public TeamInformation(CharInformation[] chars, PetInformation pet, CharInformation mercenary,SchemaMercenary.SourceType mercenarySource = SchemaMercenary.SourceType.None)
	{
		this.chars = chars;
		this.pet = pet;
		this.mercenary = mercenary;
		this.mercenarySource = mercenarySource;
	}

	public bool HasMercenary()
	{
		return (mercenary != null);
	}
	public bool HasPet()
	{
		// A pet object whose type is Invalid also counts as no pet.
		return pet != null && (pet.petType != PetType.Invalid);
	}
	
	public int GetTeamLength()
	{
		int teamLength = 0;
		// chars must be set first, because the parameterless constructor leaves it null; null
		// slots are skipped, so {a, null, b} counts 2.
		foreach(CharInformation c in chars)
		{
			if(c != null)	teamLength++;
		}
		
		return teamLength;
	}
}
