using UnityEngine;

/// <summary>
/// Member of a barbarian squad: a hero whose stats come from the enemy tables at the quest's
/// level, with the squad sheet's passive once that level is reached.
/// </summary>
public class BarbarianHero : Hero
{
	private EnemyCharType _enemyType;

	public override EnemyCharType EnemyType
	{
		get
		{
			return _enemyType;
		}
	}

	public void InitHero(BarbarianSpecification bs)
	{
		InvisibleToEnemy = false;
		_enemyType = bs.enemyType;
		int level = bs.GetLevel(LevelManager.GetInstance().modeDescriptor.level);
		// Passives go on before Init, which builds the skill and status controllers from them.
		if (!string.IsNullOrEmpty(bs.passiveSkillName) && level >= bs.minLevelActive)
		{
			SkillType passive = (SkillType)System.Enum.Parse(typeof(SkillType), bs.passiveSkillName);
			PassiveSkillCreator.AddPassiveSkillBySkillType(passive, bs.passiveSkillProc, this);
		}
		Init(CacheEnemies.GetStats(_enemyType, level));
	}
}
