/*
 * Represents the player's hero group on the world map. Create builds a rotated holder,
 * instantiates the group prefab under it and creates a hero model, shadow and bar for each
 * non-empty slot. MoveTo sets a target, and each frame Update moves the group toward it at a
 * research-scaled speed and writes the position to the map cache. Separately, the position is
 * queued as a request every 15 seconds. Fast travel jumps to a point short of the target.
 */
using System;
using UnityEngine;

public class PlayerGroupInMap : MonoBehaviour
{
	private const float _broadcastPeriod = 15f;
	private const float _baseSpeed = 0.8f * 2f;

	public PackedSprite _simplifiedShadow;
	public PackedSprite _glow;
	public Transform _heroAnchor;
	public Transform[] _heroAnchorList;
	public Transform _barAnchor;
	public Transform[] _barAnchorList;
	private TeamInformation _teamInfo;
	private Vector2 _currentPosition;
	private Vector2 _targetPosition;
	private bool _moving;
	private float _speed;
	private float _timeOfLastPositionBroadcast;


	public Vector2 CurrentPosition
	{
		get { return _currentPosition; }
	}

	public Vector2 TargetPosition
	{
		get { return _targetPosition; }
	}

	public Action<Vector2> EventPlayerGroupTargetChanged;

	public static PlayerGroupInMap Create(TeamInformation teamInfo, Vector2 position)
	{
		GameObject playerGroupHolder = new GameObject("PlayerGroupHolder");
		playerGroupHolder.transform.position = Vector3.zero;
		playerGroupHolder.transform.rotation = Quaternion.Euler(90,0,0);

		PlayerGroupInMap playerGroup =
			UnityEngine.Object.Instantiate(MapPrefabBank.Instance.playerGroup) as PlayerGroupInMap;

		playerGroup.transform.parent = playerGroupHolder.transform;

		playerGroup.Init(teamInfo, position);

		return playerGroup;
	}

	private GameObject[] _heroes;
	private WorldMapHeroBar[] _heroBar;
	private int _teamLenght;

	private void Init(TeamInformation teamInfo, Vector2 position)
	{
		_currentPosition = position;
		UpperLayerObject.PositionObject(transform, _currentPosition.x, _currentPosition.y);

		_moving = false;
		_timeOfLastPositionBroadcast = Time.time;

		SchemaTBTable.UpgradeableConsts upgradableWorldMapSpeed = TBTable.Info.WarmasterResearches.GetResearch(CacheHomeCastle.GetResearchSpecificInfos().worldMapSpeed.current);
		SchemaTBTableResearches.SchemaWorldMapSpeed worldMapSpeed = upgradableWorldMapSpeed as SchemaTBTableResearches.SchemaWorldMapSpeed;
		// Speed is the base of 1.6 units per second scaled by the research's increasePercentage; a
		// factor of 1.25 gives 2 units per second.
		_speed = _baseSpeed * worldMapSpeed.increasePercentage;
		_teamLenght = teamInfo.GetTeamLength();
		_heroes = new GameObject[_teamLenght];
		_heroBar = new WorldMapHeroBar[_teamLenght];

		int i = 0;
		foreach (CharInformation heroInfo in teamInfo.chars)
		{
			// Empty slots are skipped without advancing i, so heroes fill the first entries of
			// arrays sized by GetTeamLength.
			if (heroInfo == null) continue;

			_heroes[i] = PrefabBankChar.Instance.CreateHeroModel(heroInfo, 1);
			PackedSprite shadow = UnityEngine.Object.Instantiate(_simplifiedShadow) as PackedSprite;

			// A single hero uses the central hero and bar anchors. Larger teams use the anchor
			// lists by position, which need one entry per hero.
			if(_teamLenght == 1)
			{
				_heroes[i].transform.parent = _heroAnchor;
				_heroAnchor.localScale = new Vector3(1.5f,1.5f,1.5f);
				_heroBar[i] = UnityEngine.Object.Instantiate(MapPrefabBank.Instance.heroBar) as WorldMapHeroBar;
				_heroBar[i].transform.parent = _barAnchor.transform;
				shadow.transform.parent = _heroAnchor;
			}
			else
			{
				_heroes[i].transform.parent = _heroAnchorList[i];
				_heroAnchorList[i].localScale = new Vector3(1.5f,1.5f,1.5f);
				_heroBar[i] = UnityEngine.Object.Instantiate(MapPrefabBank.Instance.heroBar) as WorldMapHeroBar;
				_heroBar[i].transform.parent = _barAnchorList[i];
				shadow.transform.parent = _heroAnchorList[i];
			}

			_heroes[i].transform.localPosition = Vector3.zero;
			_heroes[i].transform.localRotation = Quaternion.identity;
			_heroes[i].transform.localScale = Vector3.one;

			shadow.transform.localPosition = new Vector3(0f,0f,0.5f);
			shadow.transform.localRotation = Quaternion.identity;
			shadow.transform.localScale = new Vector3(3f,3f,3f);

			float offsetY = 0.35f;
			// Bars sit higher for a team of three: 0.5 instead of 0.35.
			if(_teamLenght == 3) offsetY = 0.5f;
			_heroBar[i].transform.localPosition = new Vector3(0f,offsetY,0f);
			_heroBar[i].transform.localRotation = Quaternion.identity;
			_heroBar[i].transform.localScale = Vector3.one;
			_heroBar[i].Init(heroInfo.charType);

			i++;
		}
		// Leaves the group stationary and idle after setup.
		Stop();
	}

