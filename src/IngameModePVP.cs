/*
 * Runs a PvP field battle. Init stores the descriptor, sets the camera limits from StartX to endX
 * and calls ShareEnemyLoot(0). Start then spawns one AI team object per ally entry and per enemy
 * entry from the descriptor. Only enemy heroes are registered as enemies, so the fight is won once
 * the enemy alive count reaches zero. The match has a 120-second timeout.
 */
using UnityEngine;

public class IngameModePVP : IngameModeController
{
	private IngameModePVPDescriptor descriptor;
	private AITeamController _aiTeamController;

	public AITeamController AiTeamController{get{return _aiTeamController;}}

	public override void Init(IngameModeDescriptor descriptor)
	{
		base.Init (descriptor);

		name = "IngameModePVP";
		// The descriptor is cast with as, so it is null unless Init received an
		// IngameModePVPDescriptor.
		this.descriptor = descriptor as IngameModePVPDescriptor;	

		CameraController.Instance.SetCameraLimits(new Vector2(StartX, endX));

		ShareEnemyLoot(0);
	}
	
	void Start()
	{
		// Allies are spawned before enemies, each under its own named GameObject.
		LoadBarbarianTeam(true, descriptor.GetAlliesInformations(), "AllyTeam");
		LoadBarbarianTeam(false, descriptor.GetEnemiesInformations(), "EnemyTeam");
	}

	void LoadTeamInfo()
	{
		GameObject aiTeamControllerGO = new GameObject("EnemyTeam");
		_aiTeamController = (AITeamController)aiTeamControllerGO.AddComponent<AITeamController>();
		_aiTeamController.Init(descriptor.GetEnemiesInformations()[0], null, null, 0);

		foreach (Hero hero in _aiTeamController.AliveHeroes)
		{
			RegisterEnemy(hero);
		}

		_aiTeamController.ScenarioBondaries = new Vector2(MinCharacterX, MaxCharacterX);
	}

	/// <summary>
	/// Friendly teams start at x = -5 and enemy teams at x = 0, and all teams are clamped to the
	/// character bounds. Each enemy team overwrites _aiTeamController, so with several enemy teams
	/// AiTeamController exposes only the last one, while heroes from every enemy team are
	/// registered.
	/// </summary>
	void LoadBarbarianTeam(bool friend, TeamInformation[] teamInfos, string name)
	{
		foreach (TeamInformation teamInfo in teamInfos)
		{
			GameObject aiTeamControllerGO = new GameObject(name);
			AITeamController aiTeamController  = (AITeamController)aiTeamControllerGO.AddComponent<AITeamController>();
			aiTeamController.FriendTeam = friend;
			float x = 0;
			if(friend)
				x = -5;
			aiTeamController.Init(teamInfo, null, null, x);
			aiTeamController.ScenarioBondaries = new Vector2(MinCharacterX, MaxCharacterX);

			if(!friend)
			{
				_aiTeamController = aiTeamController;
				foreach (Hero hero in _aiTeamController.AliveHeroes)
				{
					RegisterEnemy(hero);
				}
			}
		}
	}
	
	protected override void CheckFinishCondition()
	{
		if(enemiesAlive <= 0)
		{
			DeclareFinished(QuestOutcome.Victory);
		}
	}
	
	public override WalkDirection DirectionToLeave()
	{
		// A victorious side walks out to the left; otherwise it leaves to the right.
		return IsVictorious() ? WalkDirection.Left : WalkDirection.Right;
	}
	
	public override int TimeoutInSeconds	
	{
		get {
			return 120;
		}
	}
	
	public override int TimeoutDisplayTimeInSeconds	
	{
		get {
			return 120;
		}
	}
}
