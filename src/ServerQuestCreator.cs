/*
 * Builds the descriptor for a battle or castle session from a mode, level, stage and weather.
 * LoadIngameModeDescriptor picks a per-mode Init method. Each Init creates its descriptor type,
 * runs CommonInitQuest to set id, mode, stage, weather, level, resources and terrain, then fills
 * in mode-specific content such as mobs, ambushes, enemy teams or loot. The placement helpers read
 * the descriptor's StartX, EndX, stage and level, so each Init calls them after CommonInitQuest.
 * Terrain is a random walk of heights over 0.3-unit blocks; some modes flatten it, and the home
 * castle also gets a dipped, hidden section.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ServerQuestCreator
{
    /// <summary>
    /// Quest lengths below are approximate terrain sizes. GenerateTerrain divides them by 0.3 to
    /// get a block count, so 48 gives 160 blocks.
    /// </summary>
    const float emptyQuestLength = 48f;
    const float escortQuestLength = 40f;
    const int escortQuestMobs = 5;
    const int escortQuestAmbushes = 3;
    const float carryQuestLength = 20f;
    const int carryQuestMobsFirstPass = 2;
    const int carryQuestAmbushesFirstPass = 2;
    const int carryQuestMobsSecondPass = 2;
    const int carryQuestAmbushesSecondPass = 2;
    const int carryQuestGuardiansLevelIncrement = 2;
    const int carryQuestGuardiansCount = 1;
    const string carryQuestGuardianPatternName = "";
    const float hackAndSlashQuestLength = 35f;
    const int hackAndSlashQuestMobs = 5;
    const int hackAndSlashQuestAmbushes = 4;
    const float defenseQuestLength = 20f;
    const int defenseQuestMobs = 7;
    const float defenseQuestTimeBetweenWaves = 14f;
    const float bossQuestLength = 20f;
    const int bossQuestMobs = 1;
    /// <summary>
    /// Keeps ambushes out of the first and last 20% of the terrain span.
    /// </summary>
    const float ambushWiggleRoom = 0.2f;
    const float homeCastleQuestLength = 35f;
    /// <summary>
    /// Shapes the home castle hole: center X and width choose which terrain points are hidden,
    /// depth sets how far the hidden profile dips, and height raises those points.
    /// </summary>
    const float homeCastleBridgeX = 2.2f;
    const float homeCastleBridgeWidth = 2.6f;
    const float homeCastleBridgeDepth = 1.1f;
    const float homeCastleBridgeHeight = 0.225f;
    const float pvpQuestLength = 20f;
	const float combatTutorialLenght = 20f;
    const int pvpKeepLevel = 1;
    const int pvpNumberOfTowers = 5;
    const int pvpGateHp = 10000;
    const int pvpArcherDamage = 40;
    const int pvpTotalHp = 10000;
    /// <summary>
    /// Per-stage upper bound for each height step of the terrain random walk.
    /// </summary>
    const float castleMaxGroundVariation = 0.1f;
    const float forestMaxGroundVariation = 0.1f;
    const float forestSubMaxGroundVariation = 0.1f;
    const float iceMaxGroundVariation = 0.3f;
    const float iceSubMaxGroundVariation = 0.3f;
    const float darknessMaxGroundVariation = 0.3f;
    const float darknessSubMaxGroundVariation = 0.3f;
    const float mountainMaxGroundVariation = 0.35f;
    const float mountainSubMaxGroundVariation = 0.35f;

    public static IngameModeDescriptor LoadIngameModeDescriptor(
        int questLevel, 
        Stage stage, 
        Weather weather, 
        IngameMode mode, 
        TeamInformation pvpTeamInfo, 
        TeamInformation[] barbarianAllies = null, 
        TeamInformation[] barbarianEnemies = null)
    {
        // Empty, and any mode not listed, falls through to the empty quest. HomeCastle ignores the
        // level, stage and weather arguments. pvpTeamInfo feeds both PVP modes, and only PVP reads
        // the barbarian ally and enemy arrays.
        switch (mode)
        {
            case IngameMode.HackAndSlash:
                return InitHackAndSlashQuest(questLevel, stage, weather);
            case IngameMode.Defense:
                return InitDefenseQuest(questLevel, stage, weather);
            case IngameMode.Carry:
                return InitCarryQuest(questLevel, stage, weather);
            case IngameMode.Escort:
                return InitEscortQuest(questLevel, stage, weather);
            case IngameMode.Boss:
                return InitBossQuest(questLevel, stage, weather);
            case IngameMode.HomeCastle:
                return InitHomeCastle(new HomeCastleStartPoint(BuildingType.Invalid), BuildingType.Invalid);
            case IngameMode.PVP:
                return InitPVPQuest(stage, barbarianAllies, barbarianEnemies, pvpTeamInfo);
            case IngameMode.PVPCastle:
                return InitPVPCastleQuest(stage, pvpTeamInfo);
			case IngameMode.TutorialBattle:
                return InitTutorialBattle();
            case IngameMode.Empty:
            default:
                return InitEmptyQuest(questLevel, stage, weather);
        }
    }

    private static IngameModeDescriptor InitEmptyQuest(int level, Stage stage, Weather weather)
    {
        var d = new IngameModeEmptyDescriptor();
        // No mobs or ambushes are added, only the common fields and a 48-unit terrain.
        CommonInitQuest(d, IngameMode.Empty, level, stage, weather, emptyQuestLength);
        return d;
    }

    public static IngameModeDescriptor InitBossQuest(int level, Stage stage, Weather weather)
    {
        var d = new IngameModeBossDescriptor();
        CommonInitQuest(d, IngameMode.Boss, level, stage, weather, bossQuestLength);

        // Boss terrain is flat (see CommonInitQuest), and the single boss group faces -1.
        int direction = 1;
        d.mobs.descriptors = GenerateBoss(d, direction);
       
        return d;
    }

    private static IngameModeDescriptor InitEscortQuest(int level, Stage stage, Weather weather)
    {
        var d = new IngameModeEscortDescriptor();
        CommonInitQuest(d, IngameMode.Escort, level, stage, weather, escortQuestLength);

        int direction = 1;
        d.mobs.descriptors = GenerateMobs(d, escortQuestMobs, direction);
        d.ambushes.descriptors = GenerateAmbushes(d, escortQuestAmbushes, direction);

        // The escorted unit's stats come from the player progression entry at index 9, converted
        // to the enemy stats schema.
        var p = PrefabBankLevelProgression.Instance.levelProgressionPlayer;
        var clp = p.chars[9];
        d.escortedStats = clp.ToSchemaEnemiesStats();

        return d;
    }

    public static IngameModeDescriptor InitHomeCastle(HomeCastleStartPoint startPoint, BuildingType building)
    {
        var d = new IngameModeHomeCastleDescriptor();
        // Home castle uses fixed level 1, the Castle stage and no weather. CommonInitQuest gives
        // it flat terrain with the bridge hole.
        CommonInitQuest(d, IngameMode.HomeCastle, 1, Stage.Castle, Weather.None, homeCastleQuestLength);
        d.startPoint = startPoint;
        d._menuToOpen = building;
        return d;
    }

    private static IngameModeHackAndSlashDescriptor InitHackAndSlashQuest(int level, Stage stage, Weather weather)
    {
        var d = new IngameModeHackAndSlashDescriptor();
        CommonInitQuest(d, IngameMode.HackAndSlash, level, stage, weather, hackAndSlashQuestLength);

        int direction = 1;
        d.mobs.descriptors = GenerateMobs(d, hackAndSlashQuestMobs, direction);
        d.ambushes.descriptors = GenerateAmbushes(d, hackAndSlashQuestAmbushes, direction);
        
        return d;
    }

    //PVP
    private static IngameModePVPDescriptor InitPVPQuest(
        Stage stage, 
        TeamInformation[] alliesTeamsInformations, 
        TeamInformation[] enemiesTeamsInformations, 
        TeamInformation teamInfo)
    {
        var d = new IngameModePVPDescriptor();
        // PVP runs at level 1 with no weather, on flat terrain.
        CommonInitQuest(d, IngameMode.PVP, 1, stage, Weather.None, pvpQuestLength);
        d.enemyTeamInfo = new IngameModePVPDescriptor.PVPTeamInfo();
        // The opposing player's team comes from teamInfo, separately from the allies and enemies
        // arrays.
        d.enemyTeamInfo = ConvertTeamInformationToPVPTeamInfo(teamInfo);

        int teamCounter = 0;
        // A null allies array leaves allies unset. enemiesTeamsInformations must be non-null,
        // because its Length is read without a check.
        if (alliesTeamsInformations != null)
        {
            d.allies = new IngameModePVPDescriptor.PVPTeamInfo[alliesTeamsInformations.Length];
            foreach (var team in alliesTeamsInformations)
            {
                d.allies[teamCounter] = ConvertTeamInformationToPVPTeamInfo(team);
                teamCounter++;
            }
        }
        d.enemies = new IngameModePVPDescriptor.PVPTeamInfo[enemiesTeamsInformations.Length];
        teamCounter = 0;
        foreach (var team in enemiesTeamsInformations)
        {
            d.enemies[teamCounter] = ConvertTeamInformationToPVPTeamInfo(team);
            teamCounter++;
        }
        return d;
    }
    //PVPCASTLE
    private static IngameModePVPCastleDescriptor InitPVPCastleQuest(
        Stage stage, 
        TeamInformation teamInformation)
    {
        var d = new IngameModePVPCastleDescriptor();
        CommonInitQuest(d, IngameMode.PVPCastle, 1, stage, Weather.None, pvpQuestLength);
        d.enemyTeamInfo = new IngameModePVPDescriptor.PVPTeamInfo();
        d.enemyTeamInfo = ConvertTeamInformationToPVPTeamInfo(teamInformation);
        // Castle PVP values are fixed numbers and are not scaled by level or by the team.
        d.gateHp = pvpGateHp;
        d.totalHp = 88000;
        d.towerCount = pvpNumberOfTowers;
        d.archerCount = 15;
        d.archerDamage = pvpArcherDamage;
        d.keepLevel = pvpKeepLevel;
        return d;
    }

    public static IngameModeTutorialBattleDescriptor InitTutorialBattle ()
    {
        var d = new IngameModeTutorialBattleDescriptor ();
		CommonInitQuest (d, IngameMode.TutorialBattle, 1, Stage.Castle, Weather.None, combatTutorialLenght);

        // Tutorial reward: a bag of Gold with a description value of 50.
        d.loot = new LootBag();
        d.loot.type = BagTypes.Bag;
        d.loot.item = "Gold";
        d.loot.desc = new LootBag.DescriptionUnion();
        d.loot.desc.value = 50f;
        return d;
    }

    private static IngameModePVPDescriptor.PVPTeamInfo ConvertTeamInformationToPVPTeamInfo(TeamInformation teamInformation)
    {
        IngameModePVPDescriptor.PVPTeamInfo p = new IngameModePVPDescriptor.PVPTeamInfo();
        p.pet = teamInformation.pet;
        // There is room for three characters, copied in order from index i to slot i, so the team
        // may hold at most three.
        p.schemaCharacters = new SchemaCharacter[3];
        for(int i = 0; i< teamInformation.chars.Length; i++)
        {
            CharInformation c = teamInformation.chars[i];
            SchemaCharacter sc = new SchemaCharacter();
            sc.charInfo = new SchemaCharacter.InternalCharInfo();
            // Every converted character starts alive, at full life, with skill 0 selected,
            // whatever state the source CharInformation had.
            sc.charInfo.dead = false;
            sc.charInfo.lifeRatio = 1f; //Asumming is ok
            sc.charInfo.charType = c.charType;
            sc.charInfo.inventory = c.inventory.items;
            
            // Positions are written on the source team's inventory items, so the TeamInformation
            // passed in is changed too.
            c.inventory.Armor.position = 0;
            c.inventory.Helm.position = 3;
            c.inventory.Accessory.position = 1;
            c.inventory.Weapon.position = 2;
            
            sc.charInfo.inventoryOrder = new int[] { 0, 1, 2, 3 };
            sc.charInfo.inventorySlots = 0;
            sc.charInfo.level = c.level;
            sc.charInfo.skillSelected = 0;
            sc.charInfo.statSet = c.baseStats;
            p.schemaCharacters[i] = sc;
        }

        return p;
    }

    /// <summary>
    /// Spreads mobNumber groups between two inner bounds, and each group faces -direction.
    /// Direction picks the margins: 1 keeps 6 units clear at the start and 2 at the end, while -1
    /// does the reverse.
    /// </summary>
    private static List<MobDescriptor> GenerateMobs(IngameModeDescriptor d, int mobNumber, int direction)
    {
        float startX;
        float endX;
        if (direction > 0)
        {
            startX = d.StartX + 6;
            endX = d.EndX - 2;
        }
        else
        {
            startX = d.StartX + 2;
            endX = d.EndX - 6;
        }

        var mobs = new List<MobDescriptor>();
        for (int i = 0; i < mobNumber; i++)
        {
            // With 5 mobs the base factors are 0, 0.25, 0.5, 0.75 and 1, and a single mob sits at
            // 0.5. Jitter of up to ±0.05 follows, and Mathf.Lerp clamps any result past 0 or 1 to
            // the bound.
            float factor = (mobNumber > 1) ? (float)i / (mobNumber - 1) : 0.5f;
            factor += UnityEngine.Random.Range(-0.05f, 0.05f);
            mobs.Add(new MobDescriptor(Mathf.Lerp(startX, endX, factor), RandomEnemyGroup.Create(d.stage, d.level, -direction)));
        }
        return mobs;
    }

    private static List<MobDescriptor> GenerateBoss(IngameModeDescriptor d, int direction)
    {
        var mobs = new List<MobDescriptor>();
        // One boss group at X 0, facing -direction.
        mobs.Add(new MobDescriptor(0, RandomEnemyGroup.CreateBoss(d.stage, d.level, -direction)));

        return mobs;
    }

    /// <summary>
    /// Splits the 20%–80% band of the terrain into ambushNumber equal slices and places one ambush
    /// 30%–70% of the way through each slice. The slices are disjoint, so ambushes keep their index
    /// order. Example: with 3 ambushes, i=1 gives a factor between 1.3/3≈0.43 and 1.7/3≈0.57.
    /// </summary>
    private static List<AmbushDescriptor> GenerateAmbushes(IngameModeDescriptor d, int ambushNumber, int direction)
    {
        var ambushes = new List<AmbushDescriptor>();
        float startX = Mathf.Lerp(d.StartX, d.EndX, ambushWiggleRoom);
        float endX = Mathf.Lerp(d.StartX, d.EndX, 1 - ambushWiggleRoom);
        for (int i = 0; i < ambushNumber; i++)
        {
            float factor = (i + UnityEngine.Random.Range(0.3f, 0.7f)) / ambushNumber;
            float x = Mathf.Lerp(startX, endX, factor);
            // The ambush stores direction, while its enemy group faces the opposite way.
            ambushes.Add(new AmbushDescriptor(x, RandomEnemyGroup.Create(d.stage, d.level, -direction), direction));
        }
        return ambushes;
    }

    private static List<MobDescriptor> GenerateGuardians(IngameModeDescriptor d, int levelIncrement, int direction)
    {
        var mobs = new List<MobDescriptor>();
        var randomGroup = RandomEnemyGroup.Create(d.stage, d.level, -direction, "");
        // A single enemy group at the terrain's end X, facing -direction.
        mobs.Add(new MobDescriptor(d.EndX, randomGroup));
        return mobs;
    }

    private static IngameModeDefenseDescriptor InitDefenseQuest(int level, Stage stage, Weather weather)
    {
        var d = new IngameModeDefenseDescriptor();
        CommonInitQuest(d, IngameMode.Defense, level, stage, weather, defenseQuestLength);

        // Defense enemies are only a list of groups with no X positions. Here the direction -1 is
        // passed as is rather than negated, so every group is created facing -1.
        int direction = -1;
        int mobNumber = defenseQuestMobs;
        d.mobs.descriptors = new List<EnemyGroup>();
        for (int i = 0; i < mobNumber; i++)
        {
            d.mobs.descriptors.Add(RandomEnemyGroup.Create(stage, level, direction));
        }

        d.timeBetweenWaves = defenseQuestTimeBetweenWaves;
        return d;
    }

    private static IngameModeCarryDescriptor InitCarryQuest(int level, Stage stage, Weather weather)
    {
        var d = new IngameModeCarryDescriptor();
        CommonInitQuest(d, IngameMode.Carry, level, stage, weather, carryQuestLength);

        int direction = 1;
        d.mobsFirstPass.descriptors = GenerateMobs(d, carryQuestMobsFirstPass, direction);
        // The second pass reverses direction, so its mobs use the mirrored margins and face the
        // other way. The guardian gets direction 0.
        d.mobsSecondPass.descriptors = GenerateMobs(d, carryQuestMobsSecondPass, -direction);
        d.ambushesFirstPass.descriptors = GenerateAmbushes(d, carryQuestAmbushesFirstPass, direction);
        d.ambushesSecondPass.descriptors = GenerateAmbushes(d, carryQuestAmbushesSecondPass, -direction);
        d.mobGuardians.descriptors = GenerateGuardians(d, carryQuestGuardiansLevelIncrement, 0);
        return d;
    }

    private static void CommonInitQuest(IngameModeDescriptor d, IngameMode mode, int level, Stage stage, Weather weather, float terrainSize)
    {
        // A random 10-character id tags each descriptor, and every descriptor built here starts
        // with 500 resources.
        d._id = RandomExtended.GenerateString(10);
        d.mode = mode;
        d.stage = stage;
        d.weather = weather;
        d.level = level;
        d.totalResources = 500;
		// Boss, PVP, PVPCastle and the tutorial get flat terrain, the home castle gets flat
		// terrain with the bridge hole, and all other modes get stage-based uneven terrain.
		if(mode == IngameMode.Boss || mode == IngameMode.PVP || 
			mode == IngameMode.PVPCastle || mode == IngameMode.TutorialBattle) 
        {
			d.TerrainDescriptor = GenerateFlatTerrain(terrainSize);
        }
        else if (mode == IngameMode.HomeCastle)
        {
            d.TerrainDescriptor = GenerateFlatTerrainWithHole(terrainSize, homeCastleBridgeX, homeCastleBridgeWidth);
        }
        else
        {
            d.TerrainDescriptor = GenerateTerrain(stage, terrainSize);
        }
    }

    public static TerrainDescriptor GenerateTerrain(Stage stage, float approximateSize)
    {
        // Example: 20 / 0.3 ≈ 66.7, which rounds up to 67 blocks and gives 68 heights.
        return GenerateTerrainWithBlockCount(stage, Mathf.CeilToInt(approximateSize / 0.3f));
    }

    private static TerrainDescriptor GenerateTerrainWithBlockCount(Stage stage, int blockCount)
    {
        float maxYVariation;
        switch (stage)
        {
            case Stage.Castle:
                maxYVariation = castleMaxGroundVariation;
                break;
            case Stage.Forest:
                maxYVariation = forestMaxGroundVariation;
                break;
            case Stage.ForestSub:
                maxYVariation = forestSubMaxGroundVariation;
                break;
            case Stage.IceLand:
                maxYVariation = iceMaxGroundVariation;
                break;
            case Stage.IceLandSub:
                maxYVariation = iceSubMaxGroundVariation;
                break;
            case Stage.Darkness:
                maxYVariation = darknessMaxGroundVariation;
                break;
            case Stage.DarknessSub:
                maxYVariation = darknessSubMaxGroundVariation;
                break;
            case Stage.Mountain:
                maxYVariation = mountainMaxGroundVariation;
                break;
            case Stage.MountainSub:
                maxYVariation = mountainSubMaxGroundVariation;
                break;
            default:
                // Unlisted stages get 0, which produces flat ground.
                maxYVariation = 0;
                break;
        }
        return GenerateTerrainWithBlockCountAndMaxGroundVariation(maxYVariation, blockCount);
    }

    /// <summary>
    /// Heights form a random walk: each point adds cos of a uniform random angle times
    /// maxGroundVariation to the previous height. Each step lies in [-max, +max] and leans toward
    /// the extremes. The array has blockCount+1 entries, and the first already includes one step.
    /// With max 0.3, two steps keep the height within ±0.6, but the total can drift without bound.
    /// </summary>
    private static TerrainDescriptor GenerateTerrainWithBlockCountAndMaxGroundVariation(float maxGroundVariation, int blockCount)
    {
        TerrainDescriptor levelTerrain = new TerrainDescriptor();
        levelTerrain.ys = new float[blockCount + 1];
        float en = 0;
        for (int n = 0; n < levelTerrain.ys.Length; n ++)
        {
            en += Mathf.Cos(UnityEngine.Random.Range(0f, 2f * Mathf.PI)) * maxGroundVariation;
            levelTerrain.ys[n] = en;
        }
        return levelTerrain;
    }

    private static TerrainDescriptor GenerateFlatTerrain(float approximateSize)
    {
        // Zero variation makes every step 0, so all heights are 0.
        return GenerateTerrainWithBlockCountAndMaxGroundVariation(0f, Mathf.CeilToInt(approximateSize / 0.3f));
    }

    private static TerrainDescriptor GenerateFlatTerrainWithHole(float approximateSize, float holeX, float holeWidth)
    {
        // Starts from flat terrain, then marks a run of points around holeX as hidden, raises them
        // by the bridge height and gives them a cosine dip in hiddenYs.
        TerrainDescriptor levelTerrain = GenerateFlatTerrain(approximateSize);
        levelTerrain.hidden = new bool[levelTerrain.ys.Length];
        levelTerrain.hiddenYs = new float[levelTerrain.ys.Length];
        for (int n = 0; n < levelTerrain.hidden.Length; n++)
        {
            levelTerrain.hidden[n] = false;
        }
        // start is the point index at the hole's left edge, taken from its fraction along
        // StartX..EndX. length is the hole width as a point count, rounded up.
        int start = Mathf.FloorToInt(levelTerrain.hidden.Length * Mathf.InverseLerp(levelTerrain.StartX, levelTerrain.EndX, holeX - holeWidth / 2));
        int length = Mathf.CeilToInt(levelTerrain.hidden.Length * holeWidth / (levelTerrain.EndX - levelTerrain.StartX));
        // The bound is inclusive, so length+1 points are marked.
        for (int i = start; i <= start + length; i++)
        {
            levelTerrain.hidden[i] = true;
            // hiddenYs goes from 0 at start down to -depth at the middle (cos π = -1 gives -1.1)
            // and back to 0 at start+length.
            levelTerrain.hiddenYs[i] = homeCastleBridgeDepth * (Mathf.Cos(2 * Mathf.PI * (i - start) / length) - 1) / 2;
            levelTerrain.ys[i] += homeCastleBridgeHeight;
        }
        return levelTerrain;
    }
}
