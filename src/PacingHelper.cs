/*
 * Tracks three pacing levels for an AI team (threat, tension and tempo) and recomputes each on
 * every Update call from damage taken, remaining life, foe skill use, distance and recent planner
 * states. Each level goes into its own run-length log: a repeated level extends the last entry's
 * count, and a change adds a new entry. The Measure methods walk those logs backwards to turn
 * recent levels into a weighted score. The constructor seeds every log, so the update methods can
 * always read a last entry.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Game.AI;

/* 
 * This class checks the situation on the arena:
 *    - Threat
 *    - Tension
 *    - Tempo
 */

[System.Serializable]
public class PacingHelper
{
    /// <summary>
    /// Ordered from least to most intense; each update method picks one per call by thresholding a
    /// score.
    /// </summary>
    public enum Level
    {
        Low, Medium, High
    }

    public Level Threat;
    public Level Tension;
    public Level Tempo;

    /// <summary>
    /// Sets the width of the Medium threat band around a foe-to-friend damage ratio of 1; with 0.3
    /// the band runs from 0.7 to 1.3.
    /// </summary>
    private float _courage;
    private Planner _planner;
    private AITeamController _team;

    /// <summary>
    /// Run-length histories: each entry holds a level and how many consecutive Update calls
    /// produced it.
    /// </summary>
    public List<LevelLog> _ThreatLog;
    public List<LevelLog> _TensionLog;
    public List<LevelLog> _TempoLog;
    public List<CriteriaLog> _CriteriaLog;

    [System.Serializable]
    public class LevelLog
    {
        public Level level;
        public int seconds;

        public LevelLog(Level level, int seconds)
        { this.level = level; this.seconds = seconds;  }
    }

    /// <summary>
    /// A snapshot of movement criteria, aggressor criteria, formation and a time value; the
    /// constructor seeds the log with one such entry.
    /// </summary>
    [System.Serializable]
    public class CriteriaLog
    {
        public readonly TeamMovementBehaviour.MovementAttackCriteria movementCriteria;
        public readonly TeamMovementBehaviour.AgressorsCriteria agressorCriteria;
        public readonly TeamAssignFormation.Formations formation;
        public float time;

        public CriteriaLog(TeamMovementBehaviour.MovementAttackCriteria movement, TeamMovementBehaviour.AgressorsCriteria agressors, TeamAssignFormation.Formations formation, float time)
        { movementCriteria = movement; agressorCriteria = agressors; this.formation = formation; this.time = time; }
    }

    public PacingHelper(AITeamController team, Planner planner)
    {
        Threat = Tension = Tempo = Level.Low;   
        _team = team;
        _courage = 0.3f;    // Should be a team personality trait
        _planner = planner;

        _ThreatLog = new List<LevelLog>();
        // Each log starts with a zero-length Low entry. The update methods read the last entry, so
        // they never index an empty list, and this entry adds nothing to measured scores.
        _ThreatLog.Add(new LevelLog(Level.Low, 0));
        _TensionLog = new List<LevelLog>();
        _TensionLog.Add(new LevelLog(Level.Low, 0));
        _TempoLog = new List<LevelLog>();
        _TempoLog.Add(new LevelLog(Level.Low, 0));
        _CriteriaLog = new List<CriteriaLog>();
        _CriteriaLog.Add(new CriteriaLog(TeamMovementBehaviour.MovementAttackCriteria.Follow, 
            TeamMovementBehaviour.AgressorsCriteria.All, TeamAssignFormation.Formations.HighestArmorFirst, 1));
    }

    public int MeasureLastNSecondsOfThreat(int seconds, int highValue, int mediumValue, int lowValue)
    {
        return MeasureLastNSeconds(_ThreatLog, seconds, highValue, mediumValue, lowValue);
    }

    public int MeasureLastNSecondsOfTension(int seconds, int highValue, int mediumValue, int lowValue)
    {
        return MeasureLastNSeconds(_TensionLog, seconds, highValue, mediumValue, lowValue);
    }

    public int MeasureLastNSecondsOfTempo(int seconds, int highValue, int mediumValue, int lowValue)
    {
        return MeasureLastNSeconds(_TempoLog, seconds, highValue, mediumValue, lowValue);
    }

    /// <summary>
    /// Walks the log from the newest entry toward the oldest. It adds highValue, mediumValue or
    /// lowValue once per counted unit of each entry, until the count passes seconds or the log runs
    /// out. A shorter history yields a smaller sum, and seconds of zero or less returns 0.
    /// </summary>
    private int MeasureLastNSeconds(List<LevelLog> list, int seconds, int highValue, int mediumValue, int lowValue)
    {
        int returnValue = 0;
        int interactionCounter = 0;
        int index = list.Count - 1;

        while (interactionCounter < seconds)
        {
            for (int i = 0; i < list[index].seconds; i++)
            {
                if (list[index].level == PacingHelper.Level.High)
                    returnValue += highValue;
                else if (list[index].level == PacingHelper.Level.Medium)
                    returnValue += mediumValue;
                else
                    returnValue += lowValue;
                if (++interactionCounter > seconds)
                    break;
            }

            // Stepping past the oldest entry ends the walk even if fewer than seconds units were
            // found.
            if (--index < 0)
                break;
        }
        return returnValue;
    }

