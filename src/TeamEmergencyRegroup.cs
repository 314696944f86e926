/*
 * A team action step that, every interval seconds, checks whether the team is under heavy threat.
 * If it is, it then checks whether heroes have drifted from their formation slots, or whether the
 * hero taking the most damage is not the one with the best TankerValue. A detected problem stores
 * an action delegate in _currentAction and opens a four-second window, counted down by
 * Time.deltaTime on each Think. While the window lasts, Think returns true and Act runs the
 * delegate, closing the window early when it returns true. Position failures take precedence, and
 * formation checks have their own ten-second cooldown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TeamEmergencyRegroup : TeamActionStep{
    #region Constructor
    public TeamEmergencyRegroup(int priority, AITeamController team, float interval) : base(priority, team){
        _interval = interval;
        // The first check runs on the first Think after construction at a later time.
        _timer = Time.time;
        _runAction = 0;
        outOfPositionHeroes = new List<Hero>();
    }
    #endregion

    #region Heavyweight methods
    public override void Act()
    {
        if(_currentAction())
            _runAction = 0;
    }

    public override bool Think()
    {
        // At 60 calls a second, a window of 4 lasts about 240 Think calls unless Act zeroes it
        // first.
        if(_runAction > 0){
            _runAction -= Time.deltaTime;
            return true;
        }

        if(_timer < Time.time){
            _badPositionDetected = _badFormationDetected = false;
            
            //Se o time só tiver um personagem vivo, encerra a checagem.
            if(_teamController.GetAliveMembers().Count == 1) {
				// Returning here leaves _timer unchanged, so the check repeats on every later
				// Think.
				return false;
			}

            if(DetectGroupInDanger()){
                // The assignments record which check fired; a true position check skips the
                // formation check, leaving its cooldown and chosen heroes untouched.
                if((_badPositionDetected = DetectPositionFailure()) || (_badFormationDetected = DetecFormationFailure())){
                    if(_badPositionDetected){
                        HandleOutOfPosition(outOfPositionHeroes);
                    }
                    else if(_badFormationDetected){
                        HandleFormationError(_currentGroupTanker, _currentGroupTopSandbag);
                    }
                    _runAction = 4;

                    return true;
                }
            }
            // The interval restarts only when no action starts, so after an action window closes
            // the next check runs at once.
            _timer = Time.time + _interval;
        }
        
        return false;
    }
    #endregion
    #region DetectionMethods
    private bool DetectGroupInDanger(){
        // Because && binds tighter than ||, danger means either threat at least 3 together with
        // tension at least 2 from the first pair of measures, or threat at least 5 from the
        // second.
        if(   _teamController.AIPlanner.Pacing.MeasureLastNSecondsOfThreat(1, 3, 0, 0) >= 3
           && _teamController.AIPlanner.Pacing.MeasureLastNSecondsOfTension(1, 2, 1, 0) >= 2
           || _teamController.AIPlanner.Pacing.MeasureLastNSecondsOfThreat(2, 3, 2, 0) >= 5
           )
           {
               return true;
           }

           return false;        
    }
    private List<Hero> outOfPositionHeroes;
    /// <summary>
    /// Collects each alive hero whose X is more than 0.7 from its assigned position; the handlers
    /// and action delegates reuse this list and read its first entry.
    /// </summary>
    private bool DetectPositionFailure(){
        float maxError = 0.7f;
        outOfPositionHeroes.Clear();

        foreach(Hero hero in _teamController.GetAliveMembers()){
            if(Distance.X(hero.X, _teamController.GetMemberPosition(hero).x) > maxError){
                outOfPositionHeroes.Add(hero);
            }
        }
        if(outOfPositionHeroes.Count > 0){
            return true;
        }
        return false;
    }


    float _direction;

    private Func<bool> _currentAction;
    private bool _badFormationDetected;
    bool _badPositionDetected;

    Hero _currentGroupTanker;
    Hero _currentGroupTopSandbag;

    private float _formationFailureCooldown = 0.0f;

    /// <summary>
    /// The sandbag is the hero that lost the largest share of max life in the last 3 seconds, and
    /// the tanker is the hero with the highest TankerValue; ties keep the earlier hero. For
    /// example, a Wizard losing 0.3 of its life while a Mounted hero loses 0.1 makes the Wizard the
    /// sandbag and the Mounted hero the tanker, so the check returns true.
    /// </summary>
    private bool DetecFormationFailure(){
        if(Time.time <= _formationFailureCooldown){ return false; }
        float damageLastSeconds = 3; 
        
        //group tanker calc
        _currentGroupTopSandbag = null;
        float sandbagIndex = 0;

        _currentGroupTanker = null;
        int tanker = 0;

        foreach(Hero hero in _teamController.GetAliveMembers()){
            float hlsParam = hero.GetMemory().DamageTakenLastSeconds(damageLastSeconds) / hero.GetMaxLife();
            if(_currentGroupTopSandbag == null || hlsParam > sandbagIndex){
                sandbagIndex =  hlsParam;
                _currentGroupTopSandbag = hero;
            }

            if(_currentGroupTanker == null || TankerValue(hero) > tanker){
                tanker = TankerValue(hero);
                _currentGroupTanker = hero;
            }
        }
        
        if(_currentGroupTanker != _currentGroupTopSandbag){
        return true;
        }

        return false;
    }
    

    /// <summary>
    /// Used only to rank heroes when picking the tanker; types not listed score 0.
    /// </summary>
    private int TankerValue(Hero hero){
        switch(hero.charType){
            case CharType.Archer: //1
                return 1;
            case CharType.Cannoneer://4
                return 4;
            case CharType.Healer://5
                return 5;
            case CharType.Mounted://8
                return 8;
            case CharType.Melee://7
                return 7;
            case CharType.Pikeman://6
                return 6;
            case CharType.Summoner://3
                return 3;
            case CharType.Wizard://2
                return 2;
        }
        return 0;
    }
    #endregion

    #region HandleMethod
    private void HandleFormationError(Hero tanker, Hero sandbag){
        
        // Mathf.Sign gives 1 for zero, so equal X counts as the positive side; if the tanker is
        // not on the enemy's side of the sandbag, the formation is rebuilt around the tanker's
        // type in the reverse direction.
        float z = Mathf.Sign(tanker.X - sandbag.X);
        if(z != _teamController.EnemyDirection){
            _teamController.AssignFormation(tanker.CharType, -_teamController.EnemyDirection);
        }

        _currentAction = RunToFormation;
        // Blocks DetecFormationFailure for the next 10 seconds.
        _formationFailureCooldown = Time.time + 10;
    }

    private void HandleOutOfPosition(List<Hero> outOfPositionHeroes){
        // Several heroes out of place make the team retreat. A single one leads to
        // AssureEveryoneInAttackRange under Follow or Kite, with Kite switched to Follow first
        // when that hero is a Pikeman, Melee or Mounted; any other criterion retreats.
        if(outOfPositionHeroes.Count > 1){
            _currentAction = RunAway;
        }
        else{
            Hero heroOutOfPosition = outOfPositionHeroes[0];
            bool shetiwasImportant = heroOutOfPosition.charType == CharType.Pikeman ||  heroOutOfPosition.charType == CharType.Melee || heroOutOfPosition.charType == CharType.Mounted;
             if(_teamController.AIPlanner.CurrentMovementCriteria == TeamMovementBehaviour.MovementAttackCriteria.Follow){
                if(shetiwasImportant){
                    _currentAction = AssureEveryoneInAttackRange;
                }
                else{
                    _currentAction = AssureEveryoneInAttackRange;
                }
            }
            else if(_teamController.AIPlanner.CurrentMovementCriteria == TeamMovementBehaviour.MovementAttackCriteria.Kite){//kite
                if(shetiwasImportant){
                    // Called at once, not stored as the action.
                    ChangeToFollow();
                    _currentAction = AssureEveryoneInAttackRange;
                }
                else{
                    _currentAction = AssureEveryoneInAttackRange;
                }

            }
            else{
                _currentAction = RunAway;
            }  
        }
    }



    #endregion 

    #region Actions

    private float _timer = 0;
    private float _interval = 0;
    private float  _runAction = 0;

    /// <summary>
    /// Never returns true, so the retreat runs for the whole window.
    /// </summary>
    private bool RunAway(){
        _teamController.Walk(-_teamController.EnemyDirection);
        return false;
    }

    /// <summary>
    /// Walks away from the enemy and finishes when no enemy team remains, or when the FatX distance
    /// between this team's character nearest the enemy and the enemy character nearest this team
    /// exceeds 0.4.
    /// </summary>
    private bool RunToFormation(){
        _teamController.Walk(-_teamController.EnemyDirection);
        if(_teamController.GetEnemyTeam() == null) return true;
        if(_teamController.EnemyDirection > 0){
            if(Distance.FatX(_teamController.GetRightmostXChar(), _teamController.GetEnemyTeam().GetLeftmostXChar()) > 0.4f){
                return true;
            }

        }
        else if(Distance.FatX(_teamController.GetLeftmostXChar(), _teamController.GetEnemyTeam().GetRightmostXChar()) > 0.4f){
            return true;
        }
        return false;
    }

    private bool ChangeToKite(){
        _teamController.AIPlanner.ChangeMovementCriteria(TeamMovementBehaviour.MovementAttackCriteria.Kite, _teamController.AIPlanner._aggressorCriteria);
        return false;
    }

    private bool ChangeToFollow(){
        _teamController.AIPlanner.ChangeMovementCriteria(TeamMovementBehaviour.MovementAttackCriteria.Follow, _teamController.AIPlanner._aggressorCriteria);
        return false;
    }

    /// <summary>
    /// Finishes only when every DPS hero is within two thirds of its attack distance (4 for an
    /// attack distance of 6) of each enemy in its radar memory that targets the first
    /// out-of-position hero. The team walks toward the enemy on every call either way.
    /// </summary>
    private bool AssureEveryoneInAttackRange(){
        bool condition = true;
        foreach(Hero dps in _teamController.GetAllDPS()){
            if(condition){
                foreach(Hero agressor in dps.radar.EnemiesMemory){
                    if(agressor.mind.target == outOfPositionHeroes[0]){
                        if(Distance.FatX(dps, agressor) > dps.CurrentStats.attackDistance / 1.5f){
                            condition = false;
                            break;
                        }
                    }
                }
            }
        }
        _teamController.Walk(_teamController.EnemyDirection);
        return condition;
        
    }
    /// <summary>
    /// Mirrors AssureEveryoneInAttackRange: it holds while no such enemy is closer than half the
    /// attack distance, and it walks away from the enemy.
    /// </summary>
    private bool AssureKite(){
        bool condition = true;
        foreach(Hero dps in _teamController.GetAllDPS()){
            if(condition){
                foreach(Hero agressor in dps.radar.EnemiesMemory){
                    if(agressor.mind.target == outOfPositionHeroes[0]){
                        if(Distance.FatX(dps, agressor) < dps.CurrentStats.attackDistance / 2){
                            condition = false;
                            break;
                        }
                    }
                }
            }
        }
        _teamController.Walk(-_teamController.EnemyDirection);
        return condition;
        
    }
    #endregion 
}
