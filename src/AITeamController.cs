using UnityEngine;
using System.Collections.Generic;
using Game.AI;

/// <summary>
/// A team led by the computer. Its Planner runs the strategy steps, which steer the team with
/// Walk and timed stops the way touches steer the player's team. Friend teams fight the enemy AI
/// teams; the others fight the player's team and the friend teams.
/// </summary>
public class AITeamController : TeamController
{
	private const float teamSpeedMultiplier = 1.2f;

	private static List<AITeamController> _aiTeams = new List<AITeamController>();

	public bool FriendTeam;

	/// <summary>
	/// Left (x) and right (y) limits the team anchor may walk between.
	/// </summary>
	public Vector2 ScenarioBondaries;

	private Planner _planner;

	private TeamMemory _memory;

	private SkillAssistant _skillAssistant;

	private int _walkDirection;

	public Planner AIPlanner
	{
		get
		{
			return _planner;
		}
	}

	public TeamMemory Memory
	{
		get
		{
			return _memory;
		}
	}

	/// <summary>
	/// Living members as created by Init, usable before Start has lined the team up.
	/// </summary>
	public List<Hero> AliveHeroes
	{
		get
		{
			return new List<Hero>(System.Array.FindAll(c, h => h != null && !h.IsDead()));
		}
	}

	/// <summary>
	/// Sign of the nearest enemy's side, or 0 while no enemy is alive.
	/// </summary>
	public int EnemyDirection
	{
		get
		{
			Hero closest = GetClosestEnemy();
			return (closest == null) ? 0 : (int)Mathf.Sign(closest.X - X);
		}
	}

	public override void Init(TeamInformation teamInfo, IngameModeController modeController, CameraController camController, float posXOffset = 0)
	{
		base.Init(teamInfo, modeController, camController, posXOffset);
		InitAI();
	}

	public override void Init(BarbarianMobDescriptor bmd, IngameModeController modeController, CameraController camController, float posXOffset = 0)
	{
		base.Init(bmd, modeController, camController, posXOffset);
		InitAI();
	}

	private void InitAI()
	{
		_memory = new TeamMemory(this);
		_skillAssistant = new SkillAssistant();
		_planner = new Planner(this);
		if (!_aiTeams.Contains(this))
		{
			_aiTeams.Add(this);
		}
	}

	private void OnDestroy()
	{
		_aiTeams.Remove(this);
	}

	protected override Hero CreateTeamMember(CharInformation charInfo, int index, Vector3 pos, SchemaMercenary.SourceType mercenaryType = SchemaMercenary.SourceType.None)
	{
		Hero hero = base.CreateTeamMember(charInfo, index, pos, mercenaryType);
		if (!FriendTeam)
		{
			hero.SetAsEnemy();
		}
		return hero;
	}

	public SkillAssistant GetSkillAssistant()
	{
		return _skillAssistant;
	}

	/// <summary>
	/// The walk the team takes from the next frame on: -1, 0 or 1.
	/// </summary>
	public void Walk(int direction)
	{
		_walkDirection = direction;
	}

	public void StopForSeconds(float seconds, AITeamStopCondition condition = null)
	{
		_planner._currentMachine.StopForSeconds(seconds, condition);
	}

	/// <summary>
	/// The nearest opposing team that still has someone alive, or null.
	/// </summary>
	public TeamController GetEnemyTeam()
	{
		TeamController nearest = null;
		float nearestDistance = float.MaxValue;
		foreach (TeamController team in GetOpposingTeams())
		{
			float distance = Mathf.Abs(team.X - X);
			if (team.teamList != null && team.GetAliveMembers().Count > 0 && distance < nearestDistance)
			{
				nearest = team;
				nearestDistance = distance;
			}
		}
		return nearest;
	}

	private List<TeamController> GetOpposingTeams()
	{
		List<TeamController> teams = new List<TeamController>();
		foreach (AITeamController team in _aiTeams)
		{
			if (team.FriendTeam != FriendTeam)
			{
				teams.Add(team);
			}
		}
		LevelManager levelManager = LevelManager.GetInstance();
		if (!FriendTeam && levelManager != null && levelManager.team != null && levelManager.team != this)
		{
			teams.Add(levelManager.team);
		}
		return teams;
	}

	public Hero GetClosestEnemy()
	{
		TeamController enemyTeam = GetEnemyTeam();
		if (enemyTeam == null)
		{
			return null;
		}
		Hero closest = null;
		foreach (Hero hero in enemyTeam.GetAliveMembers())
		{
			if (closest == null || Mathf.Abs(hero.X - X) < Mathf.Abs(closest.X - X))
			{
				closest = hero;
			}
		}
		return closest;
	}

	/// <summary>
	/// Whether the team can still advance in direction toward targetX: false when that is not the
	/// target's side, when movement is blocked or when the anchor stands at the limit.
	/// </summary>
	public bool CanMove(int direction, float targetX)
	{
		if (direction == 0 || movementBlocked || (int)Mathf.Sign(targetX - X) != direction)
		{
			return false;
		}
		Vector2 limits = GetLimits();
		return (direction > 0) ? (X < limits.y) : (X > limits.x);
	}

	/// <summary>
	/// Rotates the formation until the hero of the given type holds the front slot on the
	/// direction side.
	/// </summary>
	public void AssignFormation(CharType type, int direction)
	{
		Hero hero = GetHero(type);
		if (hero == null || direction == 0)
		{
			return;
		}
		for (int i = 0; i < teamCount && !IsInFront(hero, direction); i++)
		{
			ChangeTeamPosition(1);
		}
	}

	private bool IsInFront(Hero hero, int direction)
	{
		float x = GetMemberPosition(hero).x;
		foreach (Hero other in GetAliveMembers())
		{
			if (direction * (GetMemberPosition(other).x - x) > 0f)
			{
				return false;
			}
		}
		return true;
	}

	private Vector2 GetLimits()
	{
		if (ScenarioBondaries.x < ScenarioBondaries.y)
		{
			return ScenarioBondaries;
		}
		IngameModeController mode = LevelManager.GetInstance().modeController;
		return new Vector2(mode.MinCharacterX, mode.MaxCharacterX);
	}

	/// <summary>
	/// Replaces the touch input: the planner decides, then the anchor walks at the team speed the
	/// player's team would have.
	/// </summary>
	protected override void UpdateInput()
	{
		if (_planner == null)
		{
			return;
		}
		_planner.Update();
		lookingDirection = 0;
		currentMaxVelocity = GetMaxVelocity;
		teamVelocity = MaxVelocity;
		if (_walkDirection == 0)
		{
			teamVelocity = 0;
		}
		else
		{
			// On turning, the anchor comes back to the middle of the members first, so it does not
			// run ahead of them.
			if (lastLookingDirection != _walkDirection)
			{
				teamX = MiddleXInsideTeamArea(2.5f);
			}
			lookingDirection = lastLookingDirection = _walkDirection;
			moveCounter = Time.time + moveCounterDelay;
			teamX += Time.deltaTime * _velTeam * teamSpeedMultiplier * _walkDirection;
		}
		Vector2 limits = GetLimits();
		teamX = Mathf.Clamp(teamX, limits.x, limits.y);
	}
}
