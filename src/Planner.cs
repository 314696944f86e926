using UnityEngine;
using System.Collections.Generic;

namespace Game.AI
{
	/// <summary>
	/// The mind of an AI team. Every frame it runs the team's strategy stack; every second it logs
	/// what the team did and updates the pacing; every profile period it lets the team profile and
	/// composition pick the movement criteria, the aggressors and the formation.
	/// </summary>
	public class Planner
	{
		public enum TeamCurrentState
		{
			Holding,
			Advancing,
			Retreating,
			Stopped
		}

		public static Planner Instance { get; private set; }

		public StackMachine _currentMachine;

		public PacingHelper _pacingHelper;

		public TeamMovementBehaviour.AgressorsCriteria _aggressorCriteria;

		private TeamMovementBehaviour.MovementAttackCriteria _movementCriteria;

		private TeamAssignFormation.Formations _formation;

		private AITeamController _team;

		private TeamProfile _profile;

		private List<TeamCurrentState> _states;

		private float _secondCounter;

		private float _profileCounter;

		public Planner(AITeamController team)
		{
			Instance = this;
			_team = team;
			_states = new List<TeamCurrentState>();
			_movementCriteria = TeamMovementBehaviour.MovementAttackCriteria.Follow;
			_aggressorCriteria = TeamMovementBehaviour.AgressorsCriteria.AllDPS;
			_formation = TeamAssignFormation.Formations.HighestArmorFirst;
			_pacingHelper = new PacingHelper(team, this);
			_profile = new TeamProfile(this);
			_currentMachine = new StackBuilder(this, team);
			_secondCounter = Time.time + 1f;
			_profileCounter = Time.time + _profile.GetUpdateTime();
		}

		public PacingHelper Pacing
		{
			get
			{
				return _pacingHelper;
			}
		}

		public TeamMovementBehaviour.MovementAttackCriteria CurrentMovementCriteria
		{
			get
			{
				return _movementCriteria;
			}
		}

		/// <summary>
		/// Threat felt over the profile's window; above 6 the team is in real danger.
		/// </summary>
		public int ThreatLevel
		{
			get
			{
				return _profile.MeasureThreat();
			}
		}

		public AITeamController GetAITeamController()
		{
			return _team;
		}

		/// <summary>
		/// One state per second, oldest first; null until that many seconds are logged.
		/// </summary>
		public TeamCurrentState[] GetLastNSecondsState(int seconds)
		{
			if (_states.Count < seconds)
			{
				return null;
			}
			return _states.GetRange(_states.Count - seconds, seconds).ToArray();
		}

		public void ChangeMovementCriteria(TeamMovementBehaviour.MovementAttackCriteria movementCriteria, TeamMovementBehaviour.AgressorsCriteria aggressorCriteria)
		{
			_movementCriteria = movementCriteria;
			_aggressorCriteria = aggressorCriteria;
			StackBuilder builder = _currentMachine as StackBuilder;
			if (builder != null)
			{
				builder.ChangeMovementCriteria(movementCriteria, aggressorCriteria);
			}
			_pacingHelper._CriteriaLog.Add(new PacingHelper.CriteriaLog(movementCriteria, aggressorCriteria, _formation, Time.time));
		}

		public void Update()
		{
			if (_secondCounter < Time.time)
			{
				_secondCounter = Time.time + 1f;
				_states.Add(ReadState());
				_pacingHelper.Update();
			}
			if (_profileCounter < Time.time)
			{
				_profileCounter = Time.time + _profile.GetUpdateTime();
				UpdateProfile();
			}
			_currentMachine.Update();
		}

		private TeamCurrentState ReadState()
		{
			if (_currentMachine.IsStopped)
			{
				return TeamCurrentState.Stopped;
			}
			if (_team.TeamVelocity == 0f)
			{
				return TeamCurrentState.Holding;
			}
			return ((int)Mathf.Sign(_team.TeamVelocity) == _team.EnemyDirection) ? TeamCurrentState.Advancing : TeamCurrentState.Retreating;
		}

		/// <summary>
		/// The profile adjusts the formation to the threat; the composition decides which aggressors
		/// may lead and how likely the team is to kite.
		/// </summary>
		private void UpdateProfile()
		{
			TeamMovementBehaviour.AgressorsCriteria aggressorCriteria;
			TeamMovementBehaviour.MovementAttackCriteria movementCriteria;
			TeamAssignFormation.Formations formation;
			_profile.UpdateProfile(_aggressorCriteria, _movementCriteria, _formation, out aggressorCriteria, out movementCriteria, out formation);
			TeamMovementBehaviour.AgressorsCriteria[] possible = _profile.PossibleAttackCriteriasDueTeamConfiguration();
			if (possible != null && System.Array.IndexOf(possible, aggressorCriteria) < 0)
			{
				aggressorCriteria = possible[Random.Range(0, possible.Length)];
			}
			if (movementCriteria == TeamMovementBehaviour.MovementAttackCriteria.Follow || movementCriteria == TeamMovementBehaviour.MovementAttackCriteria.Kite)
			{
				movementCriteria = (Random.value < _profile.ChanceToKiteDueTeamConfiguration()) ? TeamMovementBehaviour.MovementAttackCriteria.Kite : TeamMovementBehaviour.MovementAttackCriteria.Follow;
			}
			if (formation != _formation)
			{
				_formation = formation;
				StackBuilder builder = _currentMachine as StackBuilder;
				if (builder != null)
				{
					builder.ChangeFormationCriteria(formation);
				}
			}
			if (movementCriteria != _movementCriteria || aggressorCriteria != _aggressorCriteria)
			{
				ChangeMovementCriteria(movementCriteria, aggressorCriteria);
			}
		}
	}
}
