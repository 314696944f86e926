/*
 * A team action step that watches the skills the enemy team is running and counters one at a time.
 * When nothing is being countered, Think records each newly seen running skill as a memory and
 * asks the skill assistant to start avoiding one; that call returns false. On later calls it
 * returns true while the chosen memory can still be avoided, and discards the memory once it
 * cannot. Act repeats the avoid call for the current memory with its remaining time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TeamCounterSkillBehaviour : TeamActionStep{
    /// <summary>
    /// One enemy skill with a deadline for avoiding it; whether it can be avoided at all, and the
    /// evade delegate, are fixed when it is built.
    /// </summary>
    private class CounterSkillMemory{
        private float _counter;
        private Skill _skillBeingCountered;
        private bool _canAct;
        private bool _ignore;
        private Action _actionDelegate;

        public CounterSkillMemory(Skill skill, AITeamController teamController){
            _skillBeingCountered = skill;
            float time;
            // TryToAvoidSkill sets time, which becomes the deadline's offset from now.
            _canAct = teamController.GetSkillAssistant().TryToAvoidSkill(skill.GetType(), out time, teamController, skill);
            teamController.GetSkillAssistant().TryEvadeAction(skill, out _actionDelegate, teamController);
            _counter = Time.time + time;
            _ignore = false;
        }

        public Action Act{
            get{ return _actionDelegate; }
        }

        public Skill SkillBeingCountered{
            get{ return _skillBeingCountered;}
        }

        /// <summary>
        /// All three must hold: the assistant allowed it, the deadline is still ahead, and it was
        /// not set to be ignored.
        /// </summary>
        public bool CanAvoid(){
            return _canAct && TimeRemainingToAvoid() && !_ignore;
        }

        public bool TimeRemainingToAvoid(){
            return _counter > UnityEngine.Time.time;
        }

        /// <summary>
        /// A deadline of 12.5 gives 0.5 at time 12 and 0 at any time after 12.5.
        /// </summary>
        public float LifeTime(){
            return Mathf.Max(0,_counter - Time.time);
        }

        public void SetToIgnore(){
            _ignore = true;
        }
    }
    
    /// <summary>
    /// CounterSkillMemory does not override equality, so the set compares by reference;
    /// TrackSkillsBeingUsed prevents a second memory for the same skill.
    /// </summary>
    HashSet<CounterSkillMemory> _skillCounterMemory;
    CounterSkillMemory _currentSkillCountered;
    

    public TeamCounterSkillBehaviour(int priority, AITeamController team) : base(priority, team){
        _skillCounterMemory = new HashSet<CounterSkillMemory>();
        _currentSkillCountered = null;
    }

    public override bool Think(){
        if(_currentSkillCountered != null){
            if(_currentSkillCountered.CanAvoid()){
                return true;
            }
            else{
                // Memories leave the set only here, when they are the current one; others stay
                // until they are chosen.
                _skillCounterMemory.Remove(_currentSkillCountered);
                _currentSkillCountered = null;
            }
        }
        else{
            TrackSkillsBeingUsed();
            TryToAssignSkillToAvoid();
        }
        
        return false;
    }

    private void TryToAssignSkillToAvoid(){
         foreach(CounterSkillMemory skillM in _skillCounterMemory){
             // The first memory the assistant accepts becomes current; HashSet enumeration order
             // is unspecified, so the winner among several is not fixed.
             if(_teamController.GetSkillAssistant().AvoidSkill(skillM.SkillBeingCountered.GetType(), _teamController, skillM.SkillBeingCountered, skillM.LifeTime())){
                _currentSkillCountered = skillM;
                break;
             }
         }
    }

    private void TrackSkillsBeingUsed(){
        TeamController enemyTeam = _teamController.GetEnemyTeam();
        if(enemyTeam != null && enemyTeam.HasAnyoneUsingSkill()){
            List<Skill> skills = enemyTeam.GetCurrentRunningSkills();
            foreach(Skill skill in skills){
                bool foundSkill = false;
                foreach(CounterSkillMemory skillM in _skillCounterMemory){
                    // Skills are matched by reference to the running skill objects.
                    if(skillM.SkillBeingCountered == skill)
                        foundSkill = true;
                }
                if(!foundSkill){
                    _skillCounterMemory.Add(new CounterSkillMemory(skill, _teamController));
                }
            }
        }
    }

    public override void Act(){
        // Relies on a current memory, which exists whenever Think returned true.
        _teamController.GetSkillAssistant().AvoidSkill(_currentSkillCountered.SkillBeingCountered.GetType(), _teamController, _currentSkillCountered.SkillBeingCountered, _currentSkillCountered.LifeTime());
    }
}
