/*
 * Runs one battle or level scene from setup to exit. A caller gets the shared instance through
 * GetInstance, sets the navigation events and calls Init, which builds the stage, the mode
 * controller and the player team in that order, then plays an intro coroutine, or in pacifist
 * modes starts running at once. Update watches the mode controller and, once it reports finished,
 * starts a Victory or Defeat coroutine. That coroutine freezes the team, reports mission progress,
 * sends the end-of-battle request with retries, plays the XP ceremony and result screen, and
 * finally raises the event that leaves the scene. The state field and EndRequestSent tell other
 * code how far this flow has gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
	// Static instance
	private static LevelManager levelManagerInstance = null;
	// Properties
	public bool EndRequestSent
	{
		get { return this._endRequestSent; }
	}
	/// <summary>
	/// Holds the result screen only while ShowResultScreen is waiting for it to be closed; it is
	/// null before and after that.
	/// </summary>
	public ResultScreen ResultScreen
	{
		get { return this._resultScreen; }
	}
	// ---------------------------------------------------------------------------------- REGULAR METHODS ----------------------------------------------------------------------
	public void OnApplicationPause(bool pause)
	{
		if (pause &&
			this.state == IngameState.RUNNING &&
			this.modeDescriptor.mode != IngameMode.HomeCastle &&
			this.modeDescriptor.mode != IngameMode.TutorialBattle)
		{
			// Preenche lifedata
			Dictionary<string, float> lifeData = new Dictionary<string, float>();
			// The life values are keyed by the hero id from CacheTeamInfo, not by CharType, and
			// empty slots are skipped.
			for (int i = 0; i < this.team.HeroesNumber; ++i)
			{
				if (team.c[i] != null)
				{
					string heroId = CacheTeamInfo.GetHeroId(team.c[i].CharType);
					lifeData[heroId] = team.c[i].status.LifePercentageMax;
				}
			}
			BattlePendingData battlePendingData = new BattlePendingData();
			//Salva Pending Data na ida pro fundo
			battlePendingData.SetLifeData(lifeData, team.GetMercenaryId(), team.GetMercenaryLife());
		}
	}

	public void ClearPendingData()
	{
		BattlePendingData battlePendingData = new BattlePendingData();
		battlePendingData.ClearLifeData();
	}

	/// <summary>
	/// Builds a new "LevelManager" GameObject when no instance exists yet, so any call made outside
	/// a battle also creates one.
	/// </summary>
	public static LevelManager GetInstance()
	{
		if (LevelManager.levelManagerInstance == null)
		{
			GameObject levelManagerObject = new GameObject("LevelManager");
			LevelManager.levelManagerInstance = levelManagerObject.AddComponent<LevelManager>();
		}
		return LevelManager.levelManagerInstance;
	}

	/// <summary>
	/// True only when a mode controller exists, that mode is not pacifist and the end request has
	/// not gone out yet. Calling this also creates the manager when none exists.
	/// </summary>
	public static bool IsOnBattle()
	{
		return LevelManager.GetInstance() != null &&
			LevelManager.GetInstance().modeController != null &&
			!LevelManager.GetInstance().modeController.Pacifist &&
			!LevelManager.GetInstance().EndRequestSent;
	}

	void Awake ()
	{
		this.state = IngameState.STARTING;
		this._endRequestSent = false;
	}

	void OnDestroy()
	{
		LevelManager.levelManagerInstance = null;
	}

	/// <summary>
	/// The order of these steps matters. LoadStage needs modeDescriptor, LoadMode must create
	/// modeController before LoadTeam and camController.Init receive it, and the intro coroutines
	/// use the team and terrain built here.
	/// </summary>
	public void Init(TeamInformation teamInfo, IngameModeDescriptor modeDescriptor)
	{
		// Reset here so that a surrender flag left over from earlier does not turn the next finish
		// into a surrender.
		this.surrender = false;

		this.teamInfo = teamInfo;
		this.modeDescriptor = modeDescriptor.GetDescriptor();

		camController = CameraController.Instance;

		// A mission is started only when the descriptor carries a mission id.
		if (!string.IsNullOrEmpty(modeDescriptor._missionId))
		{
			CacheMission.GetMission(modeDescriptor._missionId).QuestStart();
		}

		LoadStage();
		LoadMode();
		LoadTeam();

		camController.Init(modeController);

		guiStyleBigMessage = new GUIStyle();
		guiStyleBigMessage.fontSize = 36;
		guiStyleBigMessage.normal.textColor = Color.yellow;

		// Non-pacifist modes stay in INTRO until the intro coroutine sets RUNNING, and Update
		// ignores the end of the battle until then.
		if (!modeController.Pacifist)
		{
			this.state = IngameState.INTRO;
			if (this.modeDescriptor.mode != IngameMode.TutorialBattle)
			{
				StartCoroutine(BattleIntro());
			}
			else
			{
				StartCoroutine(BattleIntroTutorial());
			}
		}
		else
		{
			this.state = IngameState.RUNNING;
		}

		AnalyticsManager.Instance.Logger.StartLevel(teamInfo, this.modeDescriptor, this.modeController);
	}

	private void AnalyticEndTimer()
	{
		// The battle timer is stopped and logged only while the game manager is in its Battle
		// state.
		if (GameManager.Instance.CurrentState == GameManager.State.Battle)
		{
			AnalyticsManager.Instance.Logger.StopBattleTimer();
			AnalyticsManager.Instance.Logger.LogBattleTimer(this.modeDescriptor.mode);
		}
	}

	/// <summary>
	/// Intro sequence. The enemy stun of 6 seconds covers the waits here, which add up to 1.75 +
	/// 2.0 + 0.5 + 0.75 + 0.75 = 5.75 seconds before input returns and the state becomes RUNNING.
	/// </summary>
	IEnumerator BattleIntro()
	{
		// Waits one frame so the HUD is created only after the scene has been drawn once.
		yield return null;

		// Inicializa elementos da HUD que dependem da cene ja estar desenhada
		Instantiate(PrefabBank.Instance.battleHUD.gameObject);
		Instantiate(PrefabBank.Instance.skillEffect);

		IngameInterface.Instance.Init(this.team, this.modeDescriptor, this.modeController);
		this.modeController.StunEnemies(6.0f);

		this.camController.SetFocus(this.team.CameraTarget);

		// The team is placed 2 units left of the camera and walks toward the camera's x with its
		// input blocked, which gives an entry walk.
		this.team.BlockInput();
		this.team.MoveTo(this.camController.camera.transform.position.x, 0.5f, false);
		this.team.SetTeamX(this.camController.camera.transform.position.x - 2.0f);

		SoundManager.Instance.EnableBGM = false;
		SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.battleStartSFX, false);

		// Clears the PVP "do not penalize" flag that Victory sets on a PVP win, so a castle raid
		// begins without it.
		if(this.modeDescriptor.mode == IngameMode.PVPCastle)
		{
			BattlePendingData battlePendingData = new BattlePendingData();
			battlePendingData.ClearPVPNotPenalizePlayer();
		}

		yield return new WaitForSeconds(1.75f);

		IngameInterface.Instance.PlayQuestPopupIn();
		yield return new WaitForSeconds(2.0f);
		IngameInterface.Instance.PlayQuestPopupOut();

		IngameInterface.Instance.PlayScrollFeedback();
		SoundManager.Instance.EnableBGM = true;

		yield return new WaitForSeconds(0.5f);

		IngameInterface.Instance.PlayBattleHudIn();

		yield return new WaitForSeconds(0.75f);

		IngameInterface.Instance.PlayMinimapIn();

		yield return new WaitForSeconds(0.75f);

		// Undoes the IncreaseLimits from LoadStage. The team is then snapped to the camera x and
		// its scripted move is cancelled before control is given back.
		this.terrain.DecreaseLimits();
		this.team.SetTeamX(this.camController.camera.transform.position.x);
		this.team.CancelMoveTo();
		IngameInterface.Instance.ReadyMercenaryButton();
		this.team.UnblockInput();

		this.state = IngameState.RUNNING;
	}

	/// <summary>
	/// Short version of the intro for the tutorial: only 0.75 seconds with the camera on its focus
	/// target, with no sound, popups or mercenary button.
	/// </summary>
	IEnumerator BattleIntroTutorial()
	{
		yield return null;

		// Inicializa elementos da HUD que dependem da cene ja estar desenhada
		Instantiate(PrefabBank.Instance.battleHUD.gameObject);
		Instantiate(PrefabBank.Instance.skillEffect);

		IngameInterface.Instance.Init(this.team, this.modeDescriptor, this.modeController);
		this.modeController.StunEnemies(6.0f);

		this.camController.EnableFocusTarget(true);

		this.team.BlockInput();
		this.team.MoveTo(this.camController.camera.transform.position.x, 0.5f, false);
		this.team.SetTeamX(this.camController.camera.transform.position.x - 2.0f);

		yield return new WaitForSeconds(0.75f);

		this.terrain.DecreaseLimits();
		this.camController.EnableFocusTarget(false);

		this.team.SetTeamX(this.camController.camera.transform.position.x);
		this.team.CancelMoveTo();
		this.team.UnblockInput();

		this.state = IngameState.RUNNING;
	}

	private bool IsLevelBasedOnHomeCastle()
	{
		return modeDescriptor.mode == IngameMode.HomeCastle ||
			modeDescriptor.mode == IngameMode.PVPCastle ||
			modeDescriptor.mode == IngameMode.TutorialBattle;
	}

	/// <summary>
	/// Creates the stage instance, merges any weather layers into it before the background layers
	/// are set up, adds screen effects on high quality, and sets up the terrain.
	/// </summary>
	void LoadStage()
	{
		GameObject stagePrefab = modeDescriptor.GetStagePrefab();
		GameObject weatherPrefab = modeDescriptor.GetWeatherPrefab();

		// Create the stage
		GameObject stageObject = Instantiate(stagePrefab) as GameObject;
		StageBackground stage = stageObject.GetComponent<StageBackground>();

		if (weatherPrefab != null)
		{
			PutWeatherEffect(weatherPrefab, stageObject);
		}

		if (stage != null)
		{
			stage.frontLayer.InitBG();
			stage.backLayer.InitBG();
		}

		Camera[] gameCameras = null;
		GameObject screenEffectPrefab = modeDescriptor.GetScreenEffectsPrefab();
		if (screenEffectPrefab != null)
		{
			if (ShouldUseScreenEffects())
			{
				// Effects are applied to the back layer, main and front layer cameras, and the GUI
				// camera is passed as the hook camera.
				gameCameras = new Camera[] { stage.backLayer.LayerCamera, CameraController.Instance.camera, stage.frontLayer.LayerCamera };
				Camera otherLayersCamera = GUICamera.Instance.camera;
				SetupScreenEffects(screenEffectPrefab, gameCameras, otherLayersCamera);
			}
		}

		this.terrain = stageObject.GetComponent<Terrain>();
		// The flag is true for every mode except HomeCastle, PVPCastle and TutorialBattle.
		bool levelBasedOnHomeCastle = !IsLevelBasedOnHomeCastle();
		this.terrain.Init(modeDescriptor.TerrainDescriptor, levelBasedOnHomeCastle);
		// Limits stay widened until an intro coroutine calls DecreaseLimits. Victory and Defeat
		// widen them again.
		this.terrain.IncreaseLimits();
	}

	private static bool ShouldUseScreenEffects()
	{
		return GfxQualitySettings.Quality >= GfxQualitySettings.GfxQuality.High;
	}

	/// <summary>
	/// The second parameter is the stage instance made in LoadStage, not a prefab asset. Extra
	/// layers are walked from last to first and each is inserted at its insertBeforeLayerIndex, or
	/// appended when that index is past the end. Example: stage [A,B,C] and extras [X@1, Y@1] give
	/// [A,Y,B,C] and then [A,X,Y,B,C], so extras that share an index keep their listed order.
	/// </summary>
	private void PutWeatherEffect(GameObject weatherPrefab, GameObject stagePrefab)
	{
		if (weatherPrefab == null || stagePrefab == null)
		{
			return;
		}

		BackgroundExtraLayers extraLayers = weatherPrefab.GetComponent<BackgroundExtraLayers>();
		if (extraLayers != null)
		{
			ExtraLayer[] backLayers = extraLayers.backLayers;
			List<Layer> layers = new List<Layer>(stagePrefab.GetComponent<StageBackground>().backLayer.layers);
			for (int i = backLayers.Length - 1; i >= 0; --i)
			{
				ExtraLayer extraLayer = backLayers[i];
				if (extraLayer.insertBeforeLayerIndex <= layers.Count)
				{
					layers.Insert(extraLayer.insertBeforeLayerIndex, extraLayer.layer);
				}
				else
				{
					layers.Add(extraLayer.layer);
				}
			}
			stagePrefab.GetComponent<StageBackground>().backLayer.layers = layers.ToArray();

			ExtraLayer[] frontLayers = extraLayers.frontLayers;
			layers = new List<Layer>(stagePrefab.GetComponent<StageBackground>().frontLayer.layers);
			for (int i = frontLayers.Length - 1; i >= 0; --i)
			{
				ExtraLayer extraLayer = frontLayers[i];
				if (extraLayer.insertBeforeLayerIndex <= layers.Count)
				{
					layers.Insert(extraLayer.insertBeforeLayerIndex, extraLayer.layer);
				}
				else
				{
					layers.Add(extraLayer.layer);
				}
			}
			stagePrefab.GetComponent<StageBackground>().frontLayer.layers = layers.ToArray();
		}
	}

	private void SetupScreenEffects(GameObject prefab, Camera[] gameCameras, Camera hookCamera)
	{
		GameObject screenEffectsObject = Instantiate(prefab) as GameObject;
		ScreenEffectOptimized screenEffects = screenEffectsObject.GetComponent<ScreenEffectOptimized>();
		screenEffects.Init(gameCameras, hookCamera);
	}

	void LoadMode()
	{
		this.modeController = IngameModeController.Create(this.modeDescriptor);
	}

	/// <summary>
	/// The team object gets the manager's parent as its own parent, not the manager itself.
	/// </summary>
	void LoadTeam()
	{
		GameObject teamObject = new GameObject("PlayerTeam");
		teamObject.transform.parent = this.transform.parent;

		team = teamObject.AddComponent<TeamController>();
		float teamHeroesYOffset = 0.0f;
		// Vertical offset for the heroes: -6 in Defense, 0 in HomeCastle, and -2.25 in every other
		// mode.
		switch (this.modeDescriptor.mode)
		{
		case IngameMode.Defense:
			teamHeroesYOffset = -6.0f;
			break;
		case IngameMode.HomeCastle:
			teamHeroesYOffset = 0.0f;
			break;
		default:
			teamHeroesYOffset = -2.25f;
			break;
		}
		team.Init(this.teamInfo, this.modeController, this.camController, teamHeroesYOffset);
	}

	/// <summary>
	/// Reloads the team information from the cache and reinitializes the existing team controller
	/// in place.
	/// </summary>
	public void ReloadTeam()
	{
		this.teamInfo = CacheTeamInfo.GetTeamInformation();
		team.Reinit(teamInfo);
	}

	/// <summary>
	/// Fires once per battle, because each branch moves the state away from RUNNING. Surrender is
	/// checked first, and the mode's victory result still decides which flow runs.
	/// </summary>
	void Update ()
	{
		if (this.state == IngameState.RUNNING &&
			this.modeController.IsFinished())
		{
			SoundManager.Instance.StopBGM(0.5f);
			SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.battleEndSFX, false);

			if (this.surrender)
			{
				this.state = IngameState.SURRENDER;
				Surrender(this.modeController.IsVictorious());
			}
			else if (this.modeController.IsVictorious())
			{
				this.state = IngameState.WON;
				StartCoroutine(Victory());
			}
			else
			{
				this.state = IngameState.LOST;
				StartCoroutine(Defeat());
			}
		}
	}

	/// <summary>
	/// Sets AWARDING_XP right away, replacing the WON set by Update. If the end request is given
	/// up, the coroutine stops without showing the result screen or leaving the level.
	/// </summary>
	IEnumerator Victory()
	{
		this.state = IngameState.AWARDING_XP;
		
		// Marks a PVP win so the player is not penalized; the PVPCastle intro clears this mark
		// again.
		if(this.modeDescriptor.mode == IngameMode.PVP || this.modeDescriptor.mode == IngameMode.PVPCastle)
		{
			BattlePendingData battlePendingData = new BattlePendingData();
			battlePendingData.SetPVPNotPenalizePlayer();
		}

		AnalyticEndTimer();

		this.terrain.IncreaseLimits();
		this.camController.EnableFocusTarget(true);
		this.team.BlockMovement();
		this.team.InvisibleToEnemy();
		this.team.BlockInput();
		this.modeController.OnFinish();

		yield return StartCoroutine(IngameInterface.Instance.PlayBattleHudOut());

		this.camController.SetFocus(null);
		MissionStatusUpdate(true);
		// Mission progress is updated locally before the request, because SendQuestEndRequest
		// includes the current mission progression in what it sends.
		yield return StartCoroutine(SendQuestEndRequest(true));
		if (!this._endRequestSent)
		{
			yield break;
		}

		//XP animation
		yield return StartCoroutine(XPCeremony());

		if (!team.IsDead)
		{
			yield return new WaitForSeconds(1.5f);
		}

		// Runs after the XP ceremony and before the result screen is shown.
		CacheMission.ProcessMissionDelta();

		yield return StartCoroutine(ShowResultScreen(true));
		// Food healing is shown only after the result screen has been closed, just before the team
		// walks off.
		yield return StartCoroutine(FoodHealFeedback());
		this.team.UnblockMovement();
		this.team.MoveOutOfScreen(this.modeController.DirectionToLeave());

		if (!team.IsDead)
		{
			yield return new WaitForSeconds(1.0f);
		}

		LevelFinished(this._endFlow);
	}

	/// <summary>
	/// Same freeze-and-report sequence as Victory, but without the XP ceremony or food heal. It
	/// also stops early if the end request is given up.
	/// </summary>
	IEnumerator Defeat()
	{
		AnalyticEndTimer();

		this.terrain.IncreaseLimits();

		this.camController.EnableFocusTarget(true);
		this.camController.SetFocus(null);
		this.team.BlockMovement();
		this.team.InvisibleToEnemy();
		this.team.BlockInput();
		this.modeController.OnFinish();

		yield return StartCoroutine(IngameInterface.Instance.PlayBattleHudOut());

		MissionStatusUpdate(false);
		yield return StartCoroutine(SendQuestEndRequest(false));
		if (!this._endRequestSent)
		{
			yield break;
		}

		if (!team.IsDead)
		{
			yield return new WaitForSeconds(1.5f);
		}

		yield return StartCoroutine(ShowResultScreen(false));
		this.team.MoveOutOfScreen(this.modeController.DirectionToLeave());

		LevelFinished(this._endFlow);
	}

	void Surrender(bool won)
	{
		IngameInterface.Instance.HideSurrenderBar();

		if (won)
		{
			StartCoroutine(Victory());
		}
		else
		{
			StartCoroutine(Defeat());
		}
	}

	/// <summary>
	/// On a win, one unit of progress is reported for the mode, for each party member whose hero is
	/// alive, and for the stage, each at the descriptor's level. On a loss, only a mission named by
	/// id has its progress reset.
	/// </summary>
	void MissionStatusUpdate(bool won)
	{
		if(won)
		{
			CacheMission.TryReportProgress(1, (object)modeDescriptor.mode, modeDescriptor.level);

			foreach(CharType charType in CacheTeamInfo.GetPartyMembers())
			{
				if(this.team != null &&
					this.team.GetHero(charType) != null &&
					!this.team.GetHero(charType).IsDead())
				{
					CacheMission.TryReportProgress(1, charType, modeDescriptor.level);
				}
			}

			CacheMission.TryReportProgress(1, modeDescriptor.stage, this.modeDescriptor.level);
		}
		else if (!string.IsNullOrEmpty(modeDescriptor._missionId))
		{
			IMission mission = CacheMission.GetMission(this.modeDescriptor._missionId);
			mission.RessetProgress();
		}
    }

	/// <summary>
	/// Runs only for Food loot. Both passes use the same hero filter, so the effects created in the
	/// first pass match the heroes in the second pass one to one.
	/// </summary>
	IEnumerator FoodHealFeedback()
	{
		if (modeDescriptor.loot != null && modeDescriptor.loot.Item == SurpriseItem.Food)
		{
			List<VisualEffect> effects = new List<VisualEffect>();

			foreach (Hero hero in team.c)
			{
				if (hero != null && !hero.IsDead() && hero.status.LifePercentageMax < 1.0f)
				{
					hero._lifeBar.Force = true;

					VisualEffect healEffect = Instantiate(PrefabBank.Instance.particles.healerHealTarget) as VisualEffect;
					// Effects start inactive so they can be shown later, once they are attached to
					// each hero in the second pass.
					healEffect.gameObject.SetActiveRecursively(false);
					effects.Add(healEffect);

					hero.status.currentHealableLife = hero.status.currentLife;
				}
			}

			// When every hero is full, dead or missing there is nothing to show, and the waits are
			// skipped.
			if (effects.Count == 0)
			{
				yield break;
			}

			yield return new WaitForSeconds(1.0f);

			int count = 0;
			foreach (Hero hero in team.c)
			{
				if (hero != null && !hero.IsDead() && hero.status.LifePercentageMax < 1.0f)
				{
					HealInfos info = new HealInfos();
					// The loot value is a fraction of max life: with maxLife 200 and Value 0.25
					// the heal is 50. The healable ceiling is raised by the same amount before the
					// heal is applied.
					info.baseHeal = hero.status.currentStats.maxLife*modeDescriptor.loot.Value;
					hero.status.currentHealableLife = hero.status.currentLife + info.baseHeal;
					DamageManager.Instance.TakeDirectHeal(hero, info);
					VisualEffectsUtil.CreateVFXOnTarget(effects[count++], hero, VisualEffectsAlignment.Center, 2.0f);
				}
			}

			yield return new WaitForSeconds(2.0f);

			foreach (Hero hero in team.c)
			{
				if (hero != null && hero._lifeBar != null)
				{
					hero._lifeBar.Force = false;
				}
			}
		}
	}

	/// <summary>
	/// Any end flow other than WorldMap returns to the castle. A new user skips the server request
	/// and the map update. HomeCastle opens with no start building and Quest as the target,
	/// GoldSeller does the same with EnergyStore as the target, Bazaar starts and targets the
	/// Bazaar, and other flows raise no event.
	/// </summary>
	void LevelFinished(EndFlow endFlow)
	{
		if (endFlow != EndFlow.WorldMap)
		{
			if (!CentralCache.newUser)
			{
				ReturnToCastleRequest returnToCastleRequest = new ReturnToCastleRequest();
				RequestQueue.Instance.Add(returnToCastleRequest);
				CacheMap.ReturnToCastle();
			}

			if (this.EventGotoHomeCastle != null)
			{
				if (endFlow == EndFlow.HomeCastle || endFlow == EndFlow.GoldSeller)
				{
					this.EventGotoHomeCastle(new HomeCastleStartPoint(BuildingType.Invalid), endFlow == EndFlow.GoldSeller ? (BuildingType.EnergyStore) : BuildingType.Quest);
				}
				else if (endFlow == EndFlow.Bazaar)
				{
					this.EventGotoHomeCastle(new HomeCastleStartPoint(BuildingType.Bazaar), BuildingType.Bazaar);
				}
			}
			return;
		}

		if (this.EventGotoWorldMap != null)
		{
			this.EventGotoWorldMap();
		}
	}

	/// <summary>
	/// Sends the battle result to the server and keeps sending it until it succeeds or the request
	/// asks to give up. Giving up leaves _endRequestSent false, which stops the calling Victory or
	/// Defeat flow.
	/// </summary>
	IEnumerator SendQuestEndRequest( bool won)
	{
		Dictionary<string, float> lifeRemaining = new Dictionary<string, float>();
		foreach(Hero hero in team.c)
		{
			if (hero != null)
			{
				string charId = CacheTeamInfo.GetHeroId(hero.CharType);
				lifeRemaining[charId] = hero.status.LifePercentageMax;
			}
		}

		GameObject problemFeedback = null;
		bool retry = true;

		BattleEndRequest request = null;
		MissionProgress missionProgress = null;
		if(!string.IsNullOrEmpty(modeDescriptor._missionId))
		{
			missionProgress = CacheMission.GetMission(this.modeDescriptor._missionId).GetProgression();
		}
		switch (this.modeDescriptor.mode)
		{
		case IngameMode.PVP:
		case IngameMode.PVPCastle:
			
			// Both PVP modes use the PVP castle controller; kills are spawned minus alive, so 10
			// spawned with 3 alive gives 7.
			IngameModePVPCastle gameModePVP = (IngameModePVPCastle)this.modeController;

			int enemiesKilled = gameModePVP.EnemiesSpawned - gameModePVP.EnemiesAlive;
			string id = this.modeDescriptor._id;
			string revengeId = ((IngameModePVPCastleDescriptor)this.modeDescriptor).revengeId;
			string defenseMercenaryId = ((IngameModePVPCastleDescriptor)this.modeDescriptor).enemyTeamInfo.mercenary != null ? ((IngameModePVPCastleDescriptor)this.modeDescriptor).enemyTeamInfo.mercenary._id : System.String.Empty;
			float defenseMercenaryLife = ((IngameModePVPCastle)modeController).GetDefenseMercenaryLife();

			// A new request object is built on every attempt. The network-problem notice is
			// created once on the first failure and destroyed after the loop.
			while (retry)
			{
				request = new PVPCastleEndRequest(	id, 
													revengeId,
													lifeRemaining, 
													team.GetMercenaryId(), 
													team.GetMercenaryLife(),
													modeController.EnemiesSpawned, 
													enemiesKilled, 
													gameModePVP.GetArchersKilled(), 
													gameModePVP.GetArchersAlive(), 
													gameModePVP.Gate.GetLifePercentage(), 
													won,
													missionProgress,
													defenseMercenaryId,
													defenseMercenaryLife);

				yield return StartCoroutine(TryBattleEndRequest(request));
				
				if (request.GiveUpRetry)
				{
					yield break;
				}
				
				retry = !request.WasSuccessful();

				if (retry && problemFeedback == null)
				{
					problemFeedback = (GameObject)Instantiate(PrefabBank.Instance.endQuestNetProblemFeedback);
				}
			}

			xpAwardForTeam = ((PVPCastleEndRequest)request).xpAward;
			if (this.xpAwardForTeam is PVPXPAward)
			{
				// Honor progress counts honor points plus the honor bonus; silver and stone
				// pillage are reported separately.
				CacheMission.TryReportProgress((xpAwardForTeam as PVPXPAward).gainedHonor.honorPoints + (xpAwardForTeam as PVPXPAward).gainedHonor.honorBonus, MissionPVPRaid.RaidResource.Honor, modeDescriptor.level);
				CacheMission.TryReportProgress((xpAwardForTeam as PVPXPAward).collectedResources.silver, MissionPVPRaid.RaidResource.PillageSilver, modeDescriptor.level);
				CacheMission.TryReportProgress((xpAwardForTeam as PVPXPAward).collectedResources.stone, MissionPVPRaid.RaidResource.PillageStone, modeDescriptor.level);
			}

			break;
		case IngameMode.TutorialBattle:
			// The tutorial sends no request; its reward is computed by the tutorial mode
			// controller.
			xpAwardForTeam = ((IngameModeTutorialBattle)this.modeController).TutorialReward(team.c, team.mercenary, team.pet);
			break;
		default:

			while (retry)
			{
				// The fixed 0 sits between the silver and stone loot values.
				request = new QuestEndRequest(modeDescriptor._id, won, lifeRemaining, team.GetMercenaryId(), team.GetMercenaryLife(), modeController.SilverLoot, 0, modeController.StoneLoot, missionProgress);
				yield return StartCoroutine(TryBattleEndRequest(request));

				if (request.GiveUpRetry)
				{
					yield break;
				}

				retry = !request.WasSuccessful();

				if (retry && problemFeedback == null)
				{
					problemFeedback = (GameObject)Instantiate(PrefabBank.Instance.endQuestNetProblemFeedback);
				}
			}

			xpAwardForTeam = ((QuestEndRequest)request).xpAward;
			
			ProcessItemLoot();
			
			break;
		}

		if (problemFeedback != null)
		{
			Destroy(problemFeedback);
		}

		// Every hero's saved life uses the same UTC timestamp. Living heroes with Food loot save
		// their life with the loot value added, capped at 1: 0.6 + 0.5 saves 1.0.
		DateTime lifeInfoTime = DateTime.UtcNow;
		foreach(Hero hero in team.c)
		{
			if (hero != null)
			{
				float lifeToSave = hero.status.LifePercentageMax;
				if (!hero.IsDead() && this.modeDescriptor.loot != null && this.modeDescriptor.loot.Item == SurpriseItem.Food)
				{
					lifeToSave = Mathf.Min(lifeToSave + this.modeDescriptor.loot.Value, 1f);
				}


				CacheLife.SetLifePercentage(hero.CharType, lifeToSave, lifeInfoTime);
			}
		}

		this._endRequestSent = true;
	}

	/// <summary>
	/// Queues the request and waits for it to finish. On failure it also waits out the request's
	/// retry delay, so the caller's loop does not resend at once.
	/// </summary>
	IEnumerator TryBattleEndRequest(BattleEndRequest request)
	{
		RequestQueue.Instance.Add(request);
		yield return StartCoroutine(request.WaitForCompletion());
		if (!request.WasSuccessful())
		{
			yield return StartCoroutine(request.WaitBeforeRetry());
		}
	}

	/// <summary>
	/// Applies loot side effects only when an award came back: Mercenary loot marks the mercenary
	/// cache dirty, and Pet loot takes its pet id from the award.
	/// </summary>
	void ProcessItemLoot()
	{
		if (this.xpAwardForTeam != null)
		{
			if (this.modeDescriptor.loot != null)
			{
				if (this.modeDescriptor.loot.Item == SurpriseItem.Mercenary)
				{
					CacheMercenaries.SetDirty();
				}
				else if (this.modeDescriptor.loot.Item == SurpriseItem.Pet && this.xpAwardForTeam != null)
				{
					this.modeDescriptor.loot.petId = this.xpAwardForTeam.petId;
				}
			}
		}
	}

	/// <summary>
	/// Lines the team up, then plays each hero's XP fill, then the mercenary's and then the pet's.
	/// Each is awaited in turn, so they run one after another rather than together.
	/// </summary>
	IEnumerator XPCeremony()
	{
		this.state = IngameState.AWARDING_XP;
		yield return StartCoroutine(team.DoXPCeremonyFormation());

		listXpBar = new List<XpBar>();

		if (!team.IsDead)
		{
			yield return new WaitForSeconds(1.0f);
		}

		// One flag per hero slot plus the two extra slots named in the comment; each flag is set
		// when that member's fill ends or has nothing to show.
		bool[] finishedCoroutine = new bool[team.HeroesNumber + 2]; // 1 Element for mercenary and 1 for pet

		for (int i = 0; i < team.HeroesNumber; i++)
		{
			finishedCoroutine[i] = false;
			if (team.c[i] == null)
			{
				finishedCoroutine[i] = true;
				continue;
			}

			string charId = CacheTeamInfo.GetHeroId(team.c[i].CharType);
			XPAwardForChar xpAwardForChar = Array.Find(xpAwardForTeam.awardForChar, charAward => charAward._id == charId);
			// Skips missing, dead or zero-XP heroes, which are marked finished at once.
			if(xpAwardForChar != null &&
				xpAwardForChar.totalAmount > 0 &&
				!team.c[i].IsDead())
			{
				yield return StartCoroutine(XPCeremonyForChar(team.c[i], xpAwardForChar, finishedCoroutine, i));
			}
			else
			{
				finishedCoroutine[i] = true;
			}
		}

		int mercenaryIndex = team.HeroesNumber - 1;

		if (team.mercenary != null &&
			xpAwardForTeam.awardForMerc != null)
		{
			finishedCoroutine[mercenaryIndex] = false;

			yield return StartCoroutine(XPCeremonyForChar(team.mercenary, xpAwardForTeam.awardForMerc, finishedCoroutine, mercenaryIndex));
        }
        else
        {
            finishedCoroutine[mercenaryIndex] = true;
        }

        int petIndex = team.HeroesNumber;

        if (team.pet != null)
        {
            finishedCoroutine[petIndex] = false;

            yield return StartCoroutine(XPCeremonyForPet(team.pet, xpAwardForTeam.awardForPet, finishedCoroutine, petIndex));
        }
        else
        {
            finishedCoroutine[petIndex] = true;
        }

        // Polls once per frame until the flags from index 0 through HeroesNumber are all set.
        while (true)
		{
			yield return null;

			short done = 0;
			for (int i = 0; i < team.HeroesNumber + 1; i++)
			{
				if (finishedCoroutine[i]) done++;
			}
			if (done >= team.HeroesNumber + 1) break;
		}

		this.team.BlockMovement();
		// Turns input back on once the ceremony is over, while team movement stays blocked.
		InputInfo.Instance.EnableInput = true;
	}

	IEnumerator XPCeremonyForChar(CharController c, XPAwardForChar xpAward,  bool[] finished, int i)
	{
		// The floating XP display sits 0.5 units above the character's height at its model
		// position.
		xpAward.Setup(c.GetModelPosition() + (c.height + 0.5f) * Vector3.up, false);
		XpBar bar = Instantiate(PrefabBank.Instance.xpBar) as XpBar;
		bar.Setup(c, xpAward.totalAmount);
		// Bars are collected so that ShowResultScreen can hide them.
		this.listXpBar.Add(bar);
		yield return StartCoroutine(xpAward.FillBar(bar));

		finished[i] = true;
	}

	IEnumerator XPCeremonyForPet(Pet pet, XPAwardForChar xpAward, bool[] finished, int i)
	{
		// With no award or no XP earned, no bar is made, but the pet's flag is still set.
		if (xpAward != null && xpAward.HasEarnedXP)
		{
			xpAward.Setup(pet.transform.position + 1.0f * Vector3.up, false);
			XpBar bar = Instantiate(PrefabBank.Instance.xpBar) as XpBar;
			bar.Setup(pet, xpAward.totalAmount);
			this.listXpBar.Add(bar);
			yield return StartCoroutine(xpAward.FillBar(bar));
		}

		finished[i] = true;
	}

	/// <summary>
	/// Hides the XP bars, builds the death list, fills in the result screen and waits each frame
	/// until it is closed. It then logs analytics and stores the chosen end flow for LevelFinished.
	/// </summary>
	IEnumerator ShowResultScreen(bool victory)
	{
		if (this.listXpBar != null)
		{
			foreach (XpBar bar in this.listXpBar)
			{
				bar.gameObject.SetActiveRecursively(false);
			}
		}

		ResultScreen result = ((GameObject)Instantiate(PrefabBank.Instance.resultScreen)).GetComponent<ResultScreen>();

		List<CharType> deaths = new List<CharType>();
		PVPXPAward pvpXpAward = null;


		foreach(CharController hero in this.team.c)
		{
			if(hero != null && hero.IsDead())
			{
				deaths.Add(hero.CharType);
			}
		}

		// Adds party members that CacheLife reports as dead but that are not already counted from
		// the team, so nobody appears twice.
		CharType[] charTypes = CacheTeamInfo.GetPartyMembers();
		foreach (CharType type in charTypes)
		{
			if (type != CharType.NotPlayerType &&
				CacheLife.IsHeroDead(type) &&
				!deaths.Contains(type))
			{
				deaths.Add(type);
			}
		}

		// Offer banners are chosen only on defeat.
		BannerType banner = victory ? BannerType.None : BannerToShow();

		if (this.modeDescriptor.mode == IngameMode.PVP || this.modeDescriptor.mode == IngameMode.PVPCastle)
		{
			// The PVP result screen is filled in only when the award really is a PVPXPAward.
			if (this.xpAwardForTeam is PVPXPAward)
			{
				pvpXpAward = (PVPXPAward)this.xpAwardForTeam;

				result.Init(this.modeDescriptor,
							victory,
							this.modeController.GetVictoryReasons(),
							false,
							0,
							pvpXpAward.collectedResources.silver,
							pvpXpAward.collectedResources.stone,
							pvpXpAward.gainedHonor.honorPoints,
							pvpXpAward.gainedHonor.honorBonus,
							this.modeDescriptor.loot,
							false,
							deaths,
							this.modeController.GetVictoryType(),
							banner);

				if (victory && !RatingPopup.HasEventDone(RatingEvent.WinPVP))
				{
					RatingPopup.Create(RatingEvent.WinPVP);
				}
			}
		}
		else
		{
			result.Init(this.modeDescriptor,
						victory,
						this.modeController.GetVictoryReasons(),
						true,
						0,
						this.xpAwardForTeam.collectedResources.silver,
						this.xpAwardForTeam.collectedResources.stone,
						0,
						0,
						this.modeDescriptor.loot,
						false,
						deaths,
						this.modeController.GetVictoryType(),
						banner);
		}

		this._resultScreen = result;
		
		while (!result.CloseClicked)
		{
			yield return null;
		}

		if (this.modeDescriptor.mode == IngameMode.PVP || this.modeDescriptor.mode == IngameMode.PVPCastle)
		{
			AnalyticsManager.Instance.Logger.EndPVPLevel(this.teamInfo, this.modeDescriptor, this.modeController, pvpXpAward, deaths, team.ressurectCount);
		}
		else
		{
			AnalyticsManager.Instance.Logger.EndQuestLevel(this.teamInfo, this.modeDescriptor, this.modeController, deaths, team.ressurectCount);

			// Finishing any non-PVP level completes the FirstQuestDone tutorial step when it is
			// the next one due.
			if (CacheTutorial.GetNextMainTutorialToDo() == MainTutorialType.FirstQuestDone)
			{
				CacheTutorial.SetTutorialCompleted(MainTutorialType.FirstQuestDone);
			}
		}

		// Read after close, so it reflects what the player picked on the result screen.
		this._endFlow = result.EndFlow;
		
		result.gameObject.SetActiveRecursively(false);
		this._resultScreen = null;

		yield break;
	}

	/// <summary>
	/// Chance of a banner: the configured defeat offer rate, or 1.0 when that rate is not positive.
	/// A roll of 0 to 99 shows a banner when it is at most rate × 100, so a rate of 0.3 gives a
	/// threshold of 30 and a banner on 31 of the 100 possible rolls. During the Map2 tutorial no
	/// banner is shown.
	/// </summary>
	BannerType BannerToShow()
	{
		float offerRateConsideringBoost = TBTable.Info.Constants.defeatChestOffer > 0 ? TBTable.Info.Constants.defeatChestOffer : 1.0f;
		int showBannerRate = UnityEngine.Random.Range(0, 100);
		int treshold = (int)(100.0f * offerRateConsideringBoost);

		if(CacheTutorial.GetMainTutorialStateEnum() == MainTutorialType.Map2 ||
			showBannerRate > treshold)
		{
			return BannerType.None;
		}

		List<BannerType> bannerToOffer = new List<BannerType>();

		if(TBTable.Info.Bazaar.GetPriceInGold(BazaarAsset.GearChest) <= CacheTeamInfo.GetBankBalance(Currency.Gold))
			bannerToOffer.Add(BannerType.Chest);
		if (TBTable.Info.Bazaar.GetPriceInGold(BazaarAsset.BigScrollChest) <= CacheTeamInfo.GetBankBalance(Currency.Gold))
			bannerToOffer.Add(BannerType.Scroll);

		// GoldSeller is offered when gold covers neither chest price. Otherwise one affordable
		// chest banner is picked at random.
		BannerType toOffer = BannerType.GoldSeller;

		if(bannerToOffer.Count > 0)
		{
			toOffer = bannerToOffer[UnityEngine.Random.Range(0, bannerToOffer.Count)];
		}

		AnalyticsManager.Instance.Logger.LogShowBanner(toOffer);

		return toOffer;
	}

	public void NotifyTeamDeath()
	{
	}

	public IngameModeDescriptor modeDescriptor;
	public TeamController team;
	public CameraController camController;
	public Terrain terrain;
	public IngameModeController modeController;

	/// <summary>
	/// Flow position: STARTING on Awake, INTRO or RUNNING after Init, then WON, LOST or SURRENDER,
	/// and AWARDING_XP during the victory flow.
	/// </summary>
	public IngameState state;

	private TeamInformation teamInfo;

	/// <summary>
	/// Read by Update when the mode finishes, to send that finish through Surrender.
	/// </summary>
	public bool surrender;

	/// <summary>
	/// Set by the owner before the battle ends; LevelFinished checks each one for null before
	/// raising it.
	/// </summary>
	public System.Action EventGotoWorldMap;
	public System.Action<HomeCastleStartPoint, BuildingType> EventGotoHomeCastle;
	
	/// <summary>
	/// Filled by SendQuestEndRequest and read by the XP ceremony, loot processing and result
	/// screen.
	/// </summary>
	private XPAward xpAwardForTeam;
	private GUIStyle guiStyleBigMessage;

	private List<XpBar> listXpBar;

	private ResultScreen _resultScreen;
	private EndFlow _endFlow;
	private bool _endRequestSent;

	public bool IsTeamDirty;
}
