/*
 * Builds fighters in a battle scene through BattleRig and steps the engine by chosen seconds or
 * frames, so that each timing assertion falls just before or just after a cooldown, tick or
 * expiry. The constructor gives each test a new scene. The scroll test also resets and logs in
 * through Harness, which empties the world, so it builds the scene again afterwards.
 */
using UnityEngine;
using Xunit;

// Healing, skill and attack cooldowns, and buffs on a fighter, as battle code drives them.
public class SkillTests
{
	public SkillTests() { BattleRig.Scene(); }

	static CharController Healer(float heal)
	{
		// The given amount goes in as the stat's second value, which the first test sees as the 30
		// restored, and the added HealTargetSkill is owned by the fighter itself.
		return BattleRig.Fighter<CharController>(0f, BattleRig.Stats(100f, heal), false, c => c.gameObject.AddComponent<HealTargetSkill>()._owner = c);
	}

	[Fact]
	public void HealerAttackHealsItsTargetAndWaitsOutItsAttackCooldown()
	{
		CharController healer = Healer(30f), friend = BattleRig.Fighter(1f, 100f);
		Engine.Step();
		DamageManager.Instance.TakeDamage(friend, 50f);
		healer.mind.Target = friend;

		Assert.True(healer.Attack());
		// The first attack starts the attack cooldown, so the call right after it is refused.
		Assert.False(healer.Attack());
		Engine.RunFrames(3);
		// The heal lands within these three frames rather than on the call: 50 left plus 30 healed
		// is 80.
		Assert.Equal(80f, friend.GetCurrentLife(), 3);
		Assert.Equal("30", BattleRig.Numbers());

		Engine.RunFrames(40);
		// Forty more frames outlast the attack cooldown, so the healer may attack again.
		Assert.True(healer.Attack());
	}

	[Fact]
	public void HealRestoresOnlyTheLifeStillHealableAndNeverRaisesTheDead()
	{
		CharController healer = BattleRig.Fighter(0f, 100f, 30f), friend = BattleRig.Fighter(1f, 100f);
		Engine.Step();

		DamageManager.Instance.TakeDamage(friend, 10f);
		// 90 plus 30 would pass the maximum, so the heal stops at 100 and still reports true.
		Assert.True(friend.HealedByCharacter(healer, 1f));
		Assert.Equal(100f, friend.GetCurrentLife(), 3);

		DamageManager.Instance.TakeDamage(friend, 50f);
		Engine.RunFrames(30);
		Assert.False(friend.HealedByCharacter(healer, 1f));
		Assert.Equal(50f, friend.GetCurrentLife(), 3);

		DamageManager.Instance.TakeDamage(friend, 60f);
		Engine.Step();
		// 50 minus 60 takes the friend below zero. Its death is read after a step, and a dead
		// fighter refuses the heal.
		Assert.True(friend.IsDead());
		Assert.False(friend.HealedByCharacter(healer, 1f));
	}

	[Fact]
	public void AGroupHealProcLeavesTheHealItRodeOnAsItWas()
	{
		CharController healer = BattleRig.Fighter<CharController>(0f, BattleRig.Stats(100f, 30f), false, c =>
		{
			c.gameObject.AddComponent<HealTargetSkill>()._owner = c;
			GroupHealSkill group = c.gameObject.AddComponent<GroupHealSkill>();
			group._owner = c;
			// A chance of 1 makes the group heal fire on every heal, so the assert below always
			// meets the proc.
			group.procChance = 1f;
		});
		Hero friend = BattleRig.Fighter<Hero>(1f, BattleRig.Stats(100f, 10f));
		Engine.Step();

		// The heal keeps its own roll, twice the damage; the proc's fresh roll is for the target's friends.
		DamageManager.Instance.TakeDamage(friend, 80f);
		Assert.True(friend.HealedByCharacter(healer, 2f));
		// 80 damage leaves 20, and the 30 heal doubled adds 60, giving 80 with nothing more from
		// the proc.
		Assert.Equal(80f, friend.GetCurrentLife(), 3);
	}

