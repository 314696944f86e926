using System.Collections.Generic;

/* TeamMemory
 * 
 * This class holds the Entries of memory related to game events
 * In the future can require a garbage class for deleting expired events
 */

public class TeamMemory
{
    private List<TeamMemoryEntry> _teamMemoryEntryList; // All the events that happened

    public TeamMemory(AITeamController owner)
    {
        _teamMemoryEntryList = new List<TeamMemoryEntry>();
        Owner = owner;
    }

    // Add a new event entry in memory
    public bool AddMemory(TeamMemoryEntry tme)
    {
        this.Refresh();
        return tme.OnAddToMemory(ref _teamMemoryEntryList);
    }

    // Get the first registered event by type in memory
    public T GetMemory<T>() where T : TeamMemoryEntry
    {
        foreach (TeamMemoryEntry entry in _teamMemoryEntryList)
        {
            if (entry is T)
            {
                return entry as T;
            }
        }
        return null;
    }

    // Get registered events by type in memory
    public List<T> GetAllMemory<T>() where T : TeamMemoryEntry
    {
        List<T> returnList = new List<T>();
        foreach (TeamMemoryEntry entry in _teamMemoryEntryList)
        {
            if (entry is T)
                returnList.Add(entry as T);
        }
        if (returnList.Count == 0)
            return null;
        return returnList;
    }

    // Delete expired entries
    private void Refresh()
    {
        // Backwards loop so removals do not shift entries that are still unvisited.
        for (int i = _teamMemoryEntryList.Count - 1; i >= 0; i--)
            if (_teamMemoryEntryList[i].IsExpired())
                _teamMemoryEntryList.Remove(_teamMemoryEntryList[i]);
    }

    public AITeamController Owner { get; private set; }
}
