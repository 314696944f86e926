/*
 * Each test builds fighters in a fresh battle scene and steps one frame so that their Start has
 * run. It then deals hits and reads the life left, the floating numbers on screen and what the hit
 * call returns. In the cases shown, HitByCharacter returns true for a hit that lands, and false
 * for a dodge, a fully resisted kind of hit or a dead victim. DamageInfos, CriticalController and
 * DamageManager.TakeDamage are also called directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A hit between fighters as the battle code makes it (CharController.HitByCharacter, through DamageManager and its
// strategies): the life a player sees taken off, and what decides it.
public class DamageTests
{
	/// <summary>
	/// Records each death and kill notice, with the fighter's name, in the order they arrive.
	/// </summary>
	class Listener : ICharControllerListener
	{
		public readonly List<string> Events = new List<string>();
		public void NotifyDeath(CharController dead) { Events.Add("death " + dead.name); }
		public void NotifyKill(CharController killed) { Events.Add("kill " + killed.name); }
	}

	public DamageTests() { BattleRig.Scene(); }

	[Fact]
	public void MeleeHitTakesTheAggressorsDamageTimesTheMultiplierAndShowsIt()
	{
		CharController aggressor = BattleRig.Fighter(0f, 100f, 12f);
		CharController victim = BattleRig.Fighter<CharController>(1f, BattleRig.Stats(100f, 1f), true);
		Engine.Step();

		// 12 damage times the 1.5 multiplier takes 18 off 100, leaving 82, and 18 is the number
		// shown.
		Assert.True(victim.HitByCharacter(aggressor, 1.5f, DamageType.Melee));

		Assert.Equal(82f, victim.GetCurrentLife(), 3);
		Assert.Equal("18", BattleRig.Numbers());
	}

	[Fact]
	public void ArmourCutsPlainDamageUnlessTheAggressorPiercesIt()
	{
		CharStats armoured = BattleRig.Stats(100f, 1f);
		armoured.statSet.armor = 5000f;
		CharController aggressor = BattleRig.Fighter(0f, 100f, 12f), victim = BattleRig.Fighter<CharController>(1f, armoured);
		Engine.Step();

		victim.HitByCharacter(aggressor, 1f, DamageType.Melee);
		// Armour 5000 cuts the 12-point hit to 8, so life goes from 100 to 92. With the
		// ArmorPierce buff the next hit takes the full 12, from 92 to 80.
		Assert.Equal(92f, victim.GetCurrentLife(), 3);

		aggressor.AddBuffToMyself(new Buff(10f, EffectType.ArmorPierce));
		victim.HitByCharacter(aggressor, 1f, DamageType.Melee);
		Assert.Equal(80f, victim.GetCurrentLife(), 3);
	}

	[Fact]
	public void ResistanceOfTheHitsKindCutsItAndFullSpellResistanceAvoidsIt()
	{
		CharStats resistant = BattleRig.Stats(100f, 1f);
		resistant.statSet.meleeResistence = 0.25f;
		resistant.statSet.skillResistence = 1f;
		CharController aggressor = BattleRig.Fighter(0f, 100f, 20f), victim = BattleRig.Fighter<CharController>(1f, resistant);
		Engine.Step();

		victim.HitByCharacter(aggressor, 1f, DamageType.Melee);
		// Melee resistance 0.25 cuts 20 to 15. The projectile hit meets no resistance and takes
		// the full 20, down to 65. Skill resistance 1 makes the spell miss, with no life lost.
		Assert.Equal(85f, victim.GetCurrentLife(), 3);
		victim.HitByCharacter(aggressor, 1f, DamageType.Projectile);
		Assert.Equal(65f, victim.GetCurrentLife(), 3);
		Assert.False(victim.HitByCharacter(aggressor, 1f, DamageType.Spell));
		Assert.Equal(65f, victim.GetCurrentLife(), 3);
	}

	[Fact]
	public void ElementalDamageMeetsAMonstersWeaknessAndAHerosElementalArmour()
	{
		CharController fire = BattleRig.Fighter<CharController>(0f, BattleRig.Stats(100f, 10f, DamageElement.Fire));
		CharStats weak = BattleRig.Stats(100f, 1f);
		// Only the third weakness entry is above 1, and the fire hit meets it: 10 times 1.5 is 15,
		// leaving the monster at 85.
		weak.elementWeakness = new float[] { 1f, 1f, 1.5f, 1f, 1f };
		CharController monster = BattleRig.Fighter<CharController>(1f, weak);
		CharStats warded = BattleRig.Stats(100f, 1f);
		warded.statSet.armorFire = 500f;
		warded.statSet.armor = 5000f;
		Hero hero = BattleRig.Fighter<Hero>(2f, warded, true);
		Engine.Step();

		monster.HitByCharacter(fire, 1f, DamageType.Melee);
		hero.HitByCharacter(fire, 1f, DamageType.Melee);

		Assert.Equal(85f, monster.GetCurrentLife(), 3);
		// The hero, with fire armour 500 and armour 5000, takes 10 divided by 1.5 from the same
		// hit, about 6.67.
		Assert.Equal(100f - 10f / 1.5f, hero.GetCurrentLife(), 3);
	}

	[Fact]
	public void CriticalHitAddsTheCriticalDamageAndSureDodgeAvoidsTheHit()
	{
		CharStats sharp = BattleRig.Stats(100f, 10f);
		sharp.statSet.critical = 1f;
		sharp.statSet.criticalDamage = 0.5f;
		CharStats nimble = BattleRig.Stats(100f, 1f);
		nimble.statSet.dodge = 1f;
		CharController aggressor = BattleRig.Fighter<CharController>(0f, sharp), victim = BattleRig.Fighter(1f, 100f);
		CharController dodger = BattleRig.Fighter<CharController>(2f, nimble, true);
		Engine.Step();

		// Critical chance 1 always crits, so 10 plus half again is 15, leaving 85. Dodge 1 makes
		// the second hit miss, and MISS is the only number on screen.
		Assert.True(victim.HitByCharacter(aggressor, 1f, DamageType.Projectile));
		Assert.False(dodger.HitByCharacter(aggressor, 1f, DamageType.Projectile));

		Assert.Equal(85f, victim.GetCurrentLife(), 3);
		Assert.Equal(100f, dodger.GetCurrentLife(), 3);
		Assert.Equal("MISS", BattleRig.Numbers());

		// A drain or a reflection reads the same critical hit again and finds the same damage.
		DamageInfos hit = new DamageInfos();
		// A critical hit on a base of 10 comes to 20. A second call gives the same 20, so reading
		// the result does not change it.
		hit.Setup(10f, true, false);
		Assert.Equal(20f, hit.CalculateFinalDamage());
		Assert.Equal(20f, hit.CalculateFinalDamage());
	}

	[Fact]
	public void CriticalChanceGivesExactlyItsShareOfEveryHundredRolls()
	{
		CriticalController critical = new CriticalController();
		int hits = 0;
		// At a chance of 0.259, each hundred rolls give 25 crits, so 200 rolls give exactly 50,
		// with no random spread.
		for (int i = 0; i < 200; i++) if (critical.Get(0.259f)) hits++;

		Assert.Equal(50, hits);
	}

	[Fact]
	public void HeroesHitEachOtherForHalfInPvpOnly()
	{
		Hero a = BattleRig.Fighter<Hero>(0f, BattleRig.Stats(100f, 20f)), b = BattleRig.Fighter<Hero>(1f, BattleRig.Stats(100f, 1f), true);
		Engine.Step();

		// The first hit lands in the scene's Empty mode for the full 20, taking life from 100 to
		// 80. After the switch to PVP the same hit takes 10, ending at 70.
		b.HitByCharacter(a, 1f, DamageType.Projectile);
		LevelManager.GetInstance().modeDescriptor.mode = IngameMode.PVP;
		b.HitByCharacter(a, 1f, DamageType.Projectile);

		Assert.Equal(70f, b.GetCurrentLife(), 3);
	}

	[Fact]
	public void LethalHitKillsOnTheNextFrameAndTellsBothSides()
	{
		CharController aggressor = BattleRig.Fighter(0f, 100f, 30f), victim = BattleRig.Fighter(1f, 25f);
		Listener killer = new Listener(), dying = new Listener();
		aggressor.RegisterCharControllerListener(killer);
		victim.RegisterCharControllerListener(dying);
		Engine.Step();

		// 30 damage on 25 life drops it to 0, but the victim counts as dead only after the next
		// frame, when each listener gets one notice. A later hit on the dead victim returns false.
		victim.HitByCharacter(aggressor, 1f, DamageType.Melee);
		Assert.Equal(0f, victim.GetCurrentLife());
		Assert.False(victim.IsDead());
		Engine.Step();

		Assert.True(victim.IsDead());
		Assert.Equal(new[] { "kill " + victim.name }, killer.Events);
		Assert.Equal(new[] { "death " + victim.name }, dying.Events);
		Assert.False(victim.HitByCharacter(aggressor, 1f, DamageType.Melee));
	}

	[Fact]
	public void DirectDamageIsAtLeastOneAndACriticalDoublesIt()
	{
		CharController victim = BattleRig.Fighter(0f, 100f);
		Engine.Step();

		// A direct hit of 0.2 is raised to 1, and a critical hit of 7 doubles to 14, so life goes
		// from 100 to 99 to 85.
		Assert.Equal(1f, DamageManager.Instance.TakeDamage(victim, 0.2f));
		Assert.Equal(14f, DamageManager.Instance.TakeDamage(victim, 7f, true));
		Assert.Equal(85f, victim.GetCurrentLife(), 3);
	}
}