	[Fact]
	public void SkillCooldownShrinksWithLevelAndStatAndEndsOnTime()
	{
		CharStats stats = BattleRig.Stats(100f, 1f);
		stats.level = 4;
		stats.statSet.skillCooldown = 0.25f;
		CharController caster = BattleRig.Fighter<CharController>(0f, stats);
		Skill skill = caster.gameObject.AddComponent<Skill>();
		skill._owner = caster;
		skill.cooldown = 10f;
		skill.cooldownDecrementPerLevel = 0.5f;
		Engine.Step();

		Assert.True(skill.Use());
		Assert.False(skill.Use());
		// 10 s loses 0.5 s for each of the 4 levels, giving 8 s, and the 0.25 stat takes a quarter
		// off that, giving 6 s.
		Assert.Equal(6f, skill.CooldownTime, 3);
		Engine.Step(5.9f);
		Assert.False(skill.IsReady);
		Engine.Step(0.2f);
		// 5.9 s is just short of the 6 s cooldown; 0.2 s more, at 6.1 s, passes it.
		Assert.True(skill.IsReady);
	}

	[Fact]
	public void BuffHoldsItsStatUntilItExpiresAndARepeatOnlyExtendsIt()
	{
		CharController c = BattleRig.Fighter(0f, 100f);
		Engine.Step();

		c.AddBuffToMyself(new Buff(1f, EffectType.Armor, 100f));
		Engine.Step(0.8f);
		c.AddBuffToMyself(new Buff(1f, EffectType.Armor, 100f));
		// The second buff at 0.8 s does not stack the armor to 200.
		Assert.Equal(100f, c.GetArmor());
		Engine.Step(0.8f);
		Assert.Equal(100f, c.GetArmor());
		Engine.Step(0.3f);
		// The repeat runs from 0.8 s to 1.8 s, so it still holds at 1.6 s and is gone at 1.9 s. A
		// full 1 s added to the first buff's remaining 0.2 s would still hold at 1.9 s.
		Assert.Equal(0f, c.GetArmor());
		Assert.False(c.HasBuff(EffectType.Armor));
	}

	[Fact]
	public void ATickingBuffGivesBackEveryStackAndAStunIsRemovedAsADebuff()
	{
		CharController c = BattleRig.Fighter(0f, 100f);
		Engine.Step();

		c.AddBuffToMyself(new Buff(2.5f, EffectType.Armor, 10f, 1f));
		Engine.Step(1.1f);
		Engine.Step(1.1f);
		// 10 at once, plus one stack on each 1 s tick at 1 s and at 2 s, gives 30 after 2.2 s.
		Assert.Equal(30f, c.GetArmor());
		Engine.Step(0.5f);
		Engine.Step();
		// At 2.7 s plus a frame the 2.5 s buff has ended and all three stacks are gone.
		Assert.Equal(0f, c.GetArmor());

		c.AddBuffToMyself(new Buff(5f, EffectType.Stun));
		c.RemoveDebuffs();
		Assert.False(c.HasBuff(EffectType.Stun));
	}

	[Fact]
	public void PoisonHurtsAtOnceAndOnEachTickUntilItEnds()
	{
		CharController c = BattleRig.Fighter(0f, 100f);
		Engine.Step();

		c.AddBuffToMyself(new Buff(2.5f, EffectType.Poison, 5f, 1f));
		// The poison takes its 5 as soon as it is added.
		Assert.Equal(95f, c.GetCurrentLife());
		Engine.Step(0.6f);
		Engine.Step(0.6f);
		Assert.Equal(90f, c.GetCurrentLife());
		Engine.Step(1.1f);
		// The ticks at 1 s and at 2 s take 5 each: 90 after 1.2 s, 85 after 2.3 s.
		Assert.Equal(85f, c.GetCurrentLife());
		Engine.Step(0.5f);
		Engine.Step(1f);
		Assert.False(c.HasBuff(EffectType.Poison));
		// The end at 2.5 s brings no extra tick, so life is still 85 at 3.8 s.
		Assert.Equal(85f, c.GetCurrentLife());
	}

