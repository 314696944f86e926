/*
 * Builds lone fighters and AI teams in a fresh battle scene, runs the engine for a set number of
 * frames, then reads whom a hero's mind targets or how a team moves and where it stops. HeroOf and
 * Foe make single fighters with toughness 100 that stand outside any team. Team builds an AI team
 * from the table's level-1 stats; the team test registers the hero prefab bank with HeroPrefabs
 * before any team is made. Pick adds a new SelectTarget step on each call, so each assert reads
 * the target that this step has just chosen.
 */
using System;
using Game.AI;
using UnityEngine;
using Xunit;

// Battle AI as it runs frame by frame: whom a fighter's mind (HeroBehaviourAIBased, SelectTarget) picks, and where an
// AI team (AITeamController with its Planner and strategy steps) walks and halts.
public class AITests
{
	/// <summary>
	/// Each test starts from a fresh battle scene with the random seed fixed, so positions and
	/// picks come out the same on every run.
	/// </summary>
	public AITests() { BattleRig.Scene(); }

	/// <summary>
	/// Builds a hero at x with 100 life, 10 damage, toughness 100 and the given attack distance. A
	/// healer gets a HealTargetSkill as its attack, and any other type gets a RangedAttackSkill;
	/// the hero owns the skill in both cases.
	/// </summary>
	static Hero HeroOf(CharType type, float x, float range)
	{
		CharStats stats = BattleRig.Stats(100f, 10f);
		stats.statSet.attackDistance = range;
		stats.statSet.toughness = 100f;
		return BattleRig.Fighter<Hero>(x, stats, false, h =>
		{
			h.charType = type;
			Skill attack = type == CharType.Healer ? (Skill)h.gameObject.AddComponent<HealTargetSkill>() : h.gameObject.AddComponent<RangedAttackSkill>();
			attack._owner = h;
		});
	}

	/// <summary>
	/// Places an AI team at x and builds each member from the table's level-1 base stats for its
	/// type. friend decides which side the team fights on.
	/// </summary>
	static AITeamController Team(string name, float x, bool friend, params CharType[] types)
	{
		AITeamController team = new GameObject(name).AddComponent<AITeamController>();
		team.FriendTeam = friend;
		team.Init(new TeamInformation(Array.ConvertAll(types, t => new CharInformation { charType = t, level = 1, baseStats = TBTable.Info.HeroesAttributes.GetBaseStats(t, 1) }), null, null), null, null, x);
		return team;
	}

	/// <summary>The bank of hero prefabs as the battle scene loads it, a hero and its main attack each.</summary>
	static void HeroPrefabs()
	{
		new GameObject("PrefabBankChar").AddComponent<PrefabBankChar>();
		foreach (CharType type in new[] { CharType.Melee, CharType.Archer })
		{
			GameObject prefab = BattleRig.Prefab("Hero" + type, typeof(Hero));
			Hero hero = prefab.GetComponent<Hero>();
			hero.charType = type;
			hero.HasMemory = true;
			hero.modelPrefab = BattleRig.Prefab("Model", typeof(Animation));
			(type == CharType.Melee ? (Skill)prefab.AddComponent<MeleeAttackSkill>() : prefab.AddComponent<RangedAttackSkill>())._owner = hero;
			GameObject entry = new GameObject("Bank" + type);
			// The entry is inactive while its PrefabBankPlayerChar is added and filled in. As in
			// Unity, the component then wakes only at SetActive(true), by which time charType and
			// prefab are already set.
			entry.SetActive(false);
			PrefabBankPlayerChar bank = entry.AddComponent<PrefabBankPlayerChar>();
			bank.charType = type;
			bank.prefab = prefab;
			entry.SetActive(true);
		}
	}

	[Fact]
	public void AITeamAdvancesOnTheNearestOpposingTeamAndHoldsOnceInReach()
	{
		LevelManager.GetInstance().modeDescriptor.mode = IngameMode.PVP;
		HeroPrefabs();
		// Near stands 8 from the friends and Far stands 11 on the other side, so Near is the
		// nearer opposing team.
		AITeamController friends = Team("Friends", 0f, true, CharType.Melee, CharType.Archer);
		AITeamController near = Team("Near", 8f, false, CharType.Melee);
		Team("Far", -11f, false, CharType.Melee);
		Engine.RunFrames(10);

		Assert.Same(near, friends.GetEnemyTeam());
		// After 10 frames the team is already moving. After 25 more it has stopped, with the
		// archer in reach of the closest enemy and the planner reporting only Stopped over the
		// last second.
		Assert.True(friends.TeamVelocity > 0f);
		Engine.RunFrames(25);

		Hero archer = friends.GetHero(CharType.Archer);
		Assert.Equal(0f, friends.TeamVelocity);
		Assert.InRange(Distance.FatX(archer, friends.GetClosestEnemy()), 0f, archer.CurrentStats.attackDistance);
		Assert.Equal(new[] { Planner.TeamCurrentState.Stopped }, friends.AIPlanner.GetLastNSecondsState(1));
	}

