/*
 * A map button that shows either a quest or an enemy castle target, instantiating the icon prefab
 * from QuestData for the target's mode and setting the title. A tap not preceded by a drag raises
 * EventFocusQuest or EventFocusEnemyCastle after logging that the battle was started by a
 * suggestion. Each frame a quest target is checked against the quadrant cache and dropped, with a
 * HUD refresh, once its tile no longer holds that quest. SetTravelDuration and DisableDurationBar
 * switch between the title and a countdown progress bar.
 */
using System;
using UnityEngine;
using Privetor.Zombie;
using Privetor.Zombie.Client;

public class WorldMapQuestButton : MonoBehaviour
{
    public IngameMode IGM { get; set; }
	private GameObject _iconInstance;

	public QuestData _questData;
	public SpriteText _titleLabel;
	public ProgressBar _progressBar;

	public System.Action<UpperTileInfoQuest> EventFocusQuest;
	public System.Action<string, IntVector2, string> EventFocusEnemyCastle;

	private UpperTileInfoQuest _quest;
	/// <summary>
	/// Empty string means no enemy target. Neither Setup resets the other target's fields; where
	/// both are set, _quest takes priority in Id, Position and taps.
	/// </summary>
	private string _enemyId = string.Empty;
	private IntVector2 _enemyPosition;
	private string _defaultTitle;
	private bool _showTravelDuration;
	private float _totalTravelDuration;
	
	/// <summary>
	/// Set by a pointer MOVE and cleared by PRESS, so a release after a drag is ignored.
	/// </summary>
	private bool _moved = false;

	public bool IsPvP 
    {
        get { return _enemyId != string.Empty; }
    }

    public UpperTileInfoQuest Quest
    {
        get { return _quest; }
    }

    public string Id 
    {
        get { return _quest != null ? _quest.Id : _enemyId; }
    }

    public IntVector2 Position 
    {
        // Null when neither target is set.
        get { return _quest != null ? _quest.Position : _enemyId != string.Empty ? _enemyPosition : null; }
    }

	public void Awake()
	{
		gameObject.GetComponent<UIButton>().AddInputDelegate(OnButtonDown);
	}
	
	/// <summary>
	/// Sets an enemy castle target; icon and title come from the PVPCastle type data, and nothing
	/// visual changes if that data is missing.
	/// </summary>
	public void Setup( string enemyId, IntVector2 enemyPosition, bool worldSpace = false)
    {
        _enemyId = enemyId;
        _enemyPosition = enemyPosition;
	
		IGM = IngameMode.PVPCastle;
		
		QuestData.QuestTypeData data = _questData.GetData(IngameMode.PVPCastle);
		if (data != null)
		{
			if (_iconInstance != null)
			{
				// Destroys the previous icon so repeated Setup calls keep a single child icon.
				Destroy(_iconInstance);
			}
			_iconInstance = Instantiate(data.Icon) as GameObject;
			_iconInstance.transform.parent = gameObject.transform;
			_iconInstance.transform.localPosition = Vector3.zero;
			_iconInstance.transform.localScale = Vector3.one;
			
			_iconInstance.renderer.enabled = true; // appear only after we know it's the right one
			
			if (worldSpace)
			{
				_iconInstance.transform.localScale = Vector3.one;
				_iconInstance.transform.localRotation = Quaternion.identity;
				// For world-space use the icon gets identity rotation and the Default layer
				// instead of the prefab's layer.
				_iconInstance.layer = LayerMask.NameToLayer("Default");
			}
			
			_titleLabel.Text = data.Title;
			_titleLabel.enabled = true;             // appear at the end, avoid jumping special effects
		}
	}

