/*
 * A team action step that, while an enemy team exists, reassigns the team formation once every
 * formationTime seconds. Think fires when the stored deadline has passed and moves it forward. Act
 * picks the alive hero that ranks highest under the current formation rule and passes its CharType
 * and a direction to AssignFormation.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamAssignFormation : TeamActionStep{

    private delegate void FormationCriteria();
    private float _formationTime;
    /// <summary>
    /// Starting at 0 makes the first Think with an enemy present fire immediately.
    /// </summary>
    private float _counter = 0;

    private FormationCriteria _formationCriteria;
    private Formations _currentFormation;
    private bool _isOffensive = true;

	public enum Formations{
		HighestArmorFirst,
		HighestLifeFirst,
		HighestDPSFirst
	}

    public TeamAssignFormation(int priority, float formationTime, AITeamController team) : base(priority, team){
        _formationTime = formationTime;
        _currentFormation = Formations.HighestArmorFirst;
    }

    public override bool Think(){
        if(_teamController.GetEnemyTeam() == null)
            return false;
        
        if(_counter < Time.time){
            _counter = Time.time + _formationTime;
            return true;
        }

        return false;
    }

    public override void Act(){
        ChangeFormation(_currentFormation);
        CharType ctype = HeroForFormation(_currentFormation);
        // The formation faces the enemy while offensive, and the opposite way otherwise.
        int dir = _isOffensive? _teamController.EnemyDirection : -_teamController.EnemyDirection;

        _teamController.AssignFormation(ctype, dir);
    }

    public void ChangeFormation(Formations formation){
        _currentFormation = formation;
    }

    /// <summary>
    /// A linear maximum search that starts from the first alive member, so it needs at least one;
    /// ties keep the earlier hero.
    /// </summary>
    private CharType HeroForFormation(Formations formation){
        

        List<Hero> teamMembers = _teamController.GetAliveMembers();
        Hero tank = teamMembers[0];

        switch(formation){
        case Formations.HighestArmorFirst:
            foreach(Hero h in teamMembers){
                if(h.GetArmor() > tank.GetArmor()){
                    tank = h;
                }
            }
            return tank.CharType;
        // For DPS values 5, 9, 9 the second hero wins, since only a strictly greater value
        // replaces the current pick.
        case Formations.HighestDPSFirst:
            foreach(Hero h in teamMembers){
                if(h.status.currentStats.GetDPS > tank.status.currentStats.GetDPS){
                    tank = h;
                }
            }
            return tank.CharType;
        case Formations.HighestLifeFirst:
            foreach(Hero h in teamMembers){
                if(h.GetCurrentLife() > tank.GetCurrentLife()){
                    tank = h;
                }
            }
            return tank.CharType;
        default:
            return CharType.NotPlayerType;
        }
    }
}
