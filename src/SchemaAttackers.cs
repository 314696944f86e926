/*
 * Record of an attack on the player's castle: the attacker, the team, mercenary and pet, the honor
 * and resources taken, and whether it was avenged. startedDate stays text and is parsed on each
 * read of dateTime.
 */
using System;

public class SchemaAttackers
{
    public string _id;

    public string attackerId;
    public bool attackerWon;
    public GuildBasicInfo guild;

    public GainedHonor gainedHonor;
    public CollectedResources collectedResources;

    public string attackerName;
    public int attackerLevel;
    public int attackerHonor;

    public int attackerHeroesKilled;
    public int defendingHeroesKilled;

    public int[] attackerCastleCoords;

    public CharactersInfo[] attackerTeam;
    public CharactersInfo attackerMercenary;

    public PetType attackerPet;

    public string startedDate;
    public float castleRemainingLife;
    public bool avenged;
    
    public DateTime dateTime
    {
        get { return TimeUtil.ParseToDateTime(startedDate); }
    }

    /// <summary>
    /// Revenge is offered only for attacks the attacker won that are not yet avenged.
    /// </summary>
    public bool PlayerCanRevenge
    {
        get { return attackerWon && !avenged; }
    }
    
    public SchemaAttackers()
	{
		// Starts as PetType.Invalid so data that names no pet leaves an explicit marker.
		attackerPet = PetType.Invalid;
	}

    public class GainedHonor
    {
        public int honorPoints;
        public int honorBonus;

        /// <summary>
        /// For example 40 honor points with a 10 bonus gives 50.
        /// </summary>
        public int TotalHonor
        {
            get { return honorPoints + honorBonus; }
        }
    }

    public class CollectedResources
    {
        public int stone;
        public int silver;
    }

    public class CharactersInfo
    {
        public CharType charType;
        public int level;
        public int[] tierIndexes;
        public bool dead;
        public int source;

        // Values of source; the hired mercenaries, which have no combat tiers, are the default source.
        public static class Source
        {
            public const int Expeditions = (int)SchemaMercenary.SourceType.Default;
        }

        public CharactersInfo()
        {
            // A team member is NotPlayerType until a real type is set.
            charType = CharType.NotPlayerType;
        }
    }
}