    /// <summary>
    /// Sums, rather than averages, each alive member's damage over the last three seconds as a
    /// fraction of max life, for both teams. It then compares the foe sum to the friend sum. For
    /// example, friends 0.2 and foes 0.1 give 0.5, below 0.7, so High; foes 0.3 give 1.5, above
    /// 1.3, so Low.
    /// </summary>
    private void UpdateThreat()
    {
        float FriendLifePercentageAvg = 0;
        float FoeLifePercentageAvg = 0;

        foreach (Hero hero in _team.GetAliveMembers())
        {
            FriendLifePercentageAvg += (hero.GetMemory().DamageTakenLastSeconds(3) / hero.GetMaxLife());
        }

        TeamController foeTeam = _team.GetEnemyTeam();
        if (foeTeam != null)
        {
            foreach (Hero hero in foeTeam.GetAliveMembers())
            {
                FoeLifePercentageAvg += hero.GetMemory().DamageTakenLastSeconds(3) / hero.GetMaxLife();
            }
        }

        // No damage to the own team means Low whatever the foes took, and this check also keeps
        // the ratio below from dividing by zero.
        if (FriendLifePercentageAvg == 0)
        {
            Threat = Level.Low;
        }
        else if (FoeLifePercentageAvg / FriendLifePercentageAvg < 1.0f - _courage)
        {
            Threat = Level.High;
        }
        else if (FoeLifePercentageAvg / FriendLifePercentageAvg > 1.0f + _courage)
        {
            Threat = Level.Low;
        }
        else
        {
            Threat = Level.Medium;
        }

        // Extends the current run when the level is unchanged, otherwise starts a new run of one.
        if (_ThreatLog[_ThreatLog.Count - 1].level == Threat)
            _ThreatLog[_ThreatLog.Count-1].seconds += 1;
        else
            _ThreatLog.Add(new LevelLog(Threat, 1));
    }

    /// <summary>
    /// Builds a score: +2 if the team's summed life percentages fall under 0.9, or +1 if under 2.0;
    /// +1 per foe using a skill; +1 if the teams are within 1.5 on X. For example, a sum of 1.5 and
    /// one foe skill give 2, so High.
    /// </summary>
    private void UpdateTension()
    {
        float FriendLifePercentageAvg = 0;
        TeamController foeTeam = _team.GetEnemyTeam();
        int tensionValue = 0;

        foreach (Hero hero in _team.GetAliveMembers())
        {
            FriendLifePercentageAvg += (hero.GetMaxLifePercentage());
        }

        if (FriendLifePercentageAvg < 0.9f)    // Team of one with half life
            tensionValue += 2;
        else if (FriendLifePercentageAvg < 2.0f)  // Team of 2 or 3
            tensionValue += 1;

        if (foeTeam != null)
        {
            foreach (Hero hero in foeTeam.GetAliveMembers())
            {
                if (hero.IsUsingSkill)
                    tensionValue += 1;
            }

            if (Distance.X(foeTeam.X, _team.X) < 1.5f)
                tensionValue += 1;      // Foe is close enough to be a melee threat
        }

        if (tensionValue > 1)
            Tension = Level.High;
        else if (tensionValue > 0)
            Tension = Level.Medium;
        else
            Tension = Level.Low;

        if (_TensionLog[_TensionLog.Count - 1].level == Tension)
            _TensionLog[_TensionLog.Count - 1].seconds += 1;
        else
            _TensionLog.Add(new LevelLog(Tension, 1));
    }

    /// <summary>
    /// Counts differing pairs between each of the first two states and all four of the last four
    /// planner states, then halves the count. States A,A,B,B give 4 differences, halved to 2, so
    /// High; A,A,A,B give 2, halved to 1, so Medium.
    /// </summary>
    private void UpdateTempo()
    {
        int measureTempoDepth = 4;
        int tempoValue = 0;
        Planner.TeamCurrentState[] tmp = _planner.GetLastNSecondsState(measureTempoDepth);
        // With no state history the method returns before logging, so the tempo log gains nothing
        // for this call.
        if (tmp == null)
            return;

        // Indexes up to measureTempoDepth - 1, so it relies on the returned array holding at least
        // that many states.
        for (int i = 0; i < measureTempoDepth/2; ++i)
        {
            for (int j = 0; j < measureTempoDepth; ++j)
            {
                if (tmp[i] != tmp[j])
                    tempoValue++;
            }
        }
        tempoValue = tempoValue / 2;

        if (tempoValue > 1)
            Tempo = Level.High;
        else if (tempoValue > 0)
            Tempo = Level.Medium;
        else
            Tempo = Level.Low;

        if (_TempoLog[_TempoLog.Count - 1].level == Tempo)
            _TempoLog[_TempoLog.Count - 1].seconds += 1;
        else
            _TempoLog.Add(new LevelLog(Tempo, 1));
    }

    /// <summary>
    /// Prints each run, oldest first.
    /// </summary>
    public void LogTempo()
    {
        foreach (LevelLog log in _TempoLog)
            Debug.Log("Tempo: " + log.level + " " + log.seconds);
    }

    public void LogTension()
    {
        foreach (LevelLog log in _TensionLog)
            Debug.Log("Tension: " + log.level + " " + log.seconds);
    }

    public void LogThreat()
    {
        foreach (LevelLog log in _ThreatLog)
            Debug.Log("Threat: " + log.level + " " + log.seconds);
    }

    public void LogAll()
    {
        LogTempo();
        LogTension();
        LogThreat();
    }

    /// <summary>
    /// Each call advances the threat and tension logs by one unit, and the tempo log too when
    /// planner history exists.
    /// </summary>
    public void Update()
    {
        UpdateTempo();
        UpdateThreat();
        UpdateTension();
    }
}
