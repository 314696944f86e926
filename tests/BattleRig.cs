// Test rig for the battle rules: the objects a battle scene and its prefabs hold for the code under test (the game
// manager with the managers battle code calls, the prefab bank, the object pool, a flat terrain), the tables of
// data/table.json loaded the way the game loads a downloaded table, and fighters built as the game builds them.
using System;
using System.IO;
using UnityEngine;

static class BattleRig
{
	public static string DataDir
	{
		get
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "data/table.json"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			return Path.Combine(dir, "data");
		}
	}

	/// <summary>Signed as the server stand-in signs it and handed to TBTable.UpdateVersion.</summary>
	public static void LoadTable()
	{
		if (TBTable.Info != null) return;
		string text = File.ReadAllText(Path.Combine(DataDir, "table.json"));
		var load = TBTable.Instance.UpdateVersion("1", text, SHA1Hash.HashAsASCII(StubServer.Cdn.TableKey + text));
		while (load.MoveNext()) { }
	}

	/// <summary>A prefab asset (outside the scene) carrying the scripts.</summary>
	public static GameObject Prefab(string name, params Type[] scripts)
	{
		GameObject prefab = (GameObject)Resources.Load("RigPrefabs/" + name, typeof(GameObject));
		foreach (Type script in scripts) if (prefab.GetComponent(script) == null) prefab.AddComponent(script);
		return prefab;
	}

	/// <summary>A fresh battle scene of the Empty mode. The game manager stays disabled, so it never starts a session.</summary>
	public static void Scene()
	{
		Engine.Reset();
		UnityEngine.Random.seed = 7;
		LoadTable();
		// Battles are fought by a logged-in player; a blank one unless a test logged one in.
		if (CentralCache.info == null) CentralCache.info = new CompleteTeamInfo();
		// The scene as it was authored: its scripts get placeholders for what the scene would have held.
		Engine.Author(() =>
		{
			GameObject gmObject = new GameObject("GameManager");
			gmObject.SetActive(false);
			GameManager gm = gmObject.AddComponent<GameManager>();
			gm.enabled = false;
			gm._cacheManagerPrefab = Prefab("CacheManager", typeof(GuildManager));
			gm._soundManagerPrefab = Prefab("SoundManager", typeof(SoundManager));
			gm._analyticsManagerPrefab = Prefab("AnalyticsManager", typeof(AnalyticsManager));
			gm._chatPrefab = Prefab("Chat", typeof(ChatServerHandler), typeof(ChatManager));
			gm._chatPrefab.GetComponent<ChatManager>()._serverHandler = gm._chatPrefab.GetComponent<ChatServerHandler>();
			gmObject.SetActive(true);

			PrefabBank bank = new GameObject("PrefabBank").AddComponent<PrefabBank>();
			VisualEffect impact = Prefab("Impact", typeof(VisualEffect)).GetComponent<VisualEffect>();
			bank.weaponParticles.particles = Array.ConvertAll((WeaponParticleEffectStyle[])Enum.GetValues(typeof(WeaponParticleEffectStyle)),
				s => new WeaponParticleEffectStyleMapping { style = s, prefabImpact = impact, prefabRangedImpact = impact });
			bank.criticalIcon = Prefab("CriticalIcon", typeof(SimpleSprite), typeof(InOutAnimation));
			GameObject pool = new GameObject("ObjectPool");
			pool.SetActive(false);
			pool.AddComponent<ObjectPool>().pools = new[] { new PoolDescription {
				prefab = Prefab("CharShadow", typeof(MeshRenderer), typeof(PackedSprite), typeof(CharShadow)), poolSize = 8, growable = true },
				new PoolDescription { prefab = Prefab("JumpingNumber", typeof(SpriteText), typeof(JumpingNumber)), poolSize = 8, growable = true } };
			pool.SetActive(true);

			GameObject camera = new GameObject("Main Camera");
			camera.AddComponent<Camera>();
			camera.AddComponent<CameraController>().enabled = false;
			IngameModeDescriptor descriptor = new IngameModeDescriptor { mode = IngameMode.Empty, level = 1 };
			descriptor.TerrainDescriptor = new TerrainDescriptor { ys = new float[81] };
			LevelManager level = LevelManager.GetInstance();
			level.terrain = new GameObject("Stage").AddComponent<Terrain>();
			level.terrain.Init(descriptor.TerrainDescriptor, true);
			level.modeDescriptor = descriptor;
			// The mode's own finish checks need the player's team; the rules under test do not.
			level.modeController = IngameModeController.Create(descriptor);
			level.modeController.enabled = false;
		});
	}

	/// <summary>The floating numbers on screen, as the player reads them.</summary>
	public static string Numbers()
	{
		return string.Join(" ", Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(JumpingNumber)), j => ((JumpingNumber)j).GetComponent<SpriteText>().Text));
	}

	public static CharStats Stats(float life, float damage, DamageElement element = DamageElement.Neutral)
	{
		CharStats stats = new CharStats();
		stats.level = 1;
		stats.statSet.maxLife = life;
		stats.statSet.toughness = 1f;
		stats.statSet.vision = 10f;
		stats.statSet.attackSpeed = 1f;
		stats.statSet.damage.AddDamageRange(new DamageRange(element, damage, damage));
		return stats;
	}

	/// <summary>A fighter at x; the next frame runs its Start. prefab sets what the fighter's prefab holds; heroes
	/// stand outside any team.</summary>
	public static T Fighter<T>(float x, CharStats stats, bool enemy = false, Action<T> prefab = null) where T : CharController
	{
		T c = new GameObject(typeof(T).Name + "@" + x).AddComponent<T>();
		if (c is Hero) ((Hero)(object)c).team = null;
		if (prefab != null) prefab(c);
		c.modelPrefab = Prefab("Model", typeof(Animation));
		c.transform.position = new Vector3(x, 0f, 0f);
		c.Init(stats);
		if (enemy != c.isEnemy) c.SetAsEnemy();
		return c;
	}

	public static CharController Fighter(float x, float life, float damage = 10f)
	{
		return Fighter<CharController>(x, Stats(life, damage));
	}
}
