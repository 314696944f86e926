/*
 * Runs a battle against several AI-controlled barbarian teams. Init stores the descriptor and sets
 * the camera limits. Start, which runs after Init, splits the loot and builds one AITeamController
 * per mob descriptor, each with flank and help-friend behaviours. It then gives the first team a
 * coordinating leader behaviour, and the mode is won once no registered enemy is left alive.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameModeBarbarian : IngameModeController
{
	#region Members

	private IngameModeBarbarianDescriptor descriptor = null;

	/// <summary>
	/// Filled in LoadBarbarianTeams. The same list instance is handed to every BarbarianHelpFriend,
	/// so each one also sees teams added after it.
	/// </summary>
	public List<AITeamController> _barbarianTeams;
	public Dictionary<AITeamController, FlankOpponentTeam> _barbarianFlankControl;

	#endregion
	#region Accessors

	/// <summary>
	/// Returns the team-to-flank dictionary, not the team list, and is null until Start has run
	/// LoadBarbarianTeams.
	/// </summary>
	public Dictionary<AITeamController, FlankOpponentTeam> BarbarianTeams
	{
		get { return _barbarianFlankControl; }
	}

	#endregion

	#region Initialization

	public override void Init(IngameModeDescriptor descriptor)
	{
		base.Init(descriptor);

		name = "IngameModeBarbarian";
		
		this.descriptor = descriptor as IngameModeBarbarianDescriptor;

		CameraController.Instance.SetCameraLimits(new Vector2(StartX, endX));
	}

	void Start()
	{
		ShareEnemyLoot(descriptor.GetEnemyCount());

		LoadBarbarianTeams();

		// Must run after LoadBarbarianTeams, because it indexes the first team and passes the
		// filled flank dictionary.
		AssignBarbarianLeader();
	}

	#endregion
	#region Game Flow

	protected override void CheckFinishCondition()
	{
		if (enemiesAlive <= 0)
		{
			DeclareFinished(QuestOutcome.Victory);
		}
	}

	protected override void Update()
	{
		base.Update();

		// Pressing H logs a warning and hands out flank orders to every team.
		if(Input.GetKeyDown(KeyCode.H))
		{
			Debug.LogWarning("StartFlank");

			FlankTest();
		}
	}

	private void FlankTest()
	{
		bool send = false;

		// Roles alternate per team in enumeration order (Left, then Right, then Left again), and
		// each order targets that team's own enemy team.
		foreach (AITeamController team in _barbarianFlankControl.Keys)
		{
			FlankOpponentTeam flank = null;

			if(_barbarianFlankControl.TryGetValue(team, out flank))
			{
				flank.flankParams.ReceiveOrders((send)? FlankOpponentTeam.FlankParams.FlankRole.Right : FlankOpponentTeam.FlankParams.FlankRole.Left, team.GetEnemyTeam());

				send = ! send;
			}
		}
	}

	#endregion
	#region Barbarians Setup

	private void LoadBarbarianTeams()
	{
		_barbarianTeams = new List<AITeamController>();

		_barbarianFlankControl = new Dictionary<AITeamController, FlankOpponentTeam>();

		foreach (BarbarianMobDescriptor mob in descriptor.mobs.descriptors)
		{
			GameObject teamHolder = new GameObject("BarbarianTeam");

			AITeamController barbarian = teamHolder.AddComponent<AITeamController>();
			barbarian.FriendTeam = false;
			barbarian.Init(mob, this, null, MaxCharacterX - 1);
			barbarian.ScenarioBondaries = new Vector2(MinCharacterX, MaxCharacterX);
			_barbarianTeams.Add(barbarian);

			// Assign behavior
			FlankOpponentTeam flank = new FlankOpponentTeam(8, barbarian);
			barbarian.AIPlanner._currentMachine.AddBehaviour(flank);
			_barbarianFlankControl.Add(barbarian, flank);

			BarbarianHelpFriend helpFriend = new BarbarianHelpFriend(6, barbarian, _barbarianTeams);
			barbarian.AIPlanner._currentMachine.AddBehaviour(helpFriend);

			foreach (Hero enemy in barbarian.c)
			{
				RegisterEnemy(enemy);
			}
		}
	}

	private void AssignBarbarianLeader()
	{
		_barbarianTeams[0].AIPlanner._currentMachine.AddBehaviour(new FlankLeaderCoordination(40, _barbarianTeams[0], BarbarianTeams));
	}

	#endregion
}
