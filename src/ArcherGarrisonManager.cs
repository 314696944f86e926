/*
 * Fills a castle's archer towers with archers and keeps them in step with the tower count and
 * research progress. Either Init runs first with a PVP castle descriptor and fixes the tower and
 * archer counts, or Start reads them from CachePVP once the level is running. Start then builds
 * the shared archer template, hides the unused towers and spawns archers three per tower, in tower
 * order. In HomeCastle mode, Update keeps adding archers as the garrison grows and brings up one
 * extra tower while tower research is upgrading. DestroyTower, SetTowerLife and UpdateTowerLife
 * pass each request on to the tower at the given index.
 */
using UnityEngine;
using System.Collections;

public class ArcherGarrisonManager : MonoBehaviour 
{
	public TowerArcher archerPrefab;
	public ArcherTower[] towers;
	
	public PVPGateDoorContainer _gateDoor;
	
	/// <summary>
	/// A value of -1 means Init has not run. Start then reads the counts from the cache, and
	/// OnEnable leaves the towers alone.
	/// </summary>
	private int _towerNumber = -1;
	private int _archerNumber = -1;
	/// <summary>
	/// Counts the archers spawned so far. SetupArchers resumes from here, so calling it again only
	/// adds archers beyond this count.
	/// </summary>
	private int _currentArcherNumber = 0;
	
	private float _archerDamage;
	private int _keepLevel;
	private int _gateLevel;
	private int _archerLevel = 1;
	
	private CharInformation _charInformation;
	private bool _init = false;
	
	public AudioClip _archerFallingSFX;
	public AudioClip _towerBurningSFX;
	public AudioClip _towerFallingSFX;
	public AudioClip _rocksFallingSFX;
	
	public void Init(IngameModePVPCastleDescriptor descriptor)
	{
		_towerNumber = descriptor.towerCount;
		// Scales the tower count by the gate's share of the total HP, rounds up and clamps to
		// 0..towerCount. For example, 4 towers with gateHp 50 and totalHp 100 gives 200/100 = 2
		// towers still manned.
		int remainingTowers = Mathf.Clamp(Mathf.CeilToInt((descriptor.towerCount * descriptor.gateHp) / descriptor.totalHp), 0, _towerNumber);
		// Each tower has three archer slots, so the archer count is capped at three per remaining
		// tower. With 2 towers and 10 archers in the descriptor, 6 are spawned.
		_archerNumber = Mathf.Min(descriptor.archerCount, 3 * remainingTowers);
		_archerDamage = descriptor.archerDamage;
		_keepLevel = descriptor.keepLevel;
		_gateLevel = descriptor.gateLevel;
		_archerLevel = descriptor.archerLevel;
		_gateDoor.Init(_gateLevel);
		
		// This loop requires towers to hold at least towerCount entries.
		for (int i = 0; i < _towerNumber; i++)
		{
			towers[i].Level = _archerLevel;
			PVPTowerModelContainer modelContainer = towers[i].GetComponent<PVPTowerModelContainer>();
			if (modelContainer != null)
				modelContainer.Init(_keepLevel);
		}
	}
	
	/// <summary>
	/// Builds the one template that every spawned archer shares: level 1, no skill, no walking,
	/// vision and attack distance of 2.75, and a single neutral damage range with min and max both
	/// set to _archerDamage. If Init never ran, _archerDamage keeps its default of zero.
	/// </summary>
	private CharInformation GetArcherInformation()
	{
		CharInformation archerInformation = new CharInformation();
		archerInformation.charType = CharType.Archer;
		archerInformation.level = 1;
		archerInformation.skill = SkillId.Invalid;
	
		archerInformation.inventory = new Inventory();
		archerInformation.inventory.CreateDummyItems(-3);
	
		archerInformation.lifePercentage = 1f;
		archerInformation.dead = false;
	
		// Takes the level-1 archer stats from level progression, then overrides the fields below.
		archerInformation.baseStats = LevelProgressionPlayer.GetCharStats(archerInformation.charType, archerInformation.level).statSet;
		archerInformation.baseStats.vision = 2.75f;
		archerInformation.baseStats.attackDistance = 2.75f;
		archerInformation.baseStats.walkSpeed = 0f;
		
		archerInformation.baseStats.damage = new DamageSet();
		archerInformation.baseStats.damage.ranges = new DamageRange[]{ new DamageRange(DamageElement.Neutral, _archerDamage, _archerDamage) };
		
		return archerInformation;
	}
	
