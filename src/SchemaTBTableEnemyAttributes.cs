/*
 * Holds table-driven enemy stats, one Stats block per enemy type, and converts them into a
 * LevelProgression. ToLevelProgression reflects over the public fields, parses each field name as
 * an EnemyCharType and stores that block's conversion at the enum's integer position. Each
 * conversion lays out the ranges as a base value plus a per-level increase, in arrays indexed by
 * LevelAttribute. Stats that do not grow with level get only a base value.
 */
using UnityEngine;
using System;

[Serializable]
public class SchemaTBTableEnemyAttributes
{
	/// <summary>
	/// Each field name here must be an exact EnemyCharType member name, because ToLevelProgression
	/// parses the names; a field with any other name makes Enum.Parse throw.
	/// </summary>
	public Stats CastleBoss;
	public Stats CastleHealer;
	public Stats CastleMelee;
	public Stats CastleMounted;
	public Stats CastleShortRanged;

	public Stats DarknessDrainLife;
	public Stats DarknessMounted;
	public Stats DarknessShortRanged;
	public Stats DarknessSummon;
	public Stats DarknessSummoner;
	public Stats DarknessNecromancer;
	public Stats DarknessSkeleton;

	public Stats ForestArcher;
	public Stats ForestCannon;
	public Stats ForestHealer;
	public Stats ForestShortRanged;
	public Stats ForestSuicide;

	public Stats MountainBoss;
	public Stats MountainHealer;
	public Stats MountainMelee;
	public Stats MountainMounted;
	public Stats MountainSummon;
	public Stats MountainSummoner;

	public Stats IceLandHealer;
	public Stats IceLandRanged;
	public Stats IceLandShortRanged;
	public Stats IceLandSummon;
	public Stats IceLandSummoner;

	public Stats BarbarianArcher;
	public Stats BarbarianMelee;
	public Stats BarbarianMounted;
	public Stats BarbarianPikeman;
	public Stats BarbarianHealer;
	public Stats BarbarianWizard;
	public Stats BarbarianSummoner;
	public Stats BarbarianSummon;
	public Stats BarbarianCannoneer;

	public LevelProgression ToLevelProgression()
	{
		LevelProgression levelProgression = ScriptableObject.CreateInstance<LevelProgression>();
		// chars is indexed below by each parsed EnemyCharType's integer value.
		levelProgression.SetCharCount(41);

		// Only public fields are visited. Field order does not matter, since each field writes to
		// its own enum slot.
		foreach (var characterName in GetType().GetFields())
		{
			EnemyCharType enemyCharType = (EnemyCharType)Enum.Parse(typeof(EnemyCharType), characterName.Name);
			Stats stats = characterName.GetValue(this) as Stats;
			// A field left null by the data is skipped, so its slot keeps whatever
			// LevelProgression holds by default.
			if(stats != null) levelProgression.chars[(int)enemyCharType] = stats.Convert(enemyCharType);
		}

		return levelProgression;
	}

	/// <summary>
	/// Linear range with initialMax at level 1 and addToMax added per level after it; non-damage
	/// stats keep only this maximum side.
	/// </summary>
	[Serializable]
	public class Ranges
	{
		public float initialMax;
		public float addToMax;

		public Ranges(float initialMax, float addToMax)
		{
			this.initialMax = initialMax;
			this.addToMax = addToMax;
		}

		public Ranges()
		{
		}

	}

	/// <summary>
	/// Adds the minimum side of a damage range; the constructor takes the min pair first and hands
	/// the max pair to the base.
	/// </summary>
	[Serializable]
	public class DamageRanges : Ranges
	{
		public float addToMin;
		public float initialMin;

		public DamageRanges(float initialMin, float addToMin, float initialMax, float addToMax) : base(initialMax, addToMax)
		{
			this.initialMin = initialMin;
			this.addToMin = addToMin;
		}

		public DamageRanges()
		{
		}
		
	}

	[Serializable]
	public class Stats
	{
		public Ranges Dodge;
		public Ranges Armor;
		public Ranges Critical;
		public Ranges MaxLife;
		public Ranges Toughness;

		public float AirWeakness;
		public float ElectricWeakness;
		public float FireWeakness;
		public float IceWeakness;
		public float PoisonWeakness;

		public DamageRanges Damage;

		public float AttackDistance;
		public float WalkSpeed;
		public float AttackSpeed;
		public float Vision;

		public bool SpiritAttack;

		public DamageRanges MagicalDamage;
		public DamageElement MagicalDamageType;

		/// <summary>
		/// The enum member's name becomes the charType label, and that name also decides the Boss
		/// rule below.
		/// </summary>
		public CharLevelProgression Convert(Enum type)
		{
			return Convert(type.ToString());
		}

		/// <summary>
		/// An empty name gives no charType label and is never treated as a Boss.
		/// </summary>
		public CharLevelProgression Convert()
		{
			return Convert(String.Empty);
		}

