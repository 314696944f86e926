/*
 * A panel showing one travel target, either a quest or an enemy castle, with an icon frame named
 * after the mode and a title from QuestData; a tap raises the matching focus event.
 */
using System;
using UnityEngine;

public class WorldMapQuestUI : MonoBehaviour
{
	public UIButton _button;
	public PackedSprite _icon;
	public SpriteText _titleLabel;

	public QuestData _questData;

	public System.Action<UpperTileInfoQuest> EventFocusQuest;
	public System.Action<string, IntVector2, string> EventFocusEnemyCastle;

	private UpperTileInfoQuest _quest;
	private string _enemyCastleId;
	private IntVector2 _enemyCastlePosition;

	public void Awake()
	{
		_button.AddInputDelegate(OnGotoTargetPressed);
	}

	public void Setup(UpperTileInfoQuest quest)
	{
		// Clearing first makes the two Setup overloads exclusive, so the tap handler sees only the
		// latest target.
		ClearData();
		
		_quest = quest;
		_icon.SetFrame(_quest.Mode.ToString(), 0);
		
		QuestData.StageTypeData data = _questData.GetStageData(_quest.Stage);
		if(data != null)
		{
			_titleLabel.Text = data.Title;
		}
	}

	public void Setup(string enemyCastleId, IntVector2 enemyCastlePosition)
	{
		ClearData();

		_enemyCastleId = enemyCastleId;
		_enemyCastlePosition = enemyCastlePosition;
		_icon.SetFrame(IngameMode.PVPCastle.ToString(), 0);
		
		QuestData.QuestTypeData data = _questData.GetData(IngameMode.PVPCastle);
		if(data != null)
		{
			_titleLabel.Text = data.Title;
		}
	}

	private void ClearData()
	{
		_quest = null;
		_enemyCastleId = string.Empty;
		_enemyCastlePosition = new IntVector2();
	}

	public void OnGotoTargetPressed(ref POINTER_INFO inf)
	{
		// Any NO_MOVEMENT or TAP triggers; there is no drag tracking here.
		if (inf.evt == POINTER_INFO.INPUT_EVENT.NO_MOVEMENT || inf.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (_quest != null)
			{
				if( EventFocusQuest != null)
				{
					EventFocusQuest(_quest);
				}
			}
			else if (!string.IsNullOrEmpty(_enemyCastleId))
			{
				if (EventFocusEnemyCastle != null)
				{
					// The HUD's revenge id is read at tap time and passed along with the castle.
					EventFocusEnemyCastle(_enemyCastleId, _enemyCastlePosition, WorldMapHUD.Instance.RevengeId);
				}
			}			
		}
	}
}
