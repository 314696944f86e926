/*
 * Runs a castle-siege PvP mode. Init finds the PVPCastleRoot on the level terrain. Start takes the
 * gate from that root and spawns the defending team two units in front of the gate, registering
 * its heroes as enemies. The gate's X position caps how far characters can move. The victory type
 * comes from CachePVP, using the enemies spawned, the enemies killed and the gate's life. A
 * finish, a surrender or the heroes' death all turn that victory type into an outcome.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameModePVPCastle : IngameModeController 
{
	private IngameModePVPCastleDescriptor	_descriptor;
	private AITeamController				_aiTeamController;
	private GateTargetable 					_gate;

	private PVPCastleRoot					_pvpCastleRoot;

	public GateTargetable Gate{get{return _gate;}}
	public AITeamController AiTeamController{get{return _aiTeamController;}}
	
	public override void Init(IngameModeDescriptor descriptor)
	{
		base.Init (descriptor);

		descriptor.stage = Stage.Invalid;

		name = "IngameModePVPCastle";
		_descriptor = descriptor as IngameModePVPCastleDescriptor;	
		CameraController.Instance.SetCameraLimits(new Vector2(StartX, endX));

		ShareEnemyLoot(0);


		_pvpCastleRoot = (PVPCastleRoot)LevelManager.GetInstance().terrain.GetComponent<PVPCastleRoot>();
	}

	void Start ()
	{
		// The gate must be assigned before LoadTeamInfo, because the spawn position is _gate.X -
		// 2.
		_gate = _pvpCastleRoot._gateTargetable;
		LoadTeamInfo();
	}

	void LoadTeamInfo()
	{
		GameObject aiTeamControllerGO = new GameObject("EnemyTeam");
		_aiTeamController = (AITeamController)aiTeamControllerGO.AddComponent<AITeamController>();
		_aiTeamController.Init(_descriptor.GetTeamInformation(), null, null, _gate.X-2);

		foreach (Hero hero in _aiTeamController.AliveHeroes)
		{
			RegisterEnemy(hero);
		}

		_aiTeamController.ScenarioBondaries = new Vector2(MinCharacterX, MaxCharacterX);
	}

	public override float MaxCharacterX
	{
		get {
			// Characters cannot move past the gate.
			return Gate.X;
		}
	}

	public override float MaxCharacterXForSurrender
	{
		get
		{
			// Once the gate is down, the surrender limit becomes endX - 1.1; while it stands, the
			// limit is endX + 10.
			if(Gate.GetLifePercentage() <= 0)
				return endX - 1.1f;
			else
				return endX + 10;
		}
	}

	public override float ParallaxOffset
	{
		get	{
			return 15;
		}
	}

	public override int TimeoutInSeconds	
	{
		get {
			return 300;
		}
	}

	public override int TimeoutDisplayTimeInSeconds	
	{
		get {
			return 300;
		}
	}

	public override int GetVictoryType()
	{
		// For example, 6 enemies spawned with 2 still alive gives 4 killed.
		int archersKilled = EnemiesSpawned - EnemiesAlive;
		float gatePercentDamaged = _gate.GetLifePercentage();
		return CachePVP.GetVictoryType(EnemiesSpawned, archersKilled, gatePercentDamaged);
	}
	public override string[] GetVictoryReasons()
	{
		int archersKilled = EnemiesSpawned - EnemiesAlive;
		float gatePercentDamaged = _gate.GetLifePercentage();
		List<string> reasons = new List<string> ();
		// If all enemies are killed and the gate is at 0.3, the reasons are "Enemies Killed" and
		// "Gate Damaged"; with the gate at 0, "Gate Destroyed" is added as well. The division only
		// runs when not every enemy was killed, so EnemiesSpawned is non-zero there.
		if(archersKilled == EnemiesSpawned) {
			reasons.Add("Enemies Killed");
			if(gatePercentDamaged <= 0.5f) reasons.Add("Gate Damaged");
			if(gatePercentDamaged <= 0) reasons.Add("Gate Destroyed");
		} else {
			if(gatePercentDamaged <= 0) {
				float archerPercentKilled = (float)archersKilled / EnemiesSpawned;
				reasons.Add("Gate Destroyed");
				if(archerPercentKilled > 0) reasons.Add("Enemies Injuried");
			}
		}
		return reasons.ToArray();
	}
	
	protected override void CheckFinishCondition()
	{
		// Both conditions are required. The outcome is Victory if GetVictoryType is positive, and
		// SurrenderDefeat otherwise.
		if( enemiesAlive <= 0 &&
			_gate.GetLifePercentage() <= 0)
		{
			if(GetVictoryType() > 0)
			{
				DeclareFinished(QuestOutcome.Victory);
			} else {
				DeclareFinished(QuestOutcome.SurrenderDefeat);	
			}
		}
	}
	
	public override WalkDirection DirectionToLeave()
	{
		return IsVictorious() ? WalkDirection.Left : WalkDirection.Right;
	}
	
	protected override void OnSurrender()
	{
		// A surrender and the death of all heroes resolve the same way, by the victory type.
		if(GetVictoryType() > 0)
			DeclareFinished(QuestOutcome.SurrenderVictory);
		else
			DeclareFinished(QuestOutcome.SurrenderDefeat);
	}
	
	protected override void OnHeroesDead()
	{
		if(GetVictoryType() > 0)
			DeclareFinished(QuestOutcome.SurrenderVictory);
		else
			DeclareFinished(QuestOutcome.SurrenderDefeat);
	}

	public override void OnFinish()
	{
		base.OnFinish ();
		// After the base finish, the defending team walks off to the right.
		_aiTeamController.MoveOutOfScreen(WalkDirection.Right);
	}

	public int GetArchersCount()
	{
		return _pvpCastleRoot.GetArchersCount();
	}

	public int GetArchersKilled()
	{
		// This count comes from the castle root's archers, not from the EnemiesSpawned and
		// EnemiesAlive counters used for victory.
		int killed = _pvpCastleRoot.GetArchersCount() - _pvpCastleRoot.GetArchersAlive();

		return killed;
	}

	public int GetArchersAlive()
	{
		return _pvpCastleRoot.GetArchersAlive();
	}

	public float GetDefenseMercenaryLife ()
	{
		return _aiTeamController.GetMercenaryLife ();
	}
}
