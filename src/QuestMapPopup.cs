/*
 * Init fills the popup from the quest's mode and level, wires its buttons and marks the quest as
 * the map's selected one. From then on, Update keeps the popup over the quest's tile on each
 * frame. Entering raises EventQuestTravelStarted, then has the map controller start the quest.
 * Closing clears the selection instead, and OnDestroy raises EventPopupClosed on both paths.
 */
using System;
using UnityEngine;

/// <summary>
/// Popup over a selected quest showing its mode and level, with a button that marches the team to
/// it and starts it. Entering and closing destroy the popup.
/// </summary>
public class QuestMapPopup : MonoBehaviour
{
	public Transform _questIcon;
	public SpriteText _questTitleLabel;
	public SpriteText _questDescriptionLabel;
	public SpriteText _questLevelLabel;
	public PackedSprite _topBar;
	public UIButton _enterQuestButton;
	public GameObject _enterQuestButtonVisual;
	public UIButton _closePopupButton;
	public GameObject _missionIndicator;
	public QuestData _questData;
	public InOutAnimation _inOutAnimation;

	public Action<UpperTileInfoQuest> EventQuestTravelStarted;
	public Action EventPopupClosed;

	private Vector3 _positionToFollow;
	private UpperTileInfoQuest _info;
	private MapController _mapController;
	/// <summary>
	/// Until Init sets the position to follow, Update leaves the popup where it is.
	/// </summary>
	private bool _initComplete = false;

	public UpperTileInfoQuest Info
	{
		get { return _info; }
	}

	public void Init(MapController mapController, Vector3 tilePosition, UpperTileInfoQuest info)
	{
		_inOutAnimation.SampleInAnimationStart();
		_inOutAnimation.PlayInAnimation();

		_mapController = mapController;
		_info = info;
		_positionToFollow = tilePosition;

		QuestData.QuestTypeData questData = _questData.GetData(info.Mode);
		_questTitleLabel.Text = questData.Title;
		_questDescriptionLabel.Text = questData.Description;
		_questLevelLabel.Text = info.Level.ToString();
		_topBar.Color = questData.Color;

		GameObject icon = Instantiate(questData.Icon) as GameObject;
		icon.transform.parent = _questIcon;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = Vector3.one * 0.7f;

		_missionIndicator.SetActiveRecursively(CacheMission.GetMission(info) != null);

		// The buttons find these methods by name, so renaming EnterQuest or ClosePopup means
		// changing these strings too.
		_enterQuestButton.scriptWithMethodToInvoke = this;
		_enterQuestButton.methodToInvoke = "EnterQuest";
		_closePopupButton.scriptWithMethodToInvoke = this;
		_closePopupButton.methodToInvoke = "ClosePopup";

		MapController.Instance.SelectedQuestId = info.Id;
		_initComplete = true;

		// Places the popup at once rather than waiting for the next frame's Update.
		Update();
	}

	private void Update()
	{
		if (_initComplete)
			GUICamera.Instance.PositionHUDBasedOnWorldPosition(gameObject, _positionToFollow, false);
	}

	private void EnterQuest()
	{
		if (EventQuestTravelStarted != null)
			EventQuestTravelStarted(_info);
		// The selected quest id stays set here, unlike in ClosePopup.
		_mapController.StartQuest(_info);
		Destroy(gameObject);
	}

	private void ClosePopup()
	{
		MapController.Instance.SelectedQuestId = string.Empty;
		Destroy(gameObject);
	}

	private void OnDestroy()
	{
		// Also raised after EnterQuest, so listeners get both events when the quest is entered.
		if (EventPopupClosed != null)
			EventPopupClosed();
	}
}