	public void Setup(UpperTileInfoQuest quest, bool worldSpace = false)
	{
		// A null quest leaves the button unchanged.
		if (quest != null)
		{
			gameObject.SetActiveRecursively(true);
			_quest = quest;
			IGM = _quest.Mode;
			
			QuestData.QuestTypeData data = _questData.GetData(_quest.Mode);
			if (data != null)
			{
				if (_iconInstance != null)
				{
					Destroy(_iconInstance);
				}
				_iconInstance = Instantiate(data.Icon) as GameObject;
				_iconInstance.transform.parent = gameObject.transform;
				_iconInstance.transform.localPosition = Vector3.zero;
				_iconInstance.transform.localScale = Vector3.one;
				
				_iconInstance.renderer.enabled = true; // appear only after we know it's the right one
				
				if (worldSpace)
				{
					_iconInstance.transform.localScale = Vector3.one;
					_iconInstance.transform.localRotation = Quaternion.identity;
					_iconInstance.layer = LayerMask.NameToLayer("Default");
				}
			}
			// The quest title comes from stage data, not from the mode's type data as in the enemy
			// Setup.
			QuestData.StageTypeData stageData = _questData.GetStageData(_quest.Stage);
			if (stageData != null)
			{
				_titleLabel.Text = stageData.Title;
				_titleLabel.enabled = true;             // appear at the end, avoid jumping special effects
			}
		}
	}
	
	private void Update()
	{
		if (_quest != null) // valid starting quest and not waiting to load quests
		{
			// A null tile or one with a different id clears _quest, so the HUD refresh fires once
			// and later frames skip the check.
			var contents = MapController.Instance.QuadrantCache.GetContentsAtWorldXY(_quest.Position, false);
			if (contents == null || contents.info.id != _quest.Id) // if the quad has finished loading and there isn't what we expect, it's been taken over!
			{
				_quest = null;
				
				MapController.Instance._hud.TriggerRefreshQuestSuggestion();
			}
		}
	}
	
	public void SetTravelDuration(float duration)
	{
		// The first call fixes the total, e.g. 30 s; a later call with 12 s remaining shows 18 s
		// elapsed.
		if (!_showTravelDuration) // first time in
		{
            _showTravelDuration = true;
			_progressBar.Setup(0, duration);
			_totalTravelDuration = duration;
			
			if (_iconInstance != null)
			{
				_iconInstance.renderer.enabled = true;
			}
		}
		else
		{
			float elapsed = _totalTravelDuration - duration;
			_progressBar.SetCurrent(elapsed, duration, "s");
		}
		_titleLabel.renderer.enabled = false;
	}
	
	public void DisableDurationBar()
	{
		_titleLabel.renderer.enabled = true;
		_progressBar.SetVisible(false);
		// Resetting the flag makes the next SetTravelDuration start a new total.
		_showTravelDuration = false;
	}

    public void SetVisible(bool visible)
    {
        if (!visible)
        {
            // Hiding also drops the duration bar; showing does not bring it back.
            DisableDurationBar();
        }

        if (_iconInstance != null)
        {
            _iconInstance.renderer.enabled = visible;
        }

        _titleLabel.renderer.enabled = visible;
    }
	
	/// <summary>
	/// After a drag every event except PRESS and MOVE is swallowed; _moved resets only on the next
	/// PRESS.
	/// </summary>
	public void OnButtonDown(ref POINTER_INFO inf)
	{
		if (inf.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			_moved = false;
		}
		else if (inf.evt == POINTER_INFO.INPUT_EVENT.MOVE)
		{
			_moved = true;
		}
        else if (_moved)
        {
            // Do nothing
        }
		else if( inf.evt == POINTER_INFO.INPUT_EVENT.TAP ||
            inf.evt == POINTER_INFO.INPUT_EVENT.NO_MOVEMENT )
		{
			if( _quest != null )
			{
                if (EventFocusQuest != null)
                {
                    // Logging happens only when a listener exists, right before it is invoked.
                    AnalyticsManager.Instance.Logger.SetBattleStartParameters(AnalyticsLogger.BattleStartedBy.Suggestion);
                    EventFocusQuest(_quest);
                }
			}
            else if (_enemyId != string.Empty)
            {
                if (EventFocusEnemyCastle != null)
                {
                    AnalyticsManager.Instance.Logger.SetBattleStartParameters(AnalyticsLogger.BattleStartedBy.Suggestion);
                    // Passes null as the third argument, where WorldMapQuestUI passes the HUD's
                    // revenge id.
                    EventFocusEnemyCastle(_enemyId, _enemyPosition, null);
                }
            }
		}
	}
}