	public void MoveTo(Vector2 position)
	{
		_targetPosition = position;
		_moving = true;

		// Facing is chosen from the sum of the x and y deltas. From (0,0) to (3,-1) the sum is 2,
		// so the heroes face right; a sum of 0 faces left.
		bool right = ((_targetPosition.x - _currentPosition.x) + (_targetPosition.y - _currentPosition.y) > 0f);
		PlayAnimation("walk");
		if(_teamLenght == 1)
		{
			FlipTransform(_heroAnchor,right);
		}
		else
		{
			foreach(Transform anchor in _heroAnchorList)
			{
				FlipTransform(anchor,right);
			}
		}
		
		if (EventPlayerGroupTargetChanged != null)
		{
			EventPlayerGroupTargetChanged(_targetPosition);
		}
	}

	private void FlipTransform(Transform obj, bool right)
	{
		if(right)
		{
			// Flipping changes only the sign of x and keeps the 1.5 scale set in Init.
			obj.localScale = new Vector3(1.5f,1.5f,1.5f);
		}
		else
		{
			obj.localScale = new Vector3(-1.5f,1.5f,1.5f);
		}
	}

	public void PlayAnimation(string animName)
	{
		if(_teamLenght == 1)
		{
			// A single hero switches to the looping clip at once; larger groups cross-fade and
			// skip empty entries.
			_heroes[0].GetComponentInChildren<Animation>()[animName].wrapMode = WrapMode.Loop;
			_heroes[0].GetComponentInChildren<Animation>().Play(animName);
		}
		else
		{
			foreach(GameObject hero in _heroes)
			{
				if(hero == null) continue;

				hero.GetComponentInChildren<Animation>()[animName].wrapMode = WrapMode.Loop;
				hero.GetComponentInChildren<Animation>().CrossFade(animName);
			}
		}
	}

	public void Stop()
	{
		_moving = false;
		PlayAnimation("idle");
	}

	public float GetTravelDuration()
	{
		if (_moving)
		{
			// Returns the remaining time at the current speed, or 0 while idle.
			float distance = Vector2.Distance(_currentPosition, _targetPosition);
			return distance/_speed;
		}

		return 0f;
	}

	public void SetGlowColor(Color color)
	{
		_glow.Color = new Color(color.r, color.g, color.b, 1.0f);
	}

	public void ShowLifeBars()
	{
		foreach(WorldMapHeroBar heroBar in _heroBar)
		{
			heroBar.ShowLifeBar();
		}
	}

	public void FastTravelToTargetPosition()
	{
		_currentPosition = GetFinalFastTravelPosition();
		CacheMap.UpdateGroupPosition(_currentPosition.x, _currentPosition.y);
	}

	public Vector2 GetFinalFastTravelPosition()
	{
		// Stops 5 units short of the target: at a distance of 12 the group moves 7 units. Only
		// _currentPosition and the map cache are changed by FastTravelToTargetPosition.
		float distance = Vector2.Distance(_targetPosition, _currentPosition) - 5f;
		return Vector2.MoveTowards(_currentPosition, _targetPosition, distance);
	}

	private void Update()
	{
		if (_moving)
		{
			_currentPosition = Vector2.MoveTowards(_currentPosition, _targetPosition, _speed*Time.deltaTime);
			UpperLayerObject.PositionObject(transform, _currentPosition.x, _currentPosition.y);
			// Movement ends once the group is within 0.001 units of the target, which also stops
			// the per-frame cache updates.
			_moving = Vector2.Distance(_targetPosition, _currentPosition) > 0.001f;
			CacheMap.UpdateGroupPosition(_currentPosition.x, _currentPosition.y);

			if (!_moving)
			{
				PlayAnimation("idle");
			}
		}

		// The broadcast runs whether or not the group is moving, and BroadcastPosition resets the
		// timer.
		if(_timeOfLastPositionBroadcast + _broadcastPeriod < Time.time)
		{
			BroadcastPosition();
		}
	}

	private void BroadcastPosition()
	{
		SendGroupPositionRequest request = new SendGroupPositionRequest(_currentPosition.x, _currentPosition.y);
		RequestQueue.Instance.Add(request);
		_timeOfLastPositionBroadcast = Time.time;
	}

	public bool IsMoving()
	{
		return _moving;
	}

	public bool IsMovingTowardsAround(Vector2 worldPos)
	{
		// True only while the group is moving to a target within 2 units of worldPos.
		return IsMoving() && Vector2.Distance(_targetPosition, worldPos) < 2f;
	}
}