	static CharController Foe(float x, float life)
	{
		CharStats stats = BattleRig.Stats(life, 1f);
		stats.statSet.toughness = 100f;
		return BattleRig.Fighter<CharController>(x, stats, true);
	}

	[Fact]
	public void ArcherAimsAtTheClosestEnemyAndMovesOnWhenItDies()
	{
		// The archer reaches 6, so both foes, at 2 and 4, are in range. The far foe has only 10
		// life, yet the first pick still goes to the nearer foe.
		Hero archer = HeroOf(CharType.Archer, 0f, 6f);
		CharController near = Foe(2f, 100f), far = Foe(4f, 10f);
		Engine.RunFrames(30);
		Assert.Same(near, archer.mind.Target);

		// 500 damage is far more than near's 100 life. The following frames let the death take
		// effect and let the archer pick a new target.
		DamageManager.Instance.TakeDamage(near, 500f);
		Engine.RunFrames(30);
		Assert.Same(far, archer.mind.Target);
	}

	[Fact]
	public void HealerInBattleTurnsToTheFriendMissingMostOfItsLifeAndHealsIt()
	{
		// The healer reaches 3, so both friends, at 1 and 2, are in range. After the hits,
		// scratched has 80 of its 100 life and wounded has 40 of 100, so wounded is missing the
		// most.
		Hero healer = HeroOf(CharType.Healer, 0f, 3f), scratched = HeroOf(CharType.Archer, 1f, 6f), wounded = HeroOf(CharType.Archer, 2f, 6f);
		// One frame runs first, so each fighter's Start has run before any of them takes damage.
		Engine.Step();
		DamageManager.Instance.TakeDamage(scratched, 20f);
		DamageManager.Instance.TakeDamage(wounded, 60f);
		Engine.RunFrames(30);

		Assert.Same(wounded, healer.mind.Target);
		// Wounded was left at 40, so any life above that means the healer has already healed it.
		Assert.True(wounded.GetCurrentLife() > 40f);
	}

	[Fact]
	public void TargetRulesPickByLifeShareArmourOrDistance()
	{
		Hero chooser = HeroOf(CharType.Archer, 0f, 6f);
		// Close (at 1) and hurt (at 3) have 100 life each, and armoured (at 2) has 300 life and
		// armour 50. After the hits, hurt holds 70 of 100 and armoured has taken a 60-point hit.
		// Hurt is also the farthest foe and close the nearest.
		CharController close = Foe(1f, 100f), armoured = Foe(2f, 300f), hurt = Foe(3f, 100f);
		armoured.status.currentStats.armor = 50f;
		Engine.Step();
		DamageManager.Instance.TakeDamage(hurt, 30f);
		DamageManager.Instance.TakeDamage(armoured, 60f);
		Engine.RunFrames(20);

		Assert.Same(hurt, Pick(chooser, SelectionCriteria.LowestHP));
		Assert.Same(armoured, Pick(chooser, SelectionCriteria.HighestHP));
		Assert.Same(armoured, Pick(chooser, SelectionCriteria.HighestArmor));
		Assert.Same(hurt, Pick(chooser, SelectionCriteria.Farthest));
		Assert.Same(close, Pick(chooser, SelectionCriteria.Closest));
	}

	static Targetable Pick(Hero chooser, SelectionCriteria criteria)
	{
		// Each call adds another SelectTarget to the chooser, built with the given criterion. The
		// clock then moves on 0.3 seconds, and one Think sets the mind's target, which the call
		// returns.
		SelectTarget step = (SelectTarget)chooser.gameObject.AddComponent<SelectTarget>().Create(0, chooser, criteria, false);
		Engine.Step(0.3f);
		step.Think();
		return chooser.mind.Target;
	}
}
