/*
 * Loads the game table before reading stats, and resets the harness and logs in before the honor
 * figures, then compares each result with numbers worked by hand.
 */
using System;
using Xunit;

// The rules outside battle the game computes for the player: stat growth by level from the tables, and the honor a PVP
// win promises.
public class UtilRulesTests
{
	[Fact]
	public void MonsterStatsGrowPerLevelWithABonusPastLevelSixteenCappedAtHalf()
	{
		BattleRig.LoadTable();

		CharStats level1 = CacheEnemies.GetStats(EnemyCharType.CastleMelee, 1);
		CharStats level16 = CacheEnemies.GetStats(EnemyCharType.CastleMelee, 16);
		CharStats level26 = CacheEnemies.GetStats(EnemyCharType.CastleMelee, 26);
		CharStats level100 = CacheEnemies.GetStats(EnemyCharType.CastleMelee, 100);

		Assert.Equal(60f, level1.statSet.maxLife, 3);
		// Level 16 expects 60 plus 15 levels of 10 with no bonus. Level 26 expects its 250 of
		// growth times 1.1, and level 100 its 990 of growth times 1.5.
		Assert.Equal(210f, level16.statSet.maxLife, 3);
		Assert.Equal(60f + 250f * 1.1f, level26.statSet.maxLife, 3);
		Assert.Equal(60f + 990f * 1.5f, level100.statSet.maxLife, 3);
		Assert.Equal(2f + 12.5f * 1.1f, level26.statSet.armor, 3);
		Assert.Equal(1.5f, level26.statSet.attackDistance, 3);
		DamageRange damage = level26.statSet.damage.GetTotalRange();
		Assert.Equal(4f + 27.5f, damage.minDamage, 3);
		Assert.Equal(6f + 27.5f, damage.maxDamage, 3);
		Assert.Equal(DamageElement.Neutral, level26.statSet.damage.ranges[0].element);
		Assert.Equal(5, level26.elementWeakness.Length);
	}

	[Fact]
	public void HeroStatsGrowLinearlyAndAHealersHealIsSpiritDamage()
	{
		BattleRig.LoadTable();

		StatSet healer = TBTable.Info.HeroesAttributes.GetBaseStats(CharType.Healer, 4);
		StatSet melee = TBTable.Info.HeroesAttributes.GetBaseStats(CharType.Melee, 4);

		// Level 4 is three levels of growth: 12 life each, and a heal range growing by 3 and 4 per
		// level from 11 and 16.5.
		Assert.Equal(90f + 36f, healer.maxLife, 3);
		Assert.Single(healer.damage.ranges);
		Assert.Equal(DamageElement.Spirit, healer.damage.ranges[0].element);
		Assert.Equal(11f + 9f, healer.damage.ranges[0].minDamage, 3);
		Assert.Equal(16.5f + 12f, healer.damage.ranges[0].maxDamage, 3);
		Assert.Equal(DamageElement.Neutral, melee.damage.ranges[0].element);
		// The heroes' attributes hold no base stats for a summon, so the call gives null.
		Assert.Null(TBTable.Info.HeroesAttributes.GetBaseStats(CharType.Summon, 4));
	}

	[Fact]
	public void HonorPromisedForAWinFollowsTheEloChanceCappedByTheEnemysHonor()
	{
		Harness.Reset();
		Harness.Login();
		Assert.Equal(0, CachePVP.GetPlayerHonor());

		// The first argument is the enemy's honor and the second the player's, as the PVP test
		// passes the target's 100 and the player's 0 to get 20.
		Assert.Equal(16, HonorCalculator.GetBestPossibleResult(0, 100));
		Assert.Equal(29, HonorCalculator.GetBestPossibleResult(400, 100));
		Assert.Equal(12, HonorCalculator.GetBestPossibleResult(10, 2));
	}
}
