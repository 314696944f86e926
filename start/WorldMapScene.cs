// The WorldMap scene's parts (see GameHost): the map's orthographic camera, the map controller with its HUD, and
// the map's prefab bank: the upper layer's objects (castles, quests, scenery) with the tile set they take their
// meshes from, the player's group with an anchor for each hero, the enemy sprites, the map's popups with their
// parts, and the scene's object pool sized for a quadrant's scenery. No art: meshes and sprites are blank.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public partial class GameHost
{
	private static void WorldMapScene()
	{
		// The map's camera looks down on the map from its controller's angle, orthographic.
		GameObject camera = Camera();
		camera.camera.orthographic = true;
		camera.camera.orthographicSize = 5f;
		GuiCamera();
		QuestData quests = Quests();
		MapController controller = new GameObject("MapController").AddComponent<MapController>();
		WorldMapHUD hud = MapPart<WorldMapHUD>("worldMapHUD", quests);
		hud._suggestionAnchors = Enumerable.Range(0, 4).Select(i => Part<Transform>(hud, "SuggestionAnchor" + i)).ToArray();
		hud._questButtonPrefab = MapPart<WorldMapQuestButton>("questButton", quests);
		hud._travelUI._fastTravelButton.scriptWithMethodToInvoke = hud._travelUI;
		hud._travelUI._fastTravelButton.methodToInvoke = "OnFastTravelPressed";
		controller._hud = (WorldMapHUD)UnityEngine.Object.Instantiate(hud);
		controller._hud.name = "worldMapHUD";
		MapPrefabBank bank = new GameObject("MapPrefabBank").AddComponent<MapPrefabBank>();
		MapBank(bank, quests);
		SocialMapParts(bank);
		new GameObject("MenuPrefabBank").AddComponent<MenuPrefabBank>();
		new GameObject("PrefabBankManagement").AddComponent<PrefabBankManagement>();
		new GameObject("InputInfo").AddComponent<InputInfo>();
		// A quadrant's scenery (up to a tile each) comes from the pool at once.
		new GameObject("ObjectPool").AddComponent<ObjectPool>().maxGrowSize = 4096;
	}

	private static void MapBank(MapPrefabBank bank, QuestData quests)
	{
		bank.castleUpperLayerObj = Prefab("castleUpperLayerObj", typeof(CastleUpperLayerObject));
		bank.questUpperLayerObj = Prefab("questUpperLayerObj", typeof(StaticUpperLayerObject));
		bank.scenarioUpperLayerObj = Prefab("scenarioUpperLayerObj", typeof(StaticUpperLayerObject));
		bank.upperTileset = ScriptableObject.CreateInstance<UpperTileSet>();
		bank.upperTileset.categories = Enum.GetValues(typeof(UpperTile)).Cast<UpperTile>()
			.Select(t => new UpperTileCategory { type = t, tiles = Enumerable.Range(0, 8).Select(i => new UpperTileData { uvs = new Rect(0f, 0f, 1f / 16f, 1f / 16f) }).ToList() }).ToList();
		// An aura for each range of honour of the ranking.
		bank.castleAuraEffects = Enumerable.Range(0, 8).Select(i => Prefab("castleAura" + i)).ToArray();
		bank.castleDestroyedAuraEffects = Enumerable.Range(0, 8).Select(i => Prefab("castleDestroyedAura" + i)).ToArray();
		bank.upperTilesetMaterials = Enum.GetValues(typeof(Weather)).Cast<Weather>().Select(w => new MapPrefabBank.MapMaterial { weather = w, materialPath = "UpperTileset" + w }).ToArray();
		// The enemies on the quests: four kinds a stage (the fourth the boss) and three barbarians, three tiers
		// each, eight frames a tier on the sheet.
		bank.enemySpritesheetMapping = ScriptableObject.CreateInstance<WorldmapEnemiesData>();
		Func<int, WorldmapEnemiesData.ModelType[]> kinds = n => Enumerable.Range(0, n).Select(k => new WorldmapEnemiesData.ModelType
		{
			_name = "Enemy" + k, _tier = Enumerable.Range(0, 3).Select(t => new WorldmapEnemiesData.ModelTier { _name = "Tier" + t, _uvs = Enumerable.Range(0, 8).Select(f => new Rect(f / 8f, 0f, 1f / 8f, 1f / 8f)).ToArray() }).ToArray()
		}).ToArray();
		WorldmapEnemiesData enemies = bank.enemySpritesheetMapping;
		enemies._castle = kinds(4); enemies._darkness = kinds(4); enemies._forest = kinds(4); enemies._iceland = kinds(4); enemies._mountain = kinds(4);
		enemies._barbarians = kinds(3);
		bank.enemySpriteObj = Prefab("enemySprite", typeof(EnemySpriteInMap));
		bank.enemyShadowObj = Prefab("enemyShadow", typeof(EnemyShadow));
		PlayerGroupInMap group = MapPart<PlayerGroupInMap>("playerGroup", quests);
		group._heroAnchorList = Enumerable.Range(0, 3).Select(i => Part<Transform>(group, "HeroAnchor" + i)).ToArray();
		group._barAnchorList = Enumerable.Range(0, 3).Select(i => Part<Transform>(group, "BarAnchor" + i)).ToArray();
		bank.playerGroup = group;
		// The rows of the popups' lists are items of their lists.
		bank.battleLogCell = MapPart<BattleLogCell>("battleLogCell", quests);
		bank.rankingCell = MapPart<RankingCell>("rankingCell", quests);
		BookmarkContent bookmark = MapPart<BookmarkContent>("bookmarkContent", quests);
		foreach (Component row in new Component[] { bank.battleLogCell, bank.rankingCell, bookmark }) row.gameObject.AddComponent<UIListItemContainer>();
		// The map's popups and labels, each with its parts.
		foreach (FieldInfo f in typeof(MapPrefabBank).GetFields().Where(f => f.GetValue(bank) == null && typeof(MonoBehaviour).IsAssignableFrom(f.FieldType)))
			f.SetValue(bank, MapPart(f.Name, f.FieldType, quests));
		bank.bookmarksPopup._contentPrefab = bookmark;
		CatapultShot(bank.bombardAnimation);
		RankingBank(bank, quests);
	}

	/// <summary>For the screen: how many enemies an object of the map shows, and its aura.</summary>
	private static string MapSprites(Component mapObject)
	{
		int enemies = mapObject.GetComponentsInChildren<EnemySpriteInMap>().Length;
		string aura = mapObject.transform.Cast<Transform>().Select(t => t.name).FirstOrDefault(n => n.Contains("Aura"));
		return (enemies == 0 ? "" : ", enemies: " + enemies) + (aura == null ? "" : ", aura: " + aura);
	}

	/// <summary>The quests' looks: a title, a description, a colour and icons for each mode, a title for each stage.</summary>
	private static QuestData Quests()
	{
		QuestData quests = ScriptableObject.CreateInstance<QuestData>();
		quests._details = Enum.GetValues(typeof(IngameMode)).Cast<IngameMode>().Select(mode => new QuestData.QuestTypeData
		{
			_ingameMode = mode, _title = mode.ToString(), _description = mode.ToString(), _color = Color.white,
			_icon = Prefab("QuestIcon" + mode, typeof(MeshRenderer)), _labelIcon = Prefab("QuestLabelIcon" + mode, typeof(MeshRenderer))
		}).ToArray();
		quests._stageDetails = Enum.GetValues(typeof(Stage)).Cast<Stage>().Select(stage => new QuestData.StageTypeData { _stage = stage, _title = stage.ToString() }).ToArray();
		return quests;
	}

	/// <summary>The guild crests' atlas: three colours, backgrounds and symbols (as the crest popup offers).</summary>
	private static GuildCrestData Crests()
	{
		GuildCrestData crests = ScriptableObject.CreateInstance<GuildCrestData>();
		crests._colors = new[] { Color.white, Color.red, Color.blue };
		crests._backgroundInfo = Enumerable.Range(0, 3).Select(i => new GuildCrestRenderInfo(new Vector2(64f * i, 0f), new Vector2(64f * i + 64f, 64f))).ToArray();
		crests._symbolInfo = Enumerable.Range(0, 3).Select(i => new GuildCrestRenderInfo(new Vector2(64f * i, 64f), new Vector2(64f * i + 64f, 128f))).ToArray();
		crests._material = new Material(Shader.Find("Diffuse")) { mainTexture = new Texture2D(192, 128) };
		return crests;
	}

	private static T MapPart<T>(string name, QuestData quests) where T : Component { return (T)MapPart(name, typeof(T), quests); }

	/// <summary>A prefab of the map with its parts (six deep): sprites and texts drawn, the quests' looks given to
	/// the parts that show quests.</summary>
	private static Component MapPart(string name, Type script, QuestData quests)
	{
		Component root = Assemble(Prefab(name, script).GetComponent(script), 6);
		foreach (Component c in root.GetComponentsInChildren<Component>(true))
		{
			if ((c is SpriteRoot || c is SpriteText || c is GuildCrest) && c.GetComponent<MeshRenderer>() == null) c.gameObject.AddComponent<MeshRenderer>();
			if (c is WorldMapQuestButton && c.GetComponent<UIButton>() == null) c.gameObject.AddComponent<UIButton>();
			if (c is GuildCrest) ((GuildCrest)c)._guildCrestData = Crests();
			if (c is SearchList) ((SearchList)c)._suggestionLabel.AddComponent<MeshRenderer>();
			FieldInfo data = c.GetType().GetField("_questData");
			if (data != null && data.FieldType == typeof(QuestData)) data.SetValue(c, quests);
		}
		return root;
	}
}
