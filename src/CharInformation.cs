/*
 * Holds the serializable state of one character (id, class, level, inventory, chosen skill, life
 * fraction, base stats and death flag) and supplies static text lookups keyed by CharType.
 * GetCharStats packages the level and base stats into a CharStats for stat work. The static
 * helpers map each of the eight base hero types to a personal name, an armory label, a title and
 * description text. Both description builders join HeroName and HeroTitle into their title, so the
 * three lookups stay consistent. Every switch has a default branch for types outside the eight.
 */
using System;

[Serializable]
public class CharInformation
{
    public string id;
    public CharType charType;
    public int level;
    public Inventory inventory;
    public SkillId skill;
    /// <summary>
    /// Defaults to 1 both here and in the constructor. It is copied as-is into mercenary copies and
    /// printed unformatted by ToString.
    /// </summary>
    public float lifePercentage = 1;
    /// <summary>
    /// Not touched by the constructor, so it stays at its default until something assigns it.
    /// GetCharStats passes it on unchanged, and MercenaryCharInformation's copy constructor calls
    /// Copy on it, which needs it to be set.
    /// </summary>
    public StatSet baseStats;
    public bool dead;

    /// <summary>
    /// Resets every field except baseStats to an empty or invalid marker. Inventory starts null, so
    /// code reading a fresh instance must check it before use.
    /// </summary>
    public CharInformation()
    {
        id = string.Empty;
        charType = CharType.NotPlayerType;
        level = 0;
        inventory = null;
        skill = SkillId.Invalid;
        lifePercentage = 1f;
        dead = false;
    }

    public override string ToString()
    {
        // Fields are joined with single spaces, for example "abc Melee 3 1 Invalid" for a level 3
        // Melee with full life and no skill.
        return id + " " + charType.ToString() + " " + level + " " + lifePercentage + " " + skill;
    }

    public CharStats GetCharStats()
    {
        // Uses the two-argument CharStats constructor, which leaves elementWeakness null, unlike
        // the parameterless one that allocates five slots.
        CharStats charStats = new CharStats(level, baseStats);
        return charStats;
    }

    /// <summary>
    /// Personal name for each base hero, used as the first half of the description titles. Any
    /// other type gives an empty string.
    /// </summary>
    public static string HeroName(CharType type)
    {
        switch (type)
        {
            case CharType.Melee: return "Hugues";
            case CharType.Archer: return "Archie";
            case CharType.Mounted: return "Sir Dagonet";
            case CharType.Pikeman: return "Bakr";
            case CharType.Cannoneer: return "Tjolnir";
            case CharType.Healer: return "Wendat";
            case CharType.Summoner: return "Maeve";
			case CharType.Wizard: return "Warin";

            default: return string.Empty;
        }
    }

    /// <summary>
    /// Class label shown at the armory. Its wording matches HeroTitle without the leading article.
    /// Other types give an empty string.
    /// </summary>
    public static string HeroNameAtArmory(CharType type)
    {
        switch (type)
        {
            case CharType.Melee: return "Templar";
            case CharType.Archer: return "Ranger";
            case CharType.Mounted: return "Birdknight";
            case CharType.Pikeman: return "Lancer";
            case CharType.Cannoneer: return "Cannoneer";
            case CharType.Healer: return "Healer";
            case CharType.Summoner: return "Warlock";
			case CharType.Wizard: return "Wizard";

            default: return string.Empty;
        }
    }
    /// <summary>
    /// Supplies the second half of the description titles. Other types give an empty string.
    /// </summary>
    public static string HeroTitle(CharType type)
    {
        switch (type)
        {
            case CharType.Melee: return "the Templar";
            case CharType.Archer: return "the Ranger";
            case CharType.Mounted: return "The Birdknight";
            case CharType.Pikeman: return "the Lancer";
            case CharType.Cannoneer: return "the Cannoneer";
            case CharType.Healer: return "the Healer";
            case CharType.Summoner: return "the Warlock";
			case CharType.Wizard: return "the Wizard";

            default: return string.Empty;
        }
    }