	[Fact]
	public void SlowStopsAtTheLeastWalkSpeedAndGivesBackWhatItTook()
	{
		CharStats stats = BattleRig.Stats(100f, 1f);
		stats.statSet.walkSpeed = 1f;
		CharController c = BattleRig.Fighter<CharController>(0f, stats);
		Engine.Step();

		c.AddBuffToMyself(new Buff(1f, EffectType.MoveSpeed, -2f));
		// 1 minus 2 would be −1, so the slow stops at the 0.1 floor.
		Assert.Equal(0.1f, c.GetWalkSpeed(), 4);
		c.RemoveBuff(EffectType.MoveSpeed);
		// The removal gives back only the 0.9 actually taken, back to 1, not the full 2, which
		// would give 2.1.
		Assert.Equal(1f, c.GetWalkSpeed(), 4);
	}

	[Fact]
	public void DamageBuffScalesHitsAndSurvivesARemovalOfDebuffs()
	{
		CharController a = BattleRig.Fighter(0f, 100f, 10f), v = BattleRig.Fighter(1f, 100f);
		Engine.Step();

		a.AddBuffToMyself(new Buff(10f, EffectType.Damage, 0.5f));
		a.AddBuffToMyself(new Buff(10f, EffectType.Armor, -50f));
		// The negative armor buff counts as a debuff and is removed, while the damage buff stays.
		a.RemoveDebuffs();
		v.HitByCharacter(a, 1f, DamageType.Projectile);

		// 10 damage raised by half is 15, so 100 minus 15 is 85.
		Assert.Equal(85f, v.GetCurrentLife(), 3);
		Assert.False(a.HasBuff(EffectType.Armor));
		Assert.Equal(0f, a.GetArmor());
		a.RemoveBuff(EffectType.Damage);
		v.HitByCharacter(a, 1f, DamageType.Projectile);
		// Without the buff the hit is the plain 10, so 85 minus 10 is 75.
		Assert.Equal(75f, v.GetCurrentLife(), 3);
	}

	[Fact]
	public void LifeBuffEndingTakesTheExtraLifeBack()
	{
		CharController c = BattleRig.Fighter(0f, 100f);
		Engine.Step();

		c.AddBuffToMyself(new Buff(1f, EffectType.Life, 50f));
		// The extra 50 raises current life along with the maximum, to 150.
		Assert.Equal(150f, c.GetCurrentLife());
		Engine.Step(1.1f);
		Engine.Step();

		Assert.Equal(100f, c.GetMaxLife());
		// After the 1 s buff and one more frame, both values fall back to 100.
		Assert.Equal(100f, c.GetCurrentLife());
	}

	[Fact]
	public void ActiveScrollsBuffEachSpawnedFriendButNoFoe()
	{
		Harness.Reset();
		Harness.Login();
		CacheScrolls.Add(ScrollAsset.scrollHeroDmg, ScrollType.Inferior, 1);
		CacheScrolls.Use(ScrollAsset.scrollHeroDmg, ScrollType.Inferior);
		// Harness.Reset's fresh world dropped the constructor's scene, so it is built again after
		// login.
		BattleRig.Scene();
		CharController friend = BattleRig.Fighter(0f, 100f, 20f), foe = BattleRig.Fighter<CharController>(1f, BattleRig.Stats(100f, 20f), true);
		Engine.Step();

		friend.Spawn();
		foe.Spawn();
		foe.HitByCharacter(friend, 1f, DamageType.Projectile);
		friend.HitByCharacter(foe, 1f, DamageType.Projectile);

		// The friend's 20 rises to 22 with the scroll's damage buff, while the foe's 20 stays
		// plain and leaves the friend at 80.
		Assert.Equal(78f, foe.GetCurrentLife(), 3);
		Assert.Equal(80f, friend.GetCurrentLife(), 3);
		// The scroll's buff lasts about an hour, checked as at most 10 s under 3600.
		Assert.InRange(friend.GetBuff(EffectType.Damage).GetDuration(), 3590f, 3600f);
	}
}
