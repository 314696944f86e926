// The quest battles' parts of the scenes the game loads (see GameHost): each stage's background and terrain, the
// ranged enemies' attack, the silver and stone drops, the result screen's banner. No art: models are blank.
using System;
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	/// <summary>The enemies whose prefab carries a ranged attack: a projectile thrown from their model.</summary>
	private static readonly EnemyCharType[] RangedEnemies = { EnemyCharType.ForestArcher, EnemyCharType.ForestCannon, EnemyCharType.IceLandRanged };

	/// <summary>A stage's background bank holds the stage prefab the level loads.</summary>
	private static void StageBackground(GameObject root, string stage)
	{
		root.GetComponent<PrefabBankBackground>().background = Stage<StageBackground>("Stage" + stage).gameObject;
	}

	private static void EnemyAttack(Enemy enemy)
	{
		if (!RangedEnemies.Contains(enemy.enemyType)) return;
		RangedAttackSkill attack = enemy.gameObject.AddComponent<RangedAttackSkill>();
		attack._owner = enemy;
		attack.projectileName = new[] { "Projectile" };
	}

	/// <summary>The battle's prefabs for the loot enemies drop and the banner under the result.</summary>
	private static void QuestBattleParts(PrefabBank bank)
	{
		bank.silverDrop = Prefab("silverDrop", typeof(MeshRenderer));
		bank.stoneDrop = Prefab("stoneDrop", typeof(MeshRenderer));
		ResultScreen screen = bank.resultScreen.GetComponent<ResultScreen>();
		Assemble(screen._bannerButton.gameObject.AddComponent<ResultBanner>(), 1);
		// A lost battle's card; the cards are items of the screen's scroll list.
		screen._defeatContent.AddComponent<UIListItemContainer>();
		// The minimap's flashes on the objective of the carry quest play an animation.
		foreach (GameObject fx in new[] { bank.battleHUD._battleMinimap._warningFx, bank.battleHUD._battleMinimap._objectiveFx }) fx.AddComponent<Animation>();
	}

	/// <summary>The escort quest's parts: the mounted character the team guards (it walks and idles by its escort step,
	/// and fights no one), the wagon it pulls, and the object that ties them to the mode.</summary>
	private static void EscortBank(PrefabBankEscort bank)
	{
		Hero mounted = Prefab("mountedEscort", typeof(Hero), typeof(EscortPosition)).GetComponent<Hero>();
		mounted.GetComponent<EscortPosition>().Priority = 5;
		mounted.charType = CharType.Escorted;
		mounted.mind = None<BehaviourList>();
		mounted.team = None<TeamController>();
		mounted.modelPrefab = Model("ModelMountedEscort");
		bank.mountedPrefab = mounted;
		bank.prefab = Prefab("wagon", typeof(Wagon)).GetComponent<Wagon>();
		bank.prefab._wheels = new Transform[0];
		bank.prefab._links = new PackedSprite[0];
		bank.objectToEscort = Prefab("objectToEscort", typeof(ObjectToEscort)).GetComponent<ObjectToEscort>();
	}

	/// <summary>The carry quest's parts: the object a hero picks up by walking into it (a trigger), and the princess who
	/// follows it, with her model.</summary>
	private static void PrincessBank(PrefabBankPrincess bank)
	{
		bank.objectToCarry = Prefab("objectToCarry", typeof(ObjectToCarry), typeof(BoxCollider)).GetComponent<ObjectToCarry>();
		bank.objectToCarry.collider.isTrigger = true;
		bank.prefab = Prefab("princess", typeof(PrincessController)).GetComponent<PrincessController>();
		bank.prefab.modelPrefab = Model("ModelPrincess");
	}

	/// <summary>The label that rises where loot was picked up: a text.</summary>
	private static FeedbackLabel FeedbackLabel()
	{
		return Prefab("feedbackLabel", typeof(SpriteText), typeof(MeshRenderer), typeof(FeedbackLabel)).GetComponent<FeedbackLabel>();
	}
}
