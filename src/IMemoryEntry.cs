/*
 * Entry that adds itself to a team list passed by reference, so it may replace the list, and
 * compares against an entry.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IMemoryEntry {
    bool OnAddToMemory(ref List<TeamMemoryEntry> team);
    bool Compare(TeamMemoryEntry tme);
}
