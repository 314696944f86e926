/*
 * Extends CharInformation with the id of the friend a mercenary came from and its source type. The
 * copy constructor clones an existing character and reuses its id as friendId.
 */
using System;

[Serializable]
public class MercenaryCharInformation : CharInformation
{
    public string friendId;
    public SchemaMercenary.SourceType sourceType;

    public MercenaryCharInformation()
        : base()
    {
    }

    /// <summary>
    /// baseStats is duplicated with Copy, so charInfo.baseStats must be set. sourceType keeps its
    /// default.
    /// </summary>
    public MercenaryCharInformation(CharInformation charInfo)
    {
        id = charInfo.id;
        friendId = charInfo.id;
        charType = charInfo.charType;
        level = charInfo.level;
        inventory = charInfo.inventory;
        skill = charInfo.skill;
        lifePercentage = charInfo.lifePercentage;
        baseStats = charInfo.baseStats.Copy();
        dead = charInfo.dead;
    }

    public override string ToString()
    {
        // Prefixes the base text, for example "abc Friend abc Melee 3 1 Invalid".
        return friendId + " " + sourceType + " " + base.ToString();
    }
}
