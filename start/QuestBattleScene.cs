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
	}

	/// <summary>The label that rises where loot was picked up: a text.</summary>
	private static FeedbackLabel FeedbackLabel()
	{
		return Prefab("feedbackLabel", typeof(SpriteText), typeof(MeshRenderer), typeof(FeedbackLabel)).GetComponent<FeedbackLabel>();
	}
}
