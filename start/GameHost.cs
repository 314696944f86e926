// The engine host's part (what Unity does for the game): starts the server stand-in, points the game's settings at
// it, gives the engine stand-in the root objects of each scene the game loads, runs frames and delivers the
// player's presses and typing. No scene file and no art: scene objects carry the scripts the code looks for, and
// their serialized fields get the engine stand-in's blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using StubServer;

public partial class GameHost
{
	public GameServer Server { get; private set; }
	/// <summary>Every state GameManager entered, in order.</summary>
	public readonly List<GameManager.State> States = new List<GameManager.State>();
	public TextWriter Log = Console.Out;
	/// <summary>How many times faster than a device's clock the frames run (the game's clock stays ahead of its
	/// server's answers by as much).</summary>
	public double Speed = 1;

	/// <summary>The game's settings (GameInfo's addresses and signing key) pointed at the server stand-in.</summary>
	public static void PointGameAt(GameServer server)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.ServerUrl);
		Environment.SetEnvironmentVariable("GAME_CHAT_SERVER_URL", server.ChatServerUrl);
		Environment.SetEnvironmentVariable("GAME_PUSH_SERVER_URL", server.PushServerUrl);
		Environment.SetEnvironmentVariable("GAME_CDN_URL", server.CDNUrl);
		Environment.SetEnvironmentVariable("GAME_SERVER_PICKER_CDN_URL", server.ServerPickerCDNUrl);
		Environment.SetEnvironmentVariable("GAME_S3_BUCKET_URL", server.CDNUrl);
		Environment.SetEnvironmentVariable("GAME_SUPPORT_URL", server.SupportUrl);
		Environment.SetEnvironmentVariable("GAME_SECRET", server.Secret);
		if (GameInfo.ServerUrl != server.ServerUrl)
		{
			// GameInfo was read before in this process (the tests start several hosts): the same settings, through its fields.
			GameInfo.SetNewServerUrl(server.ServerUrl);
			GameInfo.SetNewChatUrl(server.ChatServerUrl);
			GameInfo.SetNewPushUrl(server.PushServerUrl);
			GameInfo.SetNewCDNUrl(server.CDNUrl);
			GameInfo.SetNewS3BucketUrl(server.CDNUrl);
			GameInfo.serverPickerCDNUrl = server.ServerPickerCDNUrl;
			GameInfo.SupportUrl = server.SupportUrl;
			GameInfo.Secret = server.Secret;
		}
	}

	/// <summary>Starts the server stand-in on 127.0.0.1 with the game data of dataDir, points the game at it,
	/// loads the first scene and runs the frame that wakes it. saveDir holds the device's files and the server's
	/// state (none: a fresh temporary one, a new user). The game keeps static state, so one start per process.</summary>
	public static GameHost Start(string dataDir, string saveDir = null)
	{
		GameHost host = new GameHost();
		if (saveDir == null) saveDir = host._tempDir = Path.Combine(Path.GetTempPath(), "game-start-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saveDir);
		// The server's state lasts between starts on the same save folder, as a server's does.
		host.Server = GameServer.Start(dataDir, 0, Path.Combine(saveDir, "server-state.json"));
		PointGameAt(host.Server);
		Engine.Reset();
		Engine.PersistentDataPath = Path.Combine(saveDir, "persistent");
		// The build packs the new player's login answer into the asset bundle.
		Engine.TextAssets["anonLogin"] = host.Server.AnonLoginJson();
		Engine.SceneLoader = host.BuildScene;
		Application.LoadLevel("Bootstrap");
		Engine.Step();
		GameManager.Instance.EventOnEnterState += host.OnEnterState;
		return host;
	}

	public void Stop()
	{
		Engine.SceneLoader = null;
		Engine.Reset();
		Server.Stop();
		if (_tempDir != null && Directory.Exists(_tempDir)) Directory.Delete(_tempDir, true);
	}

	private string _tempDir;

	private void OnEnterState(GameManager.State state)
	{
		States.Add(state);
		Log.WriteLine("[frame " + Time.frameCount + "] state " + state);
	}

	/// <summary>Runs frames until GameManager enters the state (null: any new one is not awaited), the game quits or
	/// maxFrames have run; true when the state was reached.</summary>
	public bool RunUntil(GameManager.State? state, int maxFrames)
	{
		int seen = States.Count;
		for (int i = 0; i < maxFrames && !Engine.QuitRequested; i++)
		{
			if (state != null && States.Skip(seen).Contains(state.Value)) return true;
			Step();
		}
		return state != null && States.Skip(seen).Contains(state.Value);
	}

	public void Frames(int n) { for (int i = 0; i < n; i++) Step(); }

	/// <summary>One frame, at the pace the game asks for (Application.targetFrameRate) as a device gives it, so the
	/// game's clock never runs ahead of its server's answers.</summary>
	public void Step()
	{
		if (Application.targetFrameRate > 0)
		{
			double due = _frameDue, now = _clock.Elapsed.TotalSeconds;
			if (due > now) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(due - now));
			_frameDue = Math.Max(due, now) + 1.0 / (Application.targetFrameRate * Speed);
		}
		Touch? fed = _touches.Count > 0 ? _touches.Dequeue() : (Touch?)null;
		if (fed != null) Input.SetTouches(fed.Value);
		Engine.Step();
		// EZ GUI's input loop gives the control under a landing finger its press, and its tap or release when the
		// finger lifts (on it or off it); the stand-in UIManager hit-tests no touches, so the host does.
		// A finger moving on it drags it.
		if (fed != null && _control != null && fed.Value.phase != TouchPhase.Stationary)
		{
			POINTER_INFO.INPUT_EVENT evt = fed.Value.phase == TouchPhase.Began ? POINTER_INFO.INPUT_EVENT.PRESS : fed.Value.phase == TouchPhase.Moved ? POINTER_INFO.INPUT_EVENT.DRAG : _controlRelease;
			POINTER_INFO ptr = new POINTER_INFO { evt = evt, devicePos = fed.Value.position, targetObj = _control, ray = GUICamera.Instance.camera.ScreenPointToRay(fed.Value.position) };
			_control.OnInput(ref ptr);
			if (fed.Value.phase == TouchPhase.Ended) _control = null;
		}
	}

	private IUIObject _control;
	private POINTER_INFO.INPUT_EVENT _controlRelease;

	private readonly Queue<Touch> _touches = new Queue<Touch>();

	/// <summary>A finger on the screen (pixels from the bottom left): down at from, moved to to over the frames,
	/// lifted on the frame after (frames 1: a tap). The touches are fed one per frame, as a device reports them.
	/// control: the control the finger lands on.</summary>
	public void Touch(Vector2 from, Vector2 to, int frames, IUIObject control = null)
	{
		_control = control;
		_controlRelease = from == to ? POINTER_INFO.INPUT_EVENT.TAP : POINTER_INFO.INPUT_EVENT.RELEASE_OFF;
		Vector2 last = from;
		for (int i = 0; i <= frames; i++)
		{
			Vector2 at = i == 0 ? from : Vector2.Lerp(from, to, (float)i / frames);
			TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : at == last ? TouchPhase.Stationary : TouchPhase.Moved;
			_touches.Enqueue(new Touch { fingerId = 0, position = at, deltaPosition = at - last, phase = phase });
			last = at;
		}
	}

	private readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
	private double _frameDue;

	/// <summary>The active object at a path of the hierarchy ("Root/Child/Leaf"), or null. A step "Name[n]" takes the
	/// n-th (from 0) of the same-named objects there ("Building/Floor/Button[1]": the second floor's button).</summary>
	public static GameObject Find(string path)
	{
		string[] parts = path.Trim('/').Split('/');
		int skip;
		string root = Nth(parts[0], out skip);
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
		{
			if (go.transform.parent != null || go.name != root || skip-- > 0) continue;
			Transform t = go.transform;
			for (int i = 1; i < parts.Length && t != null; i++)
			{
				int nth;
				string name = Nth(parts[i], out nth);
				Transform parent = t;
				t = null;
				for (int c = 0; c < parent.childCount && t == null; c++)
					if (parent.GetChild(c).name == name && nth-- == 0) t = parent.GetChild(c);
			}
			if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			if (root != parts[0]) return null;
		}
		return null;
	}

	/// <summary>A path step's name, and which of the same-named objects it takes ("Name[n]"; "Name": the first).</summary>
	private static string Nth(string step, out int nth)
	{
		int open = step.LastIndexOf('[');
		if (open > 0 && step.EndsWith("]") && int.TryParse(step.Substring(open + 1, step.Length - open - 2), out nth)) return step.Substring(0, open);
		nth = 0;
		return step;
	}

	/// <summary>The screen point (pixels from the bottom left) of the object at a path: a part of the interface (a
	/// control, sprite, text or popup, or an object anywhere below one, as a popup's empty slot) through the
	/// interface's camera, anything else through the world's.</summary>
	public static Vector2 ScreenPoint(string path)
	{
		GameObject go = Find(path);
		if (go == null) throw new ArgumentException("nothing at " + path);
		bool gui = false;
		for (Transform t = go.transform; t != null && !gui; t = t.parent)
			gui = t.GetComponent<SpriteRoot>() != null || t.GetComponent<SpriteText>() != null || t.GetComponent<PopupInfo>() != null || t.GetComponents<Component>().OfType<IUIObject>().Any();
		return (gui ? GUICamera.Instance.camera : UnityEngine.Camera.main).WorldToScreenPoint(go.transform.position);
	}

	/// <summary>Presses (press and release) the control at the path, as a finger would.</summary>
	public void Press(string path)
	{
		IUIObject control = Resolve(path) as IUIObject;
		if (control == null) throw new ArgumentException("no control at " + path);
		control.SimulatePress();
	}

	/// <summary>Types text into the text field at the path; a '\n' commits it. clear: the keyboard first deletes
	/// what the field holds.</summary>
	public void Type(string path, string text, bool clear = false)
	{
		UITextField field = Resolve(path) as UITextField;
		if (field == null) throw new ArgumentException("no text field at " + path);
		field.SimulatePress();
		if (clear) field.Text = "";
		field.TypeText(text);
	}

	/// <summary>Presses a button of the open native alert.</summary>
	public void Alert(string label) { EtceteraAndroid.PressAlertButton(label); }

	/// <summary>The plain stand-in for the renderer: the texts and controls on screen, each with its path, the open
	/// native alert, the pages opened in the browser, the analytics events sent and the local notifications the device
	/// holds. Parts of an object that the engine stand-in gave as blank placeholders (not in the scene) are
	/// shown through the field that holds them: "Object/Child.field.field" (not the prefabs that banks and fields
	/// named ...Prefab hold).</summary>
	public string Screen()
	{
		StringBuilder sb = new StringBuilder();
		Component[] live = UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<Component>().ToArray();
		HashSet<Component> seen = new HashSet<Component>(live);
		foreach (Component c in live) Describe(c, PathOf(c.transform), 0, sb, seen);
		if (EtceteraAndroid.OpenAlert != null)
			sb.AppendLine("  alert: " + string.Join(" | ", EtceteraAndroid.OpenAlert));
		// The pages the device's browser was sent to.
		if (WebBrowser.LastUrl != null) sb.AppendLine("  browser: " + WebBrowser.LastUrl);
		foreach (string url in Engine.OpenedUrls) sb.AppendLine("  opened: " + url);
		foreach (string logged in FlurryAndroid.Logged) sb.AppendLine("  analytics: " + logged);
		foreach (string drawn in GUI.Drawn) sb.AppendLine("  gui: " + drawn);
		foreach (Notifications.LocalNotification n in Notifications.Scheduled)
			sb.AppendLine("  notification in " + n.secondsFromNow + " s: \"" + n.message + "\"");
		return sb.ToString();
	}

	private static void Describe(Component c, string path, int depth, StringBuilder sb, HashSet<Component> seen)
	{
		if (c is UIButton) sb.AppendLine("  " + path + ": button \"" + ((UIButton)c).Text + "\"");
		else if (c is UITextField) sb.AppendLine("  " + path + ": field \"" + ((UITextField)c).Text + "\"");
		else if (c is SpriteText && ((SpriteText)c).Text.Length > 0) sb.AppendLine("  " + path + ": text \"" + ((SpriteText)c).Text + "\"");
		else if (c is UpperLayerObject && ((UpperLayerObject)c).Contents.info != null) sb.AppendLine("  " + path + ": map " + ((UpperLayerObject)c).Contents.contentsType + MapSprites(c));
		if (depth < 3 && !c.GetType().Name.Contains("Bank"))
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// A placeholder is active but not in the scene; a hidden part of the scene is inactive.
				Component part = f.GetValue(c) as Component;
				if (part != null && part.gameObject.activeInHierarchy && !f.Name.ToLower().Contains("prefab") && seen.Add(part))
					Describe(part, path + "." + f.Name, depth + 1, sb, seen);
			}
	}

	/// <summary>The object at a path of the hierarchy, then through the fields named after '.' (see Screen).</summary>
	public static object Resolve(string path)
	{
		int slash = path.LastIndexOf('/'), dot = path.IndexOf('.', slash + 1);
		GameObject go = Find(dot < 0 ? path : path.Substring(0, dot));
		if (go == null) return null;
		object target = go.GetComponents<Component>().OfType<IUIObject>().FirstOrDefault() ?? (object)go;
		if (dot < 0) return target;
		foreach (string field in path.Substring(dot + 1).Split('.'))
		{
			object next = null;
			foreach (Component c in target is GameObject ? ((GameObject)target).GetComponents<Component>() : ((Component)target).GetComponents<Component>())
			{
				FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) { next = f.GetValue(c); break; }
			}
			if (next == null) return null;
			target = next;
		}
		return target;
	}

	/// <summary>The path Find takes to the object ("Name[n]" where same-named objects stand before it).</summary>
	public static string PathOf(Transform t)
	{
		if (t.parent == null) return t.name;
		int nth = 0;
		for (int c = 0; t.parent.GetChild(c) != t; c++) if (t.parent.GetChild(c).name == t.name) nth++;
		return PathOf(t.parent) + "/" + t.name + (nth > 0 ? "[" + nth + "]" : "");
	}

	// ---- scenes, as Unity would load them from the build ----

	/// <summary>The first scene: the game's root object carrying GameManager with the prefabs of the managers it
	/// instantiates when it wakes, and the banks of characters and level progressions.</summary>
	public static void Bootstrap()
	{
		GameObject gm = new GameObject("GameManager");
		GameManager manager = gm.AddComponent<GameManager>();
		manager._sceneManagerPrefab = Prefab("SceneManager", typeof(SceneManager));
		GameObject fade = Prefab("HudFade", typeof(FadeOutController));
		fade.transform.parent = manager._sceneManagerPrefab.transform;
		manager._sceneManagerPrefab.GetComponent<SceneManager>()._hudFade = fade.GetComponent<FadeOutController>();
		manager._soundManagerPrefab = Prefab("SoundManager", typeof(SoundManager));
		manager._alertDialogManagerPrefab = Prefab("AlertDialogManager", typeof(AlertDialogManager));
		manager._inAppManagerPrefab = Prefab("InAppManager", typeof(InAppManager));
		manager._notificationManagerPrefab = Prefab("NotificationManager", typeof(NotificationManager));
		manager._gcManagerPrefab = Prefab("GCManager", typeof(GCManager));
		manager._activityManagerPrefab = Prefab("ActivityManager", typeof(ActivityManager));
		manager._analyticsManagerPrefab = Prefab("AnalyticsManager", typeof(AnalyticsManager), typeof(FlurryAdsManager));
		manager._tapjoyManagerPrefab = Prefab("TapjoyManager", typeof(TapjoyManager));
		manager._apsalarManagerPrefab = Prefab("ApsalarManager");
		manager._cacheManagerPrefab = Prefab("CacheManager", typeof(GuildManager));
		manager._chartboostManagerPrefab = Prefab("ChartboostManager", typeof(CBManager));
		manager._facebookManagerPrefab = Prefab("FacebookManager", typeof(FBManager));
		manager._growMobileManagerPrefab = Prefab("GrowMobileManager", typeof(GrowMobileManager));
		manager._adColonyManagerPrefab = Prefab("AdColonyManager");
		manager._appLovinManagerPrefab = Prefab("AppLovinManager", typeof(AppLovinManager));
		manager._chatPrefab = ChatPrefab();
		manager._iconBankManagerPrefab = Prefab("IconBankManager", typeof(IconBankManager));
		BuildingIcons(manager._iconBankManagerPrefab.GetComponent<IconBankManager>());
		RewardIcons(manager._iconBankManagerPrefab.GetComponent<IconBankManager>());
		ScrollIcons(manager._iconBankManagerPrefab.GetComponent<IconBankManager>());
		new GameObject("PrefabBankChar").AddComponent<PrefabBankChar>()._builderData = Builders();
		PrefabBankLevelProgression progression = new GameObject("PrefabBankLevelProgression").AddComponent<PrefabBankLevelProgression>();
		progression.levelProgressionPlayer = Progression(typeof(CharType));
		progression.levelProgressionEnemy = Progression(typeof(EnemyCharType));
	}

	private void BuildScene(string scene)
	{
		switch (scene)
		{
		case "Bootstrap":
			Bootstrap();
			break;
		case "LoginScreen":
			Camera();
			GameObject login = new GameObject("LoginScreen") { tag = "LoginScreen" };
			LoginScreenController controller = login.AddComponent<LoginScreenController>();
			GameObject hudFade = Child(login, "HudFade");
			hudFade.AddComponent<Camera>();
			controller._hudFade = hudFade.AddComponent<FadeOutController>();
			LoginParts(controller);
			break;
		case "Battle":
			// The scene's cameras are orthographic, in front of the world; the camera's tuning (one entry, which the
			// other modes take too) is the scene's, not in the project: a close follow.
			CameraController cameraController = Camera().AddComponent<CameraController>();
			cameraController.camera.orthographic = true;
			cameraController.transform.position = new Vector3(0f, 0f, -10f);
			cameraController.gameModeCameraProperties = new[] { new CameraProperties { gameMode = IngameMode.TutorialBattle, mainCameraSize = 1.2f, smoothTime = 0.3f } };
			GameObject guiCamera = GuiCamera();
			guiCamera.camera.orthographic = true;
			guiCamera.transform.position = new Vector3(0f, 0f, -10f);
			PrefabBank bank = new GameObject("PrefabBank").AddComponent<PrefabBank>();
			CastleParts(bank);
			bank.battleHUD = Assembled<IngameInterface>("battleHUD");
			bank.battleHUD._surrenderIcon.gameObject.AddComponent<InOutAnimation>();
			bank.battleHUD._battleTimeout.gameObject.AddComponent<InOutAnimation>();
			// The skill slots along the bottom left of the screen (the interface camera sees 15 by 10 units).
			bank.battleHUD._skillButtonsFrame.slots = Enumerable.Range(0, 4).Select(i => Part<Transform>(bank.battleHUD._skillButtonsFrame, "Slot" + i, typeof(InOutAnimation))).ToArray();
			for (int i = 0; i < 4; i++) bank.battleHUD._skillButtonsFrame.slots[i].position = new Vector3(-6f + 1.5f * i, -4f, 0f);
			bank.battleHUD._battleMinimap._minimapElements = Enum.GetValues(typeof(BattleMinimap.Icon)).Cast<BattleMinimap.Icon>()
				.Select(icon => new BattleMinimap.MinimapElement { _type = icon, _icon = Prefab("Icon" + icon, typeof(InOutAnimation), typeof(Animation)) }).ToArray();
			// The skills' effects; those picked by element have one for each.
			bank.particles = new PrefabBankParticles { wizardDefaultWeapon = new[] { Effect("wizardDefaultWeapon") } };
			foreach (FieldInfo f in typeof(PrefabBankParticles).GetFields().Where(f => f.GetValue(bank.particles) == null))
				f.SetValue(bank.particles, f.FieldType == typeof(GameObject) ? Prefab(f.Name) : f.FieldType == typeof(VisualEffect) ? Effect(f.Name) : (object)new ParticlesByElement
				{
					entries = Enum.GetValues(typeof(DamageElement)).Cast<DamageElement>().Select(element => new ParticlesByElementEntry { element = element, prefab = Effect(f.Name + element) }).ToArray()
				});
			// The armory's level-up effect plays its animation.
			bank.particles.levelUpArmory.AddComponent<Animation>();
			bank.weaponParticles = new PrefabBankWeaponParticles();
			bank.weaponParticles.particles = Enum.GetValues(typeof(WeaponParticleEffectStyle)).Cast<WeaponParticleEffectStyle>().Select(style => new WeaponParticleEffectStyleMapping
			{
				style = style, prefabSword = Effect("Sword" + style), prefabOther = Effect("Other" + style), prefabImpact = Effect("Impact" + style), prefabRangedImpact = Effect("RangedImpact" + style)
			}).ToArray();
			bank.buffsParticles = new PrefabBankBuffsParticles { _SFXFeedback = new BuffSFX[0], _statusFeedback = Enum.GetValues(typeof(SkillType)).Cast<SkillType>().Select(type =>
			{
				StatusFeedbackIcon icon = Prefab("Status" + type, typeof(StatusFeedbackIcon)).GetComponent<StatusFeedbackIcon>();
				icon._type = type;
				return icon;
			}).ToArray() };
			bank.skillButton = Assembled<SkillButton>("skillButton");
			bank.skillButton.gameObject.AddComponent<UIButton>();
			bank.skillButton.gameObject.AddComponent<BoxCollider>();
			bank.skillReadyFeedback = Prefab("skillReadyFeedback", typeof(SkillReadyFeedback), typeof(Animation)).GetComponent<SkillReadyFeedback>();
			bank.criticalIcon = Prefab("criticalIcon", typeof(InOutAnimation), typeof(SimpleSprite));
			bank.resultScreen = ResultScreen();
			QuestBattleParts(bank);
			bank.skillMappings = Enum.GetValues(typeof(SkillId)).Cast<SkillId>()
				.Select(id => new SkillButtonMapping { id = id, iconPrefab = Prefab("Skill" + id, typeof(PackedSprite), typeof(MeshRenderer)).GetComponent<PackedSprite>() }).ToArray();
			MenuPrefabBank menuBank = new GameObject("MenuPrefabBank").AddComponent<MenuPrefabBank>();
			menuBank.feedbackPrefab = FeedbackLabel();
			MenuIcons(menuBank);
			Menus(new GameObject("PrefabBankManagement").AddComponent<PrefabBankManagement>());
			new GameObject("InputInfo").AddComponent<InputInfo>();
			new GameObject("ObjectPool").AddComponent<ObjectPool>().pools = new[] { Pool<CharShadow>("CharShadow", typeof(PackedSprite), typeof(MeshRenderer)), Pool<JumpingNumber>("JumpingNumber", typeof(SpriteText), typeof(MeshRenderer)) };
			// The dimming and flash behind a hero casting a skill: two quads.
			SkillEffectLayer effectLayer = new GameObject("SkillEffectLayer").AddComponent<SkillEffectLayer>();
			effectLayer.backLayer = Child(effectLayer.gameObject, "BackLayer");
			effectLayer.frontLayer = Child(effectLayer.gameObject, "FrontLayer");
			effectLayer.backLayer.AddComponent<MeshRenderer>();
			effectLayer.frontLayer.AddComponent<MeshRenderer>();
			break;
		case "WorldMap":
			WorldMapScene();
			break;
		case "EventPresentation":
			Camera();
			GuiCamera();
			new GameObject("EventPresentationController").AddComponent<EventPresentationController>();
			break;
		case "Blank":
			break;
		default:
			Additive(scene);
			break;
		}
	}

	/// <summary>The additive scenes that AdditiveSceneLoader names: each holds one bank that registers itself in Awake
	/// (the event totem scenes hold the totem).</summary>
	private static void Additive(string scene)
	{
		GameObject root = new GameObject(scene);
		string rest;
		if (DevelopmentScene(root, scene)) return;
		if (Tail(scene, "AdditiveCharBarbarian", out rest)) Bank<PrefabBankBarbarian>(root, "charType", Enum.Parse(typeof(EnemyCharType), "Barbarian" + rest));
		else if (Tail(scene, "AdditiveChar", out rest))
		{
			CharType type = (CharType)Enum.Parse(typeof(CharType), rest);
			Bank<PrefabBankPlayerChar>(root, "charType", type);
			Hero hero = Character("Hero" + rest, typeof(Hero), type).GetComponent<Hero>();
			hero.charType = type;
			hero.modelPrefab = Model("Model" + rest);
			root.GetComponent<PrefabBankPlayerChar>().prefab = hero.gameObject;
			root.GetComponent<PrefabBankPlayerChar>().modelPrefab = hero.modelPrefab;
		}
		else if (Tail(scene, "AdditivePet", out rest))
			PetBank(root, Enum.GetValues(typeof(PetType)).Cast<PetType>().First(t => t < PetType.Number && Enumerable.Range(0, 4).Any(f => AdditiveSceneLoader.GetAdditiveLevelForPet(t, f) == scene)));
		else if (Tail(scene, "AdditiveBackground", out rest))
		{
			Bank<PrefabBankBackground>(root, "stage", Enum.Parse(typeof(Stage), rest));
			StageBackground(root, rest);
		}
		else if (Tail(scene, "AdditiveStage", out rest))
		{
			// The stage's enemies: a character script and its model, as the hero prefabs, and the steps its mind
			// thinks with (follow, attack or heal, pick a target); the mind itself the character makes (None).
			Bank<PrefabBankStage>(root, "stage", Enum.Parse(typeof(Stage), rest));
			root.GetComponent<PrefabBankStage>().enemies = Enum.GetValues(typeof(EnemyCharType)).Cast<EnemyCharType>().Where(t => t.ToString().StartsWith(rest)).Select(t =>
			{
				bool healer = t.ToString().EndsWith("Healer");
				Enemy enemy = Prefab(t.ToString(), typeof(Enemy), typeof(FollowTarget), healer ? typeof(HealTarget) : typeof(AttackTarget), typeof(SelectTarget)).GetComponent<Enemy>();
				ActionStep[] steps = enemy.GetComponents<ActionStep>();
				for (int i = 0; i < steps.Length; i++) steps[i].Priority = new[] { 4, 5, 7 }[i];
				SelectTarget select = enemy.GetComponent<SelectTarget>();
				select.criteria = healer ? SelectionCriteria.LowestHP : SelectionCriteria.Closest;
				select.targetFriends = healer;
				select.bloodlust = !healer;
				enemy.mind = None<BehaviourList>();
				enemy.isEnemy = true;
				enemy.enemyType = t;
				enemy.modelPrefab = Model("Model" + t);
				EnemyAttack(enemy);
				return new EnemyTypeToPrefabMapping { type = t, prefab = enemy.gameObject };
			}).ToArray();
		}
		else if (scene.StartsWith("AdditiveBuilder")) BuilderBank(root, scene);
		else if (scene.StartsWith("AdditiveSceneEventTotem")) EventTotem(root);
		else if (scene.StartsWith("AdditiveScene"))
			root.AddComponent<PrefabBankWeather>().screenEffectsPrefab = Prefab("ScreenEffects", typeof(ScreenEffectOptimized));
		else if (scene == "AdditiveModeHomeCastle") HomeCastleBank(root);
		else if (scene == "AdditiveModePVPCastle") PVPCastleBank(root);
		else if (scene == "AdditiveModeCombatTutorial")
		{
			TutorialCombatCastleRoot castle = Stage<TutorialCombatCastleRoot>("TutorialCombatCastle");
			// The castle's contents stand where the root puts them (15 to the right): the gate 15 past where the team
			// starts (the tutorial meets the cannoneer at 13), the cannoneer on the tower behind it, out of reach.
			castle._contentsTransform = Part<Transform>(castle, "Contents");
			castle._gate = Part<HomeCastleGate>(castle._contentsTransform, "Gate", typeof(GateTargetable), typeof(BoxCollider));
			castle._gate.transform.localPosition = new Vector3(-10f, 0f, 0f);
			castle._gateTargetable = castle._gate.GetComponent<GateTargetable>();
			// The gate's look for each level of its research: a sprite, from the asset bundle.
			castle._gate.gateList = ScriptableObject.CreateInstance<PrefabList>();
			Set(castle._gate.gateList, "prefabs", Enumerable.Repeat("Gate", 3).ToArray());
			Part<PackedSprite>(((GameObject)Resources.Load("Gate", typeof(GameObject))).transform, "Sprite");
			castle._cannoneerPosition = Part<ArcherPosition>(castle._contentsTransform, "CannoneerPosition");
			castle._cannoneerPosition.transform.localPosition = new Vector3(-8f, 1.5f, 0f);
			PrefabBankModeCombatTutorial combat = root.AddComponent<PrefabBankModeCombatTutorial>();
			combat.tutorialCombatCastleRoot = castle;
			combat.cannoneer = Character("cannoneer", typeof(TowerArcher), CharType.Cannoneer).GetComponent<TowerArcher>();
			combat.cannoneer.modelPrefab = Model("ModelCannoneer");
		}
		else if (scene == "AdditiveTutorial")
		{
			PrefabBankTutorial tutorial = root.AddComponent<PrefabBankTutorial>();
			tutorial.portraits = Enum.GetValues(typeof(PortraitFace)).Cast<PortraitFace>()
				.Select(face => new DialogPortrait { type = face, prefab = Prefab("Portrait" + face) }).ToArray();
			tutorial.tutorialDialogLeft = Assembled<TutorialDialog>("tutorialDialogLeft");
			tutorial.tutorialDialogRight = Assembled<TutorialDialog>("tutorialDialogRight");
			tutorial.heroChains = Prefab("heroChains", typeof(Animation));
		}
		else if (scene == "AdditiveHerald") HeraldBank(root);
		else if (scene == "AdditivePrincess") PrincessBank(root.AddComponent<PrefabBankPrincess>());
		else if (scene == "AdditiveEscort") EscortBank(root.AddComponent<PrefabBankEscort>());
	}

	/// <summary>The result screen with its parts, the prefabs of its cards and the board where the reward card is
	/// drawn (eight cards, each a button).</summary>
	private static GameObject ResultScreen()
	{
		ResultScreen screen = Assembled<ResultScreen>("resultScreen");
		// The cards are items of the screen's scroll list.
		screen._awardContent = Assembled<AwardContent>("awardContent").gameObject;
		AwardContent award = screen._awardContent.GetComponent<AwardContent>();
		award.itemButton.AddComponent<UIButton>();
		foreach (GameObject amount in new[] { award.silverContainer, award.stoneContainer, award.goldContainer, award.honorContainer, award.levelContainer }) Part<SpriteText>(amount.transform, "Value");
		award._honorFeedbackLabel.gameObject.AddComponent<Animation>();
		screen._victoryContent = Assembled<VictoryContent>("victoryContent").gameObject;
		screen._deadHeroContent = Assembled<DeadHeroContent>("deadHeroContent").gameObject;
		screen._missionContent = Assembled<MissionContent>("missionContent").gameObject;
		MissionIcons(screen._missionContent.GetComponent<MissionContent>()._missionIconBank);
		foreach (GameObject card in new[] { screen._awardContent, screen._victoryContent, screen._deadHeroContent, screen._missionContent }) card.AddComponent<UIListItemContainer>();
		screen._cardBoardPrefab = CardBoard();
		LootContainers(screen._iconBank);
		ItemIcons(screen._itemIconBank);
		return screen.gameObject;
	}

	/// <summary>The board where a reward card is drawn (eight cards, each a button), as the result screen, the
	/// bazaar's lottery and the daily reward show it.</summary>
	private static CardBoard CardBoard()
	{
		CardBoard board = Assembled<CardBoard>("cardBoard");
		board.cardPrefab = Assembled<SurpriseCard>("card").gameObject;
		UIButton cardButton = board.cardPrefab.AddComponent<UIButton>();
		cardButton.scriptWithMethodToInvoke = cardButton.GetComponent<SurpriseCard>();
		cardButton.methodToInvoke = "ClickCard";
		board._whiteFlash.gameObject.AddComponent<AnimationEventListener>();
		Part<SpriteText>(board._lootDetailsPanel._lootLabel, "Text");
		LootContainers(board._iconBank);
		ItemIcons(board._itemIconBank);
		return board;
	}

	/// <summary>The icons of the rewards: each resource's and a mercenary's.</summary>
	private static void RewardIcons(IconBankManager icons)
	{
		icons._resourceIcons = Enum.GetValues(typeof(ResourcesIconType)).Cast<ResourcesIconType>()
			.Select(t => new IconBankManager.IconList { icons = new[] { Prefab("Icon" + t, typeof(PackedSprite)) } }).ToArray();
		icons._mercenaryIcons = new[] { Prefab("IconMercenary", typeof(PackedSprite)) };
	}

	/// <summary>The items' icons: a picture (from the asset bundle) for each slot, hero and tier, and a frame for
	/// each rarity, set and element.</summary>
	private static void ItemIcons(ItemIconBank bank)
	{
		bank.tierReferenceIndex = Enumerable.Range(0, 8).ToArray();
		foreach (FieldInfo f in typeof(ItemIconBank).GetFields().Where(f => f.FieldType == typeof(ItemIconBankForSlot)))
			f.SetValue(bank, new ItemIconBankForSlot { mappings = Enum.GetValues(typeof(CharType)).Cast<CharType>().Select(hero => new ItemIconBankForHeroMapping
			{
				hero = hero, bank = new ItemIconBankForHero { iconPath = Enumerable.Range(0, 8).Select(tier => f.Name + hero + tier).ToArray() }
			}).ToArray() });
		bank._itemFrames = Enum.GetValues(typeof(ItemRarity)).Cast<ItemRarity>().Select(r => new ItemRarityFrame { _type = r, _icon = Prefab("Frame" + r, typeof(PackedSprite)) }).ToArray();
		bank._itemSetFrames = Enum.GetValues(typeof(ItemSet)).Cast<ItemSet>().Select(set => new ItemSetFrame { _itemSet = set, _icon = Prefab("Frame" + set, typeof(PackedSprite)) }).ToArray();
		bank._elementFrames = Enum.GetValues(typeof(DamageElement)).Cast<DamageElement>().Select(e => new ElementFrame { _type = e, _icon = Prefab("Frame" + e, typeof(PackedSprite)) }).ToArray();
	}

	/// <summary>The models of the loot containers (bag, crate, chest...; a themed season's) the asset path names, with their
	/// animation, and their backgrounds.</summary>
	private static void LootContainers(LootContainerBank bank)
	{
		int count = (int)BagTypes.Count - 1;
		bank.lootContainers = Enumerable.Range(0, count).Select(i =>
		{
			GameObject model = (GameObject)Resources.Load("LootContainer" + i, typeof(GameObject));
			if (model.GetComponent<LootContainerModel>() == null) Assemble(model.AddComponent<Animation>().gameObject.AddComponent<LootContainerModel>(), 1);
			return new ResourcesAsset { _path = "LootContainer" + i };
		}).ToArray();
		bank.lootContainerBackgrounds = Enumerable.Range(0, count).Select(i => Prefab("LootContainerBackground" + i)).ToArray();
		// The themed seasons' containers, by event id (1 to 5, the event weathers), with the first one's blank model.
		bank.eventLootContainers = Enumerable.Repeat(bank.lootContainers[0], 5).ToArray();
	}

	/// <summary>A reference a prefab leaves empty (None): it equals null, as Unity's does, and takes no placeholder.</summary>
	private static T None<T>() where T : Component
	{
		T none = Prefab("None", typeof(T)).GetComponent<T>();
		UnityEngine.Object.DestroyImmediate(none.gameObject);
		return none;
	}

	private static VisualEffect Effect(string name) { return Prefab(name, typeof(VisualEffect)).GetComponent<VisualEffect>(); }

	/// <summary>A character prefab: its script with the basic attack and the special skill it carries, which belong to it.</summary>
	private static GameObject Character(string name, Type script, CharType type)
	{
		GameObject prefab = Prefab(name, new[] { script }.Concat(Attacks(type)).ToArray());
		// The fighters remember what befalls them (the PVP teams' minds read it; other modes switch it off).
		prefab.GetComponent<CharController>().HasMemory = true;
		foreach (Skill skill in prefab.GetComponents<Skill>()) skill._owner = prefab.GetComponent<CharController>();
		foreach (RangedAttackSkill attack in prefab.GetComponents<RangedAttackSkill>()) attack.projectileName = new[] { "Projectile" };
		// The special skills' tuning (the prefabs', not in the project): a cooldown, a duration, the berserker's speed-up.
		foreach (PlayerSkill skill in prefab.GetComponents<PlayerSkill>()) { skill.cooldown = 20f; skill.Duration = 8f; }
		foreach (BersekerSkill skill in prefab.GetComponents<BersekerSkill>()) skill.aspdUP = 2f;
		return prefab;
	}

	/// <summary>A character's model: its animation and the bones the code finds by name (where weapon effects
	/// start: ModelAttachPoints' bones of each kind of hero; and the projectile a ranged attacker throws).</summary>
	private static GameObject Model(string name)
	{
		GameObject model = Prefab(name, typeof(Animation));
		foreach (string bone in new[] { "ParticlePoint", "ParticlePoint1", "ParticlePoint2", "ParticlePoint3", "ParticlePoint001" }) Part<Transform>(model.transform, bone);
		Part<MeshRenderer>(model.transform, "Projectile");
		return model;
	}

	private static Type[] Attacks(CharType type)
	{
		switch (type)
		{
		case CharType.Melee: return new[] { typeof(MeleeAttackSkill), typeof(BersekerSkill) };
		// The healer's special skill (mind control) is not in the project: a plain skill with its timings stands for it.
		case CharType.Healer: return new[] { typeof(HealTargetSkill), typeof(PlayerSkill) };
		case CharType.Archer: return new[] { typeof(RangedAttackSkill), typeof(RangedSkill) };
		case CharType.Cannoneer: return new[] { typeof(RangedAttackSkill), typeof(BombardSkill) };
		default: return new[] { typeof(MeleeAttackSkill) };
		}
	}

	/// <summary>A stage prefab: its root script, the terrain the level walks on, and a back and a front background of
	/// one layer each (no texture: the art is not here).</summary>
	private static T Stage<T>(string name) where T : Component
	{
		GameObject stage = Prefab(name, new[] { typeof(T), typeof(StageBackground), typeof(Terrain) }.Distinct().ToArray());
		StageBackground background = stage.GetComponent<StageBackground>();
		background.backLayer = Prefab("BackLayer", typeof(Background)).GetComponent<Background>();
		background.frontLayer = Prefab("FrontLayer", typeof(Background)).GetComponent<Background>();
		foreach (Background layer in new[] { background.backLayer, background.frontLayer })
		{
			layer.layers = new[] { new Layer() };
			layer.transform.parent = stage.transform;
		}
		return stage.GetComponent<T>();
	}

	/// <summary>A prefab carrying the script T with the parts its serialized fields name (not prefabs, not arrays) as
	/// children carrying the field's type, and the game's parts their own parts: the editor's wiring of a prefab
	/// (a blank placeholder would stand outside it, asleep).</summary>
	private static T Assembled<T>(string name) where T : Component
	{
		return (T)Assemble(Prefab(name, typeof(T)).GetComponent(typeof(T)), 3);
	}

	private static Component Assemble(Component script, int depth)
	{
		if (depth == 0 || script.GetType().Assembly != typeof(GameManager).Assembly) return script;
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			Type t = f.FieldType;
			if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.GetValue(script) != null || f.Name.ToLower().Contains("prefab")
				|| t.IsAbstract || (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))) continue;
			GameObject part = Prefab(f.Name, t == typeof(GameObject) || t == typeof(Transform) ? new Type[0] : new[] { t });
			// Sprites, texts and particles are drawn by a renderer on their object.
			if (typeof(SpriteRoot).IsAssignableFrom(t) || typeof(SpriteText).IsAssignableFrom(t) || t == typeof(ParticleSystem) || t == typeof(GuildCrest)) part.AddComponent<MeshRenderer>();
			part.transform.parent = script.transform;
			f.SetValue(script, t == typeof(GameObject) ? (object)part : Assemble(part.GetComponent(t), depth - 1));
		}
		return script;
	}

	/// <summary>A pool of the scene's ObjectPool, which the code asks for by the prefab's name.</summary>
	private static PoolDescription Pool<T>(string name, params Type[] parts)
	{
		return new PoolDescription { prefab = Prefab(name, new[] { typeof(T) }.Concat(parts).ToArray()), poolSize = 4, growable = true };
	}

	/// <summary>A part of a prefab: a child carrying the script T (and the others given).</summary>
	private static T Part<T>(Component prefab, string name, params Type[] scripts) where T : Component
	{
		GameObject part = Prefab(name, scripts);
		part.transform.parent = prefab.transform;
		return part.GetComponent<T>() ?? part.AddComponent<T>();
	}

	private static bool Tail(string scene, string prefix, out string rest)
	{
		rest = scene.StartsWith(prefix) ? scene.Substring(prefix.Length) : null;
		return rest != null;
	}

	/// <summary>A bank with the one value its scene was saved with (which character, pet or stage it holds).</summary>
	private static void Bank<T>(GameObject root, string field, object value) where T : Component
	{
		Set(root.AddComponent<T>(), field, value);
	}

	/// <summary>A progression asset with one entry per character type; its values are not in the project, so each has
	/// only the life a character needs to stand (the tables' attributes are the game's numbers).</summary>
	private static LevelProgression Progression(Type types)
	{
		LevelProgression progression = ScriptableObject.CreateInstance<LevelProgression>();
		progression.SetCharCount(Enum.GetValues(types).Cast<int>().Max() + 1);
		foreach (CharLevelProgression entry in progression.chars)
		{
			entry.baseValue = new float[(int)ProgressingAttribute.Number];
			entry.increaseValue = new float[(int)ProgressingAttribute.Number];
			entry.baseValue[(int)ProgressingAttribute.MaxLife] = 100f;
		}
		return progression;
	}

	private static GameObject Camera()
	{
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		return camera;
	}

	/// <summary>The camera the interface is drawn with, and EZ GUI's manager that takes the touches.</summary>
	private static GameObject GuiCamera()
	{
		GameObject camera = new GameObject("GUICamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<GUICamera>();
		camera.AddComponent<UIManager>();
		return camera;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>A prefab (an asset outside the scene, as the engine stand-in gives for a serialized field) carrying the scripts.</summary>
	private static GameObject Prefab(string name, params Type[] scripts)
	{
		GameObject prefab = (GameObject)Resources.Load("StartPrefabs/" + (++_prefabs), typeof(GameObject));
		prefab.name = name;
		foreach (Type script in scripts) prefab.AddComponent(script);
		return prefab;
	}

	private static int _prefabs;

	/// <summary>A reference between two objects of one scene or prefab, as the editor would have wired it.</summary>
	private static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
