/*
 * Builds lists of enemy spawn descriptions for a map, each giving an enemy slot index, a tier, a
 * big flag and a barbarian flag. The group class wraps a list that callers fill with AddEnemy and
 * read back by count and index. Three static factories choose the contents: Generate maps a level
 * to one of ten bands that give one to three enemies with rising tiers and big flags.
 * GenerateBarbarian gives one barbarian whose index and tier both follow the level, and
 * GenerateBoss gives one big enemy. Each enemy description is fixed at construction and exposes
 * its values only through getters.
 */
using UnityEngine;
using System.Collections.Generic;

// This class contains the specifications necessary to randomly generate a 
// group of between 1 and 3 enemies to populate a map.

public class EnemyGroupInMapSpecification {
	private List<EnemyInMapSpecification> _enemySpecs;
	
	public EnemyGroupInMapSpecification() {
		_enemySpecs = new List<EnemyInMapSpecification>();
	}

	public void AddEnemy (EnemyInMapSpecification newSpecs) {
		_enemySpecs.Add (newSpecs);
	}
	
	public int NumberOfEnemies {
		get {
			return _enemySpecs.Count;
		}
	}
	
	/// <summary>
	/// The index is not checked here, so a value outside 0 to NumberOfEnemies minus 1 makes the
	/// List indexer throw ArgumentOutOfRangeException.
	/// </summary>
	public EnemyInMapSpecification GetEnemySpecs(int index) {
		return _enemySpecs [index];
	}
	
	public static EnemyGroupInMapSpecification GenerateBarbarian(int level) {
		EnemyGroupInMapSpecification specs = new EnemyGroupInMapSpecification();
		// Level 28 or below gives tier 0, 29 to 55 gives tier 1, and anything higher gives tier 2;
		// for example, level 40 gives tier 1.
		int tier = 0;
		if (level <= 28) {
			tier = 0;
		} else if (level <= 55) {
			tier = 1;
		} else {
			tier = 2;
		}
		// The tier is passed as both the enemy index and the tier, with big false, so level 40
		// yields enemy 1 at tier 1.
		specs.AddEnemy (new EnemyInMapSpecification(tier, tier, false, true));
		return specs;
	}

	public static EnemyGroupInMapSpecification GenerateBoss() {
		int bossEnemy = 3;
		EnemyGroupInMapSpecification specs = new EnemyGroupInMapSpecification();
		// The boss takes no level: it is tier 0 and big.
		specs.AddEnemy (new EnemyInMapSpecification(bossEnemy, 0, true));
		return specs;
	}
	
	public static EnemyGroupInMapSpecification Generate (int level) {
		EnemyGroupInMapSpecification specs = new EnemyGroupInMapSpecification();
		// The post-increment gives the enemies in a group indices 0, 1 and 2 in the order they are
		// added.
		int i = 0;
		// Above level 10 the bands are nine levels wide; for example, level 50 falls in 47 to 55
		// and gives three tier-1 enemies, with only the third one big. Zero and negative levels
		// also take this first branch.
		if (level <= 10) {
			specs.AddEnemy (new EnemyInMapSpecification (i++, 0, false));
		} else if (level <= 19) {
			specs.AddEnemy (new EnemyInMapSpecification (i++, 0, false));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 0, false));
		} else if (level <= 28) {
			specs.AddEnemy (new EnemyInMapSpecification (i++, 0, false));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 1, false));
		} else if (level <= 37) {
			specs.AddEnemy (new EnemyInMapSpecification (i++, 0, false));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 0, false));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 1, false));
		} else if (level <= 46) {
			specs.AddEnemy (new EnemyInMapSpecification (i++, 1, false));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 1, false));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 1, false));
		} else if (level <= 55) {
			specs.AddEnemy (new EnemyInMapSpecification (i++, 1, false));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 1, false));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 1, true));
		} else if (level <= 64) {
			specs.AddEnemy (new EnemyInMapSpecification (i++, 1, false));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 1, false));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 2, true));
		} else if (level <= 73) {
			specs.AddEnemy (new EnemyInMapSpecification (i++, 1, false));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 2, true));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 2, true));
		} else if (level <= 82) {
			specs.AddEnemy (new EnemyInMapSpecification (i++, 2, false));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 2, true));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 2, true));
		} else {
			specs.AddEnemy (new EnemyInMapSpecification (i++, 2, true));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 2, true));
			specs.AddEnemy (new EnemyInMapSpecification (i++, 2, true));
		}
		return specs;
	}
}

// This class contains the specifications of an individual enemy inside an enemy group.
// All instances of this class are properly initialized.

public class EnemyInMapSpecification {
	private int _enemy;
	private int _tier;
	private bool _big;
	private bool _barbarian;	

	public EnemyInMapSpecification (int enemy, int tier, bool big, bool barbarian = false) {
		_enemy = enemy;
		_tier = tier;
		_big = big;
		_barbarian = barbarian;
	}

	public int Enemy {
		get { return _enemy; }
	}
	public int Tier {
		get { return _tier; }
	}
	public bool Big {
		get { return _big; }
	}
	public bool Barbarian {
		get { return _barbarian; }
	}
}
