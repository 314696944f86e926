/*
 * Builds icon sprites for enemies, quests, regions, raids, skills and heroes from textures in the
 * loaded asset bundle. Each mapping class pairs a key with a SingleIconBank holding a texture
 * path. MissionIconBank finds the first mapping with a matching key and has its bank build a fresh
 * sprite object. ScaleSprite resizes such a sprite to its texture's pixel size times a factor.
 */
using System;
using UnityEngine;

[Serializable]
public class SingleIconBank
{
    /// <summary>
    /// Path of a Texture inside the currently loaded bundle. The load must succeed, because the
    /// texture's name and size are read straight away.
    /// </summary>
    public string iconPath;

    /// <summary>
    /// Every call makes a new GameObject with its own Material, so the caller owns each returned
    /// icon; all the lookups below use this method.
    /// </summary>
    public SimpleSprite GetIconForEnemy()
    {
        Texture t = AssetBundleManager.Instance.LoadedBundle.Load(iconPath, typeof(Texture)) as Texture;
        
        GameObject holder = new GameObject(t.name);
        holder.AddComponent<MeshFilter>();
        holder.AddComponent<MeshRenderer>();
        holder.renderer.material  = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
        holder.renderer.material.mainTexture = t;
        
        SimpleSprite ss  = holder.AddComponent<SimpleSprite>();
        // Pixel dimensions come from the texture, and a size of 1 by 1 gives a unit-sized sprite
        // until ScaleSprite or the caller resizes it.
        ss.SetPixelDimensions( new Vector2(t.width, t.height) );
        ss.SetSize(1f, 1f);
        ss.UpdateUVs();
        ss.UpdateCamera();

        return ss;
    }
}

[Serializable]
public class RegionIconMapping
{
    public Stage region;
    public SingleIconBank bank;
}

[Serializable]
public class QuestIconMapping
{
    public IngameMode quest;
    public SingleIconBank bank;
}

[Serializable]
public class RaidIconMapping
{
    public MissionPVPRaid.RaidResource raid;
    public SingleIconBank bank;
}

[Serializable]
public class SkillIconMapping
{
    public HeroSkills skill;
    public SingleIconBank bank;
}

[Serializable]
public class HeroIconMapping
{
    public CharType hero;
    public SingleIconBank bank;
}

public class MissionIconBank : MonoBehaviour
{
    public EnemyIconBankMapping[]   _enemies;
    public QuestIconMapping[]       _quests;
    public RegionIconMapping[]      _regions;
    public RaidIconMapping[]        _raids;
    public SkillIconMapping[]       _skills;
    public HeroIconMapping[]        _heroes;

    public GameObject GetIconForEnemy(EnemyCharType ect)
    {
        // Array.Find returns the first match or null, so only the first mapping for a key is used
        // and an unmapped key gives a null icon; the other lookups work the same way.
        EnemyIconBankMapping mapping = Array.Find(_enemies, obj => obj.enemy == ect);

        if(mapping != null)
        {
            return mapping.bank.GetIconForEnemy().gameObject;
        }
        return null;
    }

    public GameObject GetIconForQuest(IngameMode quest)
    {
        QuestIconMapping mapping = Array.Find(_quests, obj => obj.quest == quest);

        if(mapping != null)
        {
            return mapping.bank.GetIconForEnemy().gameObject;
        }
        return null;
    }

    public GameObject GetIconForRegion(Stage region)
    {
        RegionIconMapping mapping = Array.Find(_regions, obj => obj.region == region);

        if(mapping != null)
        {
            return mapping.bank.GetIconForEnemy().gameObject;
        }
        return null;
    }

    public GameObject GetIconForRaid(MissionPVPRaid.RaidResource raid)
    {
        RaidIconMapping mapping = Array.Find(_raids, obj => obj.raid == raid);

        if(mapping != null)
        {
            return mapping.bank.GetIconForEnemy().gameObject;
        }
        return null;
    }

    public GameObject GetIconForSkill(HeroSkills skill)
    {
        SkillIconMapping mapping = Array.Find(_skills, obj => obj.skill == skill);

        if(mapping != null)
        {
            return mapping.bank.GetIconForEnemy().gameObject;
        }
        return null;
    }

    public GameObject GetIconForHero(CharType hero)
    {
        HeroIconMapping mapping = Array.Find(_heroes, obj => obj.hero == hero);

        if(mapping != null)
        {
            return mapping.bank.GetIconForEnemy().gameObject;
        }
        return null;
    }

    /// <summary>
    /// Sets the sprite to its texture's pixel size times scale, and makes every child PackedSprite
    /// frame, inactive ones included, a square 1.1 times the larger side. Example: a 64 by 32
    /// texture at scale 0.5 gives a 32 by 16 sprite and 35.2 by 35.2 frames.
    /// </summary>
    public static void ScaleSprite(SimpleSprite sp, float scale)
    {
        Texture main = sp.renderer.material.mainTexture;
        sp.SetSize( main.width * scale, main.height * scale);

        // scale the frame as well
        float max = Mathf.Max(sp.width * 1.1f, sp.height * 1.1f);
        PackedSprite[] frames = sp.GetComponentsInChildren<PackedSprite>(true);
        foreach(PackedSprite frame in frames)
        {
            frame.SetSize( max, max );
        }
    }
}
