/*
 * Looks up event themes in a table-loaded array, either by theme id or by item set. Array.Find
 * returns the first matching entry, or null when none matches, so any later duplicate is never
 * returned.
 */
using System;

[Serializable]
public class SchemaTBTableEvents
{
    public SchemaTBTableEvents.EventInfo[] themes;

    public EventInfo GetEventInfo(int id)
    {
		return Array.Find(this.themes, (obj) => obj.themeId == id);
    }

    public EventInfo GetEventInfo(ItemSet itemSet)
    {
		return Array.Find(this.themes, (obj) => obj.set == itemSet);
    }

    [Serializable]
    public class EventInfo
    {
        public Stage regionLoot;

        public ItemSet set;

        public string name;

        public string bannedPassiveSkill;

        public DamageElement element;

        public float setMultiplier;

        public string questType;

        public int themeId;
    }
}
