/*
 * Shows the hero who is currently training, standing beside a target dummy. While enabled, it
 * listens to CacheTrainHeroInfo for training starting and completing. On start, it clears the
 * previous objects and builds a melee or ranged setup from the hero's char type. On completion, it
 * plays a two-second level-up effect on the hero and clears the scene if no training remains.
 */
using System.Collections;
using UnityEngine;

public class HeroTrainingCenter : MonoBehaviour
{
	public Transform _meleeHeroAnchor;
	public Transform _rangedHeroAnchor;
	
	public Transform _meleeTargetAnchor;
	public Transform _rangedTargetAnchor;
	
	public GameObject _meleeTargetPrefab;
	public GameObject _rangedTargetPrefab;
	/// <summary>
	/// The Pikeman's target is moved to this local X offset.
	/// </summary>
	private const float PIKEMAN_TARGET_OFFSET = 0.23f;
	
	public float VIRTUAL_Z = 1f;
	/// <summary>
	/// Indexed through GetHeightMultiplier, whose index goes up to 7. Filling it therefore needs
	/// eight entries, in the order that switch uses.
	/// </summary>
	public float[] HEIGHT_MULTIPLIERS;
	
	private GameObject _currentTargetObject;
	
	private GameObject _currentHeroObject;
	
	private TrainHeroInfo _trainInfo;
	
	private void Start()
	{
		_trainInfo = null;
		// Also runs at Start, so a training that was already active when the object loaded is
		// shown.
		OnStartTrainig();
	}
	
	private void OnEnable()
	{
		CacheTrainHeroInfo.AddStartTrainingListener(OnStartTrainig);
		CacheTrainHeroInfo.AddCompleteTrainingListener(OnCompleteTraining);
		// With no training active on enable, any leftover hero and target are removed.
		if (CacheTrainHeroInfo.GetTrainHeroInfo() == null)
			ClearObjects();
	}
	
	private void OnDisable()
	{
		CacheTrainHeroInfo.RemoveStartTrainingListener(OnStartTrainig);
		CacheTrainHeroInfo.RemoveCompleteTrainingListener(OnCompleteTraining);
	}
	
	private void OnStartTrainig()
	{
		_trainInfo = CacheTrainHeroInfo.GetTrainHeroInfo();
		ClearObjects();
		if (_trainInfo != null && _currentHeroObject == null)
		{
			// Melee types use the melee anchors and target prefab, and all others use the ranged
			// ones.
			if (CacheTeamInfo.IsCharMelee(_trainInfo.CharType))
				SetupMeleeTraining();
			else
				SetupRangedTraining();
		}
	}
	
	private void OnCompleteTraining()
	{
		if (_currentHeroObject != null && _currentTargetObject != null)
		{
			Hierarchy.SetLayerRecursively(_currentTargetObject, CollisionLayers.Default);
			// The target is moved to the Default layer before the level-up effect runs.
			StartCoroutine(SetupLevelUpFX());
		}
	}
	
	private void ClearObjects()
	{
		if(_currentHeroObject != null)
			Destroy(_currentHeroObject);
		if(_currentTargetObject != null)
			Destroy(_currentTargetObject);
		_currentHeroObject = null;
		_currentTargetObject = null;
	}
	
	private void SetupMeleeTraining()
	{
		_currentTargetObject = (GameObject)Instantiate(_meleeTargetPrefab);
		Hierarchy.ParentToAndResetLocals(_currentTargetObject.transform, _meleeTargetAnchor);
		
		if (_trainInfo.CharType == CharType.Pikeman)
			Hierarchy.LocalPositionX(_currentTargetObject.transform, PIKEMAN_TARGET_OFFSET);
		
		InstantiateHero(_meleeHeroAnchor);
	}
	
	private void SetupRangedTraining()
	{
		_currentTargetObject = (GameObject)Instantiate(_rangedTargetPrefab);
		Hierarchy.ParentToAndResetLocals(_currentTargetObject.transform, _rangedTargetAnchor);
		
		InstantiateHero(_rangedHeroAnchor);
	}
	
	/// <summary>
	/// Spawns the char-type prefab at the anchor and scales its height when multipliers are set. It
	/// initialises the hero from team info with no pet, then makes it untouchable and sets its
	/// virtual Z.
	/// </summary>
	private void InstantiateHero(Transform anchor)
	{
		CharInformation heroInformation = CacheTeamInfo.GetCharInformationForHero(_trainInfo.CharType);
		CharStats heroStats = heroInformation.GetCharStats();
		
		_currentHeroObject = (GameObject)Instantiate(PrefabBankChar.Instance.GetPlayerCharPrefab(_trainInfo.CharType));
		Hierarchy.ParentToAndResetLocals(_currentHeroObject.transform, anchor);
		Hero trainingHeroChar = _currentHeroObject.GetComponent<Hero>();
		if (HEIGHT_MULTIPLIERS != null && HEIGHT_MULTIPLIERS.Length > 0)
			trainingHeroChar.height *= GetHeightMultiplier(trainingHeroChar.CharType);
		trainingHeroChar.Init(heroStats, heroInformation.inventory, (Pet)null);
		trainingHeroChar.SetUntouchable();
		trainingHeroChar.name = string.Format("Char Training: {0} Level: {1}", heroInformation.charType, heroInformation.level);
		trainingHeroChar.modelContainer.SetVirtualZ(VIRTUAL_Z);
	}
	
	/// <summary>
	/// Char types not listed in the switch fall back to index 0, the same multiplier as Archer.
	/// </summary>
	private float GetHeightMultiplier(CharType charType)
	{
		int index = 0;
		switch (charType)
		{
			case CharType.Archer:
				index = 0;
				break;
			case CharType.Cannoneer:
				index = 1;
				break;
			case CharType.Healer:
				index = 2;
				break;
			case CharType.Melee:
				index = 3;
				break;
			case CharType.Mounted:
				index = 4;
				break;
			case CharType.Pikeman:
				index = 5;
				break;
			case CharType.Summoner:
				index = 6;
				break;
			case CharType.Wizard:
				index = 7;
				break;
		}
		
		return HEIGHT_MULTIPLIERS[index];
	}
	
	private IEnumerator SetupLevelUpFX()
	{
		GameObject lvlUpParticle = Instantiate(PrefabBank.Instance.particles.levelUp) as GameObject;
		Hierarchy.ParentToAndResetLocals(lvlUpParticle.transform, _currentHeroObject.transform);
		// The particle is parented to the hero with its locals reset, then scaled by 0.0075.
		lvlUpParticle.transform.localScale *= .0075f;
		lvlUpParticle.animation.Play();
		SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.levelUpSFX);
		
		yield return new WaitForSeconds(2f);
		
		Destroy(lvlUpParticle);
		// After the effect, the hero and target are kept only if another training is active.
		if (CacheTrainHeroInfo.GetTrainHeroInfo() == null)
			ClearObjects();
	}
}
