using System.Collections.Generic;
using UnityEngine;

/* GenericMemoryEntry
 * 
 * This class represents a microfact in memory that can be analysed by the AI
 * Only one entry with the same name is kept in memory
 * 
 */

public class GenericMemoryEntry : TeamMemoryEntry
{

    public GenericMemoryEntry(TeamWorkMemoryNames name, float lifeTime)
        : base(name, lifeTime)
    {
    }

    // When adding a new event to memory the event should be checked for replacement chance based on rules
    public override bool Compare(TeamMemoryEntry tme)
    {
        return tme.EntryName == this.EntryName;
    }

    // Called when the microfact is added to memory
    public override bool OnAddToMemory(ref List<TeamMemoryEntry> team)
    {
        foreach (TeamMemoryEntry entry in team)
        {
            if (this.Compare(entry))
                return false;
        }

        team.Add(this);
        return true;

    }
}
