/*
 * Wraps a damage area as a team memory entry that lasts for the area's duration, and adds it to a
 * team list only when no entry there has the same name and area x position.
 */
using System.Collections.Generic;

public class DamageAreaMemoryEntry : TeamMemoryEntry
{
	public readonly DamageArea DamageAreaInfo;

	public DamageAreaMemoryEntry(TeamWorkMemoryNames name, DamageArea dmgArea) : base(name, dmgArea.duration)
	{
		DamageAreaInfo = dmgArea;
	}

	public override bool Compare(TeamMemoryEntry tme)
	{
		if (tme is DamageAreaMemoryEntry)
		{
			return (tme.EntryName == this.EntryName && (tme as DamageAreaMemoryEntry).DamageAreaInfo.transform.position.x == DamageAreaInfo.transform.position.x);
		}

		return false;
	}

	public override bool OnAddToMemory(ref List<TeamMemoryEntry> team)
	{
		foreach (TeamMemoryEntry tme in team)
		{
			if (Compare(tme)) return false;
		}
		team.Add(this);
		return true;
	}
}
