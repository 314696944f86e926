using System.Collections.Generic;
using UnityEngine;

/* TeamMemoryEntry
 * 
 * This class represents a microfact in memory that can be analysed by the AI
 * The Entry also knows how to manage itself based on time spent in memory
 * 
 */

public abstract class TeamMemoryEntry : IMemoryEntry
{
    public readonly TeamWorkMemoryNames EntryName;
    public readonly float TimeCreated;
    private readonly float totalLifeTime;
    
    public TeamMemoryEntry(TeamWorkMemoryNames name, float lifeTime)
    {
        EntryName = name;
        TimeCreated = Time.time;
        // Stores the absolute expiry time. A lifetime of zero or less gives -1, meaning the entry
        // never expires.
        totalLifeTime = lifeTime > 0 ? Time.time + lifeTime : -1;
    }

    // When adding a new event to memory the event should be checked for replacement chance based on rules
    public abstract bool Compare(TeamMemoryEntry tme);

    // Called when the microfact is added to memory
    public abstract bool OnAddToMemory(ref List<TeamMemoryEntry> team);

    // If the microfact is expired it will be removed
    public bool IsExpired()
    {
        return totalLifeTime > 0 && totalLifeTime < Time.time;
    }
}