		private CharLevelProgression Convert(string name)
		{
			CharLevelProgression charLevelProgression = new CharLevelProgression();
			charLevelProgression.charType = name;
			// Both arrays span every LevelAttribute, and any slot not written below stays 0.
			charLevelProgression.baseValue = new float[(int)LevelAttribute.Length];
			charLevelProgression.increaseValue = new float[(int)LevelAttribute.Length];

			// Set type metrics
			if(name.Contains("Boss"))
			{
				// Any name containing "Boss", such as CastleBoss or MountainBoss, gets zero dodge
				// at every level, whatever the Dodge range holds.
				charLevelProgression.baseValue[(int)LevelAttribute.Dodge] = 0f;
				charLevelProgression.increaseValue[(int)LevelAttribute.Dodge] = 0f;
			}
			else
			{
				// Non-boss entries must supply Dodge. Every entry must supply Armor, Critical,
				// MaxLife and Damage, because these are read without a null check; only Toughness
				// and MagicalDamage are optional.
				charLevelProgression.baseValue[(int)LevelAttribute.Dodge] = Dodge.initialMax;
				charLevelProgression.increaseValue[(int)LevelAttribute.Dodge] = Dodge.addToMax;
			}

			charLevelProgression.baseValue[(int)LevelAttribute.Armor] = Armor.initialMax;
			charLevelProgression.increaseValue[(int)LevelAttribute.Armor] = Armor.addToMax;

			charLevelProgression.baseValue[(int)LevelAttribute.Critical] = Critical.initialMax;
			charLevelProgression.increaseValue[(int)LevelAttribute.Critical] = Critical.addToMax;

			charLevelProgression.baseValue[(int)LevelAttribute.Life] = MaxLife.initialMax;
			charLevelProgression.increaseValue[(int)LevelAttribute.Life] = MaxLife.addToMax;

			// Without a Toughness range, both toughness slots stay 0.
			if (Toughness != null)
			{
				charLevelProgression.baseValue[(int)LevelAttribute.Toughness] = Toughness.initialMax;
				charLevelProgression.increaseValue[(int)LevelAttribute.Toughness] = Toughness.addToMax;
			}

			charLevelProgression.baseValue[(int)LevelAttribute.MinDamage] = Damage.initialMin;
			charLevelProgression.increaseValue[(int)LevelAttribute.MinDamage] = Damage.addToMin;

			charLevelProgression.baseValue[(int)LevelAttribute.MaxDamage] = Damage.initialMax;
			charLevelProgression.increaseValue[(int)LevelAttribute.MaxDamage] = Damage.addToMax;

			// Distance, speeds and vision get only a base value; their increase stays 0, so they
			// do not change with level.
			charLevelProgression.baseValue[(int)LevelAttribute.AttackDistance] = AttackDistance;
			charLevelProgression.baseValue[(int)LevelAttribute.WalkSpeed] = WalkSpeed;
			charLevelProgression.baseValue[(int)LevelAttribute.AttackSpeed] = AttackSpeed;
			charLevelProgression.baseValue[(int)LevelAttribute.Vision] = Vision;

			// SpiritAttack true gives Spirit damage and false gives Neutral; any other element
			// arrives only through the magical damage below.
			charLevelProgression.damageElement = SpiritAttack ? DamageElement.Spirit : DamageElement.Neutral;
			
			// Weaknesses are likewise flat across levels.
			charLevelProgression.baseValue[(int)LevelAttribute.AirWeakness] = AirWeakness;
			charLevelProgression.baseValue[(int) LevelAttribute.ElectricWeakness] = ElectricWeakness;
			charLevelProgression.baseValue[(int) LevelAttribute.FireWeakness] = FireWeakness;
			charLevelProgression.baseValue[(int) LevelAttribute.IceWeakness] = IceWeakness;
			charLevelProgression.baseValue[(int)LevelAttribute.PoisonWeakness] = PoisonWeakness;

			// Magical damage is copied only when the type is not the enum's zero value and a range
			// exists. Otherwise both magical slots stay 0 and magicalDamageElement keeps its
			// default.
			if ((int)MagicalDamageType != 0 && MagicalDamage != null)
			{
				charLevelProgression.baseValue[(int)LevelAttribute.MagicalMeleeMinDamage] = MagicalDamage.initialMin;
				charLevelProgression.increaseValue[(int)LevelAttribute.MagicalMeleeMinDamage] = MagicalDamage.addToMin;

				charLevelProgression.baseValue[(int)LevelAttribute.MagicalMeleeMaxDamage] = MagicalDamage.initialMax;
				charLevelProgression.increaseValue[(int)LevelAttribute.MagicalMeleeMaxDamage] = MagicalDamage.addToMax;

				charLevelProgression.magicalDamageElement = MagicalDamageType;
			}

			return charLevelProgression;
		}
	}
}