	/// <summary>
	/// Yields one frame at a time until the level state is RUNNING, so nothing is spawned before
	/// that.
	/// </summary>
	private IEnumerator Start()
	{
		while (LevelManager.GetInstance().state != IngameState.RUNNING)
			yield return null;
	
		if (_towerNumber == -1)
		{
			_towerNumber = CachePVP.GetNumberOfTowers();
			_archerNumber = CachePVP.GetNumberOfArchersInGarrison();
		
			for (int i = 0; i < _towerNumber; i++)
			{
				TowerController towerBuilding = towers[i].GetComponent<TowerController>();
				if (towerBuilding != null)
					towerBuilding.Init(false);
			}
		
			// While tower research is upgrading, the slot just past the built towers is
			// initialised with true and counted. SetupTowers then leaves it visible. This needs
			// towers to have a slot beyond the built count.
			float upgrading = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Tower).GetUpgradePercentage();
			if (upgrading > 0)
			{
				TowerController towerBuilding = towers[_towerNumber].GetComponent<TowerController>();
				_towerNumber++;
				if (towerBuilding != null)
					towerBuilding.Init(true);
			}
		}
		
		// Must be set before SetupArchers, because CreateArcherAtPosition hands this template to
		// each archer.
		_charInformation = GetArcherInformation();
		SetupTowers(_towerNumber);
		SetupArchers(_archerNumber);
	
		// Update does nothing until this flag is set, so it cannot race the coroutine above.
		_init = true;
	}
	
	private void OnEnable()
	{
		// Repeats the hiding on re-enable. Before the counts are known, -1 skips it.
		if (_towerNumber > -1)
			SetupTowers(_towerNumber);
	}
	
	/// <summary>
	/// Deactivates every tower from index towerCount to the end. With 5 towers and a count of 3,
	/// indices 3 and 4 are hidden. Towers below the count are never re-activated here.
	/// </summary>
	private void SetupTowers(int towerCount)
	{
		for (int i=towerCount; i < towers.Length; i++)
			towers[i].gameObject.SetActiveRecursively(false);
	}
	
	private void SetupArchers(int archerCount)
	{
		bool pacifist = false;
		// In HomeCastle, archers are pacifist and their level comes from archer research instead
		// of the descriptor.
		if (LevelManager.GetInstance().modeDescriptor.mode == IngameMode.HomeCastle)
		{
			pacifist = true;
			ResearchBasicInfo upgrade = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Archer);
			_archerLevel = upgrade.schemaResearch.current.level;
		}
		
		// Archer i goes to tower i/3, slot i%3. For example, archer 7 lands in tower 2, slot 1.
		for(int i = _currentArcherNumber; i < archerCount; i++)
		{
			ArcherTower currentTower = towers[(int)i/3];
			currentTower.Level = _archerLevel;
			ArcherPosition currentArcherPosition = currentTower.archerPositions[i%3];
			CreateArcherAtPosition(currentTower, currentArcherPosition, pacifist);
			_currentArcherNumber++;
		}
	}
	
	private void Update()
	{
		if(_init && LevelManager.GetInstance().modeDescriptor.mode == IngameMode.HomeCastle)
		{
			SetupArchers(CachePVP.GetNumberOfArchersInGarrison());
			
			float upgrading = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Tower).GetUpgradePercentage();
			int towerCount = CachePVP.GetNumberOfTowers();
			// Requiring _towerNumber to equal the cached count means at most one extra tower is
			// raised. After the increment below, the check fails until the cached count catches
			// up.
			if (_towerNumber == towerCount && towerCount < towers.Length && !towers[towerCount].gameObject.active && upgrading > 0)
			{
				towers[towerCount].gameObject.SetActiveRecursively(true);
				TowerController towerBuilding = towers[towerCount].GetComponent<TowerController>();
				_towerNumber++;
				if (towerBuilding != null)
					towerBuilding.Init(true);
			}
		}
	}

	private void CreateArcherAtPosition(ArcherTower tower, ArcherPosition archerPosition, bool pacifist)
	{
		TowerArcher towerArcher = archerPosition.InstantiateArcher(archerPrefab);
		// The pacifist flag and its negation are both passed to the archer.
		towerArcher.Init(_charInformation, pacifist, !pacifist);
		towerArcher.Scale(tower.archerScale);
		
		CommonModelArcherGarrison commonModelArcher = towerArcher.gameObject.GetComponent<CommonModelArcherGarrison>();
		// Sets the model's tier from _archerLevel after scaling.
		commonModelArcher.Level = _archerLevel;
		commonModelArcher.ChangeTier();
	}
	
	public void DestroyTower(int towerToDestroyIndex)
	{
		// Outside the RUNNING state, the tower is destroyed with no sounds.
		if(LevelManager.GetInstance().state != IngameState.RUNNING)
		{
			towers[towerToDestroyIndex].DestroyTower(null, null, null);
		}
		else
		{
			towers[towerToDestroyIndex].DestroyTower(_archerFallingSFX, _towerBurningSFX, _towerFallingSFX);
		}
	}
	
	public void SetTowerLife(int towerToUpdateIndex, float towerLifePercentage)
	{
		// Unlike UpdateTowerLife, this sets the starting damage state without playing part
		// effects.
		towers[towerToUpdateIndex].SetStartingTowerLife(towerLifePercentage);
	}
	
	public void UpdateTowerLife(int towerToUpdateIndex, float towerLifePercentage)
	{
		towers[towerToUpdateIndex].UpdateTowerLife(towerLifePercentage);
	}
}