    /// <summary>
    /// Builds the long-form description with the Armory display mode. For a type outside the eight,
    /// both name lookups return empty, so the title is just ", " and the body is the default text.
    /// </summary>
    public static Description GetCharDescription(CharType type)
    {
        string title = HeroName(type) + ", " + HeroTitle(type);
        string body;
        switch (type)
        {
            case CharType.Melee: body = "A sworn swordsman who blindly follows the High Order. " +
                                        "No one dares to question the Templar's faith. " +
                                        "He can slay several men in the battlefield without scratching his armor.";
                break;
            case CharType.Archer: body = "Spent most of his life deep in the wild training to move and kill silently. " +
                                         "He cannot be matched with a bow. Even the beasts sometimes fall flat on the ground after a single strike. " +
                                         "Give him a name and the trophy is yours.";
                break;
            case CharType.Mounted: body = "Having left behind a fallen kingdom to wander the lands seeking glory, he knows nothing but war. " +
                                          "The ground shakes and legions tremble upon the blow of his hammer. " +
                                          "On the back of his mount he will lead any army to victory.";
                break;
            case CharType.Pikeman: body = "An orphan of war brought up by desert nomads. " +
                                          "Mastered the spear and learned to travel light while preying caravans in the middle of the desert. " +
                                          "His enemies never knew what hit them.";
                break;
            case CharType.Cannoneer: body = "A hard-drinking tinkerer who has a crush on heavy weaponry. " +
                                            "His hangover might lead him to miss a shot or two but when he strikes, " +
                                            "all enemies around the target will feel the power of powder.";
                break;
            case CharType.Healer: body = "Fools have thought him to be a harmless curer at first sight. " +
                                         "Paying too much attention to his tricks has led many into a hypnotic state " +
                                         "only to later be killed by a member of their own clan.";
                break;
            case CharType.Summoner: body = "She lurks during the night seeking to lure lonely adventurers. " +
                                           "Those that succumb to her charm are said to have their souls slowly drained while she's filled with life. " +
                                           "Beware of dark magic.";
                break;
            case CharType.Wizard: body = "Rumors tell another story of this mumbling elvish town illusionist. " +
                                         "It seems he was the Guild of Light's leader who succumbed to his own power. " +
                                         "No one knows the truth. But it's intriguing how all his tricks involve light.";
                break;

            // The default body starts with a space.
            default: body = " has no description so far.";
                break;
        }

        return new Description(DescriptionArea.Mode.Armory, title, body);
    }

    /// <summary>
    /// Same title and display mode as GetCharDescription, but with a shorter body per hero. Unknown
    /// types get the same default body.
    /// </summary>
    public static Description GetArmoryCharDescription(CharType type)
    {
        string title = HeroName(type) + ", " + HeroTitle(type);
        string body;
        switch (type)
        {
            case CharType.Melee:
                body = "A sworn swordsman who blindly follows the High Order. " +
                       "He will fight with zeal against his enemies.";
                break;
            case CharType.Archer:
                body = "Spent most of his life deep in the wild training to move and kill silently from afar.";
                break;
            case CharType.Mounted:
                body = "Having left behind a fallen kingdom to wander the lands seeking glory with his great hammer.";
                break;
            case CharType.Pikeman:
                body = "An orphan of war brought up by desert nomads. He mastered many spear skills from his travels.";
                break;
            case CharType.Cannoneer:
                body = "A hard-drinking tinkerer who has a crush on heavy weaponry to crush hordes of enemies.";
                break;
            case CharType.Healer:
                body = "Fools have thought him to be a harmless curer at first sight, but he manipulate the battlefield with ease.";
                break;
            case CharType.Summoner:
                body = "She lurks during the night seeking to lure lonely adventurers and drain their vital essence unnoticed. ";
                break;
            case CharType.Wizard:
                body = "He was the Guild of Light's leader who succumbed to his own power, and now he tries helps his allies.";
                break;

            default:
                body = " has no description so far.";
                break;
        }

        return new Description(DescriptionArea.Mode.Armory, title, body);
    }

    /// <summary>
    /// All eight base heroes share the same text. Any other type falls back to its enum name
    /// through ToString.
    /// </summary>
    public static string GetCharUnlockDescription(CharType type)
    {
        switch (type) {
            case CharType.Melee:
                return "Unlock description";
            case CharType.Archer:
                return "Unlock description";
            case CharType.Mounted:
                return "Unlock description";
            case CharType.Pikeman:
                return "Unlock description";
            case CharType.Cannoneer:
                return "Unlock description";
            case CharType.Healer:
                return "Unlock description";
            case CharType.Summoner:
                return "Unlock description";
            case CharType.Wizard:
                return "Unlock description";
                
            default:
                return type.ToString();
        }

    }
}
