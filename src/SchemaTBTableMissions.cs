/*
 * Holds the mission tables: the main Missions array is read by position, while management missions
 * are searched by their id field.
 */
using System;

public class SchemaTBTableMissions
{
    public ManagementMissons Management;
    public MissionInfo[] Missions;

    public MissionInfo GetMissionInfo(int id)
    {
        // id is used as an array index here, not matched against MissionInfo.id, so it must lie in
        // 0..Missions.Length - 1.
        return Missions[id];
    }

    public MissionInfo GetManagementMissionInfo(int id)
    {
        // Returns the first entry whose id matches, or null when none does; Management must be
        // set.
        return Array.Find(Management.Missions, obj => obj.id == id);
    }

    public class MissionInfo
    {
        public int amount;
        public int chance;
        public float craftvariation;
        public int expiretimehours;
        public string goldtest;
        public int id;
        public int missiontimehours;
        public string missiontype;
        public string objective;
        public int playerlvlmax;
        public int playerlvlmin;
        public int quantity;
        public int questlevelmin;
        public string reward;
        public string rewardtest;
        public string rewardtype;
        public bool status;
        public string text;
        public string title;
        public string txttest;
    }

    public class ManagementMissons
    {
        public MissionInfo[] Missions;
    }
}
