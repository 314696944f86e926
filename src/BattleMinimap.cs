/*
 * Draws a horizontal strip minimap between two anchor transforms and slides icons along it by
 * mapping world x positions onto the span between the anchors. Init must run first: it records the
 * terrain's start and length, then creates the player icon and whatever icons, effects and event
 * hooks the current game mode needs. Update then repositions icons every frame and flips one-way
 * flags (carrying, castle destroyed, enemies destroyed) that trigger effects. Once the player
 * nears the end anchor, it starts a coroutine that pulses the nearest distant enemy.
 * PlayInAnimation and PlayOutAnimation stage the icons' entrance and exit with timed coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleMinimap : MonoBehaviour
{	
	//Visual Controllers
	public MinimapElement[] _minimapElements;
	public GameObject _warningFx;
	public GameObject _objectiveFx;
	/// <summary>
	/// Scaled to zero in Awake so the line stays invisible until InAnimation plays it in.
	/// </summary>
	public InOutAnimation _line;
	/// <summary>
	/// Left end of the minimap strip. The world x at the terrain's StartX maps onto this anchor's
	/// x.
	/// </summary>
	public Transform _startAnchor;
	/// <summary>
	/// Right end of the strip. The terrain's EndX maps onto this anchor's x.
	/// </summary>
	public Transform _endAnchor;

	//Visual Icons
	private InOutAnimation _playerIcon;
	/// <summary>
	/// Parallel to _enemyTeam: icon i tracks team i.
	/// </summary>
	private InOutAnimation[] _enemyIcon;
	private InOutAnimation _escortIcon;
	private InOutAnimation _carryIcon;
	private InOutAnimation _finishIcon;
	private InOutAnimation _castleIcon;
	private InOutAnimation _bossIcon;
	/// <summary>
	/// A pool of six pulse icons that PlayAnimation reuses. Only Defense and HackAndSlash fill it.
	/// </summary>
	private List<InOutAnimation> _enemyPulseIcon;
	
	//Level Data
	private IngameMode _gameMode;
	/// <summary>
	/// Divisor in SetIconPosition and GetMinimapPosition, so a zero length gives an infinite or NaN
	/// ratio.
	/// </summary>
	private float _terrainLength;
	private float _terrainOffset;
	
	//Game Objects
	private TeamController _team;
	private AITeamController[] _enemyTeam;
	private GateTargetable _gate;
	
	private Transform _escorted;
	private Transform _boss;
	
	private TutorialArrow _arrow;
	
	//Auxiliary Data
	private int _currentSmallEnemy;
	/// <summary>
	/// The flags below change only on the transitions tested in Update, so each effect fires once
	/// per change.
	/// </summary>
	private bool _carryingObj;
	private bool _castleDestroyed;
	private bool _enemyDestroyed;
	private bool _showEnemiesPosition;
	
	//Auxiliary Fx
	private GameObject _escortFxInstance;
	private GameObject _carryFxInstance;
	private GameObject _finishFxInstance;
	
	public enum Icon
	{
		boss, castle, enemy, pulseEnemy, escort, finish, princess, tower, player
	}
	
	[System.Serializable]
	public class MinimapElement
	{
		public Icon _type;
		public GameObject _icon;
		
		public GameObject Icon
		{
			get
			{
				return _icon;
			}			
		}
		
		public Icon Type
		{
			get
			{
				return _type;
			}	
		}
	}
	
	private void Awake()
	{
		_line.transform.localScale = Vector3.zero;
	}
	
	/// <summary>
	/// Builds every icon hidden at scale zero. They appear only when PlayInAnimation runs. Until
	/// Init, all of Update's null checks fail and nothing moves.
	/// </summary>
	public void Init(TeamController team, IngameModeDescriptor igm)
	{
		_team = team;		
		
		// CreateIcon's third argument becomes the icon's z, so each icon kind sits at its own
		// depth.
		_playerIcon = CreateIcon(Icon.player, _startAnchor.position, -0.5f);	
		
		// Example: StartX 10 and EndX 110 give a length of 100 and an offset of 10.
		_terrainLength = igm.TerrainDescriptor.EndX - igm.TerrainDescriptor.StartX;
		_terrainOffset = igm.TerrainDescriptor.StartX;
		
		_gameMode = igm.mode;
		
		switch(_gameMode)
		{
		case IngameMode.Boss: // BOSS
			
			_bossIcon = CreateIcon(Icon.boss, _endAnchor.position, -0.2f);
			// The boss transform is taken from the first entry of the mode controller's enemy
			// list, so that list must be non-empty when Init runs.
			_boss = LevelManager.GetInstance().modeController.enemies[0].transform;
			_enemyDestroyed = false;
			
			break;
			
		case IngameMode.Carry: // CARRY
			
			_carryIcon = CreateIcon(Icon.princess, _endAnchor.position, -0.2f);
			_finishIcon = CreateIcon(Icon.finish, _startAnchor.position, -0.1f);
			
			_carryFxInstance = CreateFx(_carryIcon.gameObject, _warningFx);
			_finishFxInstance = CreateFx(_finishIcon.gameObject, _objectiveFx);
			
			// The arrow points at the finish icon and stays hidden until Update sees the hero
			// holding the carried object.
			_arrow = PopupUtil.CreateTutorialArrowGreen();
			_arrow.Setup(_finishIcon.gameObject.transform, new Vector2(0f, 0.064f), 0f, true, false);
			_arrow.Hide();
			_carryingObj = false;
			
			break;
			
		case IngameMode.Defense: // DEFENSE
			
			_enemyPulseIcon = new List<InOutAnimation>();
			
			// The bound i <= 5 creates six pulse icons.
			for(int i = 0; i <= 5; i++)
			{
				_enemyPulseIcon.Add(CreateIcon(Icon.pulseEnemy, _endAnchor.position, -0.3f));
			}
			
			LevelManager.GetInstance().modeController.EventEnemyGroupSpawned += EnemyGroupSpawned;
			
			break;
			
		case IngameMode.Escort: // ESCORT
			
			// A direct cast, so it throws if the mode controller is not an escort controller.
			IngameModeEscort curLevelMode = ((IngameModeEscort)LevelManager.GetInstance().modeController);
			
			_escorted = curLevelMode.EscortObject.CharController.transform;
			
			// Each hit on the escorted character flashes the escort warning effect through
			// EscortTakeDamage.
			curLevelMode.EscortObject.CharController.status.AddEventTakeDamage(EscortTakeDamage);
			
			_escortIcon = CreateIcon(Icon.escort, _startAnchor.position, -0.2f);
			_escortFxInstance = CreateFx(_escortIcon.gameObject, _warningFx);
			
			_finishIcon = CreateIcon(Icon.finish, _endAnchor.position, -0.1f);
			
			break;
			
		case IngameMode.HackAndSlash: // HACK AND SLASH
			
			_finishIcon = CreateIcon(Icon.finish, _endAnchor.position, -0.1f);
			
			_enemyPulseIcon = new List<InOutAnimation>();
			
			for(int i = 0; i <= 5; i++)
			{
				_enemyPulseIcon.Add(CreateIcon(Icon.pulseEnemy, _endAnchor.position, -0.3f));
			}
			
			break;
			
		case IngameMode.PVPCastle: // PVP_CASTLE
			
			IngameModePVPCastle curLevelModePVP = ((IngameModePVPCastle)LevelManager.GetInstance().modeController);
			
			// Wrapping the single AI team in an array lets Update's per-team loop handle PVP the
			// same way as Barbarian.
			_enemyTeam = new AITeamController[1]{curLevelModePVP.AiTeamController};
			_gate = curLevelModePVP.Gate;	
			
			_enemyIcon = new InOutAnimation[1];
			_enemyIcon[0] = CreateIcon(Icon.enemy, _endAnchor.position, -0.3f);
			_castleIcon = CreateIcon(Icon.castle, _endAnchor.position, -0.1f);
			
			// The castle icon is placed once from the gate's position and not moved afterwards.
			SetIconPosition(_castleIcon, _gate.GetModelPosition());
			
			_finishIcon = CreateIcon(Icon.finish, _endAnchor.position, -0.2f);
			_finishFxInstance = CreateFx(_finishIcon.gameObject, _objectiveFx);
			
			_castleDestroyed = false;
			_enemyDestroyed = false;
			
			break;
			
		case IngameMode.PVP: // PVP
			IngameModePVP pvpMode = (IngameModePVP)LevelManager.GetInstance().modeController;
			
			_enemyTeam = new AITeamController[1]{pvpMode.AiTeamController};
			
			_enemyIcon = new InOutAnimation[1];
			_enemyIcon[0] = CreateIcon(Icon.enemy, _endAnchor.position, -0.3f);
			_enemyDestroyed = false;
			break;
			
		case IngameMode.Barbarian:
			IngameModeBarbarian barbMode = (IngameModeBarbarian)LevelManager.GetInstance().modeController;
			// One enemy icon per barbarian team, at matching indices.
			_enemyTeam = barbMode._barbarianTeams.ToArray();
			_enemyIcon = new InOutAnimation[_enemyTeam.Length];
			
			for( int i = 0; i < _enemyTeam.Length; ++i )
			{
				_enemyIcon[i] = CreateIcon( Icon.enemy, _endAnchor.position, -0.3f  );
			}
			
			_enemyDestroyed = false;
			
			break;
		}		
	}
	
	private void Update()
	{
		if(_playerIcon != null)
		{
			SetIconPosition(_playerIcon, _team.CurrentTeamPos);
			
			// Distance in minimap units. For example, with the end anchor at x 5, the pulse
			// coroutine starts once the player icon reaches x 4.5.
			float minDistance = 0.5f;
			float playerMiniMapPos = GetMinimapPosition(_team.CurrentTeamPos).x;
			
			if(!_showEnemiesPosition)
			{
				if(playerMiniMapPos >= _endAnchor.position.x - minDistance)
				{
					// Never reset, so ShowEnemiesPosition is started at most once.
					_showEnemiesPosition = true;
					StartCoroutine(ShowEnemiesPosition(5));
				}
			}
			
		}
		
		if(_escortIcon != null && _escorted != null)
		{
			SetIconPosition(_escortIcon, _escorted.position);	
		}
		
		if(_carryIcon != null && ObjectToCarry.Instance)
		{
			SetIconPosition(_carryIcon, ObjectToCarry.Instance.transform.position);
			
			// Pickup edge: the finish icon and its effect appear and the arrow shows for 3
			// seconds. The drop edge below reverses this.
			if(ObjectToCarry.Instance.IsHeroHolding && !_carryingObj)
			{
				_finishFxInstance.animation.Play();
				_finishIcon.PlayInAnimation(0f);
				_carryingObj = true;
				_arrow.ShowWithTime(3f);
			}
			if(!ObjectToCarry.Instance.IsHeroHolding && _carryingObj)
			{
				_carryFxInstance.animation.Play();
				_finishIcon.PlayOutAnimation(0f);
				_carryingObj = false;
				_arrow.Hide();
			}
		}
		
		// Fires once, when the gate's life first reaches zero, to remove the castle icon.
		if(_finishIcon != null && _gameMode == IngameMode.PVPCastle && !_castleDestroyed && _gate.GetCurrentLife() <= 0)
		{
			_finishFxInstance.animation.Play();
			_castleIcon.PlayOutAnimation(0f);
			_castleDestroyed = true;
		}
		
		if(_enemyIcon != null && !_enemyDestroyed)
		{
			int aliveCount = 0;
			// Teams with living heroes move their icon. Dead teams play their icon out only while
			// it is still shown (InPlayed), so the out animation is not repeated.
			for(int i = 0; i < _enemyTeam.Length; i++)
			{
				if(_enemyTeam[i].AliveHeroesNumber() >= 1)
				{
					SetIconPosition(_enemyIcon[i], _enemyTeam[i].CurrentTeamPos);
					aliveCount++;
				}
				else if(_enemyIcon[i].InPlayed)
				{
					_enemyIcon[i].PlayOutAnimation(0);
				}
			}
			
			// When no team has living heroes, the flag locks in and this block stops running.
			_enemyDestroyed = aliveCount == 0;
		}
		
		if(_bossIcon != null)
		{
			if(!_enemyDestroyed)
			{
				SetIconPosition(_bossIcon, _boss.position);
			}
			
			// The boss counts as gone once the mode controller's enemy list is empty. Its icon
			// then stops following and plays out.
			if(!_enemyDestroyed && LevelManager.GetInstance().modeController.enemies.Count <= 0)
			{
				_enemyDestroyed = true;
				_bossIcon.PlayOutAnimation(0);	
			}
		}
	}
	
	/// <summary>
	/// Every delay seconds (never less than 0.5), finds the living enemy closest in x to the team,
	/// ignoring those 1000 or more away. If any living enemy is within 2 units, that round shows no
	/// pulse. Example: team at x 10 with enemies at 15 and 20 pulses at 15, but an enemy at 11
	/// cancels the round.
	/// </summary>
	IEnumerator ShowEnemiesPosition (float delay)
	{
		delay = Mathf.Max(delay, 0.5f);
		
		// The loop ends once the mode controller's enemy list is empty.
		while(LevelManager.GetInstance().modeController.enemies.Count >= 1)
		{
			float lastDistance = 1000;
			float minDistance = 2;
			Vector3 position = Vector3.zero;
			
			foreach (CharController enemy in LevelManager.GetInstance().modeController.enemies)
			{
				if(!enemy.IsDead())
				{
					float distance = Mathf.Abs(enemy.GetModelPosition().x - _team.CurrentTeamPos.x);
							
					if( distance >= minDistance )
					{
						if(distance < lastDistance)
						{
							lastDistance = distance;
							position = enemy.GetModelPosition();
						}
					}
					else
					{
						position = Vector3.zero;
						break;
					}
				}
			}
			
			// Vector3.zero serves as the marker for "nothing to show".
			if(position != Vector3.zero)
			{
				PlayAnimation(_enemyPulseIcon, position);
			}	
			
			yield return new WaitForSeconds(delay);
		}
		
		yield return null;
	}
	
	public void PlayInAnimation()
	{
		StartCoroutine(InAnimation());
	}
	
	/// <summary>
	/// Plays the line first, then after 1 second brings in the mode's icons in order with
	/// 0.5-second gaps. Defense shows only the player icon. Carry waits for the hero to pick up the
	/// object before showing the finish icon.
	/// </summary>
	IEnumerator InAnimation()
	{
		_line.PlayInAnimation();
		
		yield return new WaitForSeconds(1f);
		
		switch(_gameMode)
		{
		case IngameMode.Boss: // BOSS
			
			_playerIcon.PlayInAnimation();
			
			yield return new WaitForSeconds(0.5f);
			
			_bossIcon.PlayInAnimation();
			
			break;
			
		case IngameMode.Carry: // CARRY
			
			_playerIcon.PlayInAnimation();
			
			yield return new WaitForSeconds(0.5f);
			
			_carryIcon.PlayInAnimation();
			
			break;
			
		case IngameMode.Defense: // DEFENSE
			
			_playerIcon.PlayInAnimation();
			
			break;
			
		case IngameMode.Escort: // ESCORT
			
			_escortIcon.PlayInAnimation();
			
			yield return new WaitForSeconds(0.5f);
			
			_playerIcon.PlayInAnimation();
			
			yield return new WaitForSeconds(0.5f);
			
			_finishIcon.PlayInAnimation();
			
			break;
			
		case IngameMode.HackAndSlash: // HACK AND SLASH
			
			_playerIcon.PlayInAnimation();
			
			yield return new WaitForSeconds(0.5f);
			
			_finishIcon.PlayInAnimation();
			
			break;
			
		case IngameMode.PVPCastle: // PVP_CASTLE
			
			_playerIcon.PlayInAnimation();
			
			yield return new WaitForSeconds(0.5f);
			
			foreach(InOutAnimation icon in _enemyIcon)
			{
				icon.PlayInAnimation();
			}
			
			yield return new WaitForSeconds(0.5f);
			
			_castleIcon.PlayInAnimation();
			
			yield return new WaitForSeconds(0.5f);
			
			_finishIcon.PlayInAnimation();
			
			yield return new WaitForSeconds(0.5f);
			
			break;
			
		case IngameMode.PVP:
		case IngameMode.Barbarian:
			_playerIcon.PlayInAnimation();
			
			yield return new WaitForSeconds(0.5f);
			
			foreach(InOutAnimation icon in _enemyIcon)
			{
				icon.PlayInAnimation();
			}
			break;
		}
	}
	
	// OUT TRANSITION
	
	public void PlayOutAnimation()
	{
		StartCoroutine(OutAnimation());
	}
	
	private IEnumerator OutAnimation()
	{
		PlayIconAnimation(_playerIcon, false);
		
		yield return new WaitForSeconds(0.25f);
		
		PlayIconAnimation(_escortIcon, false);
		PlayIconAnimation(_carryIcon, false);
		PlayIconAnimation(_castleIcon, false);
		PlayIconAnimation(_bossIcon, false);	
		
		// Enemy icons that already played out when all enemies died are not played out again.
		if(!_enemyDestroyed && _enemyIcon != null)
		{
			foreach(InOutAnimation icon in _enemyIcon)
			{
				PlayIconAnimation(icon, false);
			}
		}
		
		if(!_castleDestroyed)
		{
			PlayIconAnimation(_castleIcon, false);
		}
		
		// In Carry, the finish icon is only on screen while the object is carried, so it is played
		// out only then.
		if(_gameMode != IngameMode.Carry || _carryingObj)
		{
			PlayIconAnimation(_finishIcon, false);
		}
		
		if(_arrow)
		{
			_arrow.Hide();
		}
		
		yield return new WaitForSeconds(0.2f);
		
		PlayIconAnimation(_line, false);
	}
	
	private void PlayIconAnimation(InOutAnimation obj, bool inAnimation)
	{
		if(obj != null)
		{
			if(inAnimation)
			{
				obj.PlayInAnimation();
			}
			else
			{
				obj.PlayOutAnimation();
			}
		}
	}
	
	// HANDLER
	private void EscortTakeDamage (float damage) 
	{
		// Only starts the flash when it is idle, so rapid hits do not keep restarting it.
		if(_escortFxInstance != null && !_escortFxInstance.animation.isPlaying)
		{
			_escortFxInstance.animation.Play();
		}
	}
	
	private void EnemyGroupSpawned(float xPos)
	{
		// Only x is used, because SetIconPosition reads just the x of the position it is given.
		PlayAnimation(_enemyPulseIcon, new Vector3(xPos, 0, 0));
	}
	
	/// <summary>
	/// Starts the first pooled icon whose animation is idle. If all are busy, the request is
	/// dropped.
	/// </summary>
	public void PlayAnimation(List<InOutAnimation> iconList, Vector3 position)
	{
		if(iconList != null)
		{
			foreach(InOutAnimation icon in iconList)
			{
				if(!icon.animation.isPlaying)
				{
					SetIconPosition(icon, position);
					icon.animation.Play();
					break;
				}
			}
		}
	}

	// AUXILIAR METHODS
	public GameObject CreateFx(GameObject owner, GameObject fx)
	{
		GameObject instance = (GameObject) Instantiate(fx);
		instance.transform.parent = owner.transform;
		// Offsets the effect 0.1 on local z relative to its owner icon.
		instance.transform.localPosition = new Vector3(0, 0, 0.1f);
		instance.transform.localScale = Vector3.one;
		
		return instance;
	}
	
	/// <summary>
	/// Requires a matching entry in _minimapElements. Without one, instance stays null and the
	/// scale line throws. Icons start at zero scale so they are invisible until their in-animation.
	/// </summary>
	private InOutAnimation CreateIcon(Icon type, Vector3 position, float layer = -0.1f)
	{
		GameObject instance = null;
		
		foreach(MinimapElement element in _minimapElements)
		{
			if(element.Type == type)
			{
				
				instance = (GameObject) Instantiate( element.Icon );
				instance.transform.parent = gameObject.transform;
				position.z = layer;
				instance.transform.position = position;
				
				break;
			}
		}
		
		instance.transform.localScale = Vector3.zero;
		
		return instance.GetComponent<InOutAnimation>();
	}
	
	private void SetIconPosition(InOutAnimation go, Vector3 worldPosition)
	{	
		// Example: offset 10, length 100 and world x 60 give a ratio of 0.5, which puts the icon
		// midway between the anchors. Mathf.Lerp clamps the ratio to 0..1, so positions beyond the
		// terrain pin to an anchor.
		float currentPosOffset = worldPosition.x - _terrainOffset;

		float terrainRatio = currentPosOffset / _terrainLength;	
		
		Vector3 iconPosition = go.transform.position;
		
		iconPosition.x = Mathf.Lerp(_startAnchor.position.x, _endAnchor.position.x, terrainRatio);
		
		// A zero terrain length with a position at the offset gives 0/0, which is NaN. The icon is
		// then left where it was. Only x is ever changed.
		if(!float.IsNaN(iconPosition.x))
		{
			go.transform.position = iconPosition;
		}
	}
	
	private Vector3 GetMinimapPosition(Vector3 worldPosition)
	{
		float currentPosOffset = worldPosition.x - _terrainOffset;
		
		float terrainRatio = currentPosOffset / _terrainLength;	
		
		// Uses the same mapping as SetIconPosition but takes y and z from the end anchor, and
		// returns Vector3.zero for a NaN result.
		Vector3 minimapPosition = _endAnchor.transform.position;
		
		minimapPosition.x = Mathf.Lerp(_startAnchor.position.x, _endAnchor.position.x, terrainRatio);
		
		if(!float.IsNaN(minimapPosition.x))
		{
			return minimapPosition;
		}
		
		return Vector3.zero;
	}
}
