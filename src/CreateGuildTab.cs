/*
 * Runs the guild-creation tab: it takes a name from a text field and a crest from a popup, checks
 * them with the player's level and silver, and asks GuildManager to create the guild. ValidateInfo
 * keeps the shared _isValid flag current at startup, on each edit, on Show and on each
 * create-button event. IsProcessingRequest locks the create button while a request runs. Init must
 * supply the controller first, since the crest popup and the create button both use it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreateGuildTab : MonoBehaviour
{
	public UITextField _guildNameTextField;
	public UIButton _guildCrestButton;
	public UIButton _createButton;
	public SpriteText _priceLabel;

	public GuildCrest _guildCrest;
	public Transform _guildCrestPopupAnchor;
	public GuildCrestPopupController _guildCrestPopupPrefab;
	GuildCrestPopupController _guildCrestPopup;

	public GameObject _nameErrorFeedback;
	/// <summary>
	/// Deadline for the name error indicator; Update hides it once Time.time passes this, so 0
	/// hides it on the next frame.
	/// </summary>
	float _lastNameErrorFeedbackTime = 0;

	public GameObject _crestErrorFeedback;
	float _lastCrestErrorFeedbackTime = 0;

	public bool IsProcessingRequest { get; protected set; }

	/// <summary>
	/// Earliest time for the next blocked-press message, which limits those messages to one per
	/// second.
	/// </summary>
	float _lastFeedbackTime = 0;

	NoGuildPopupController _controller;

	/// <summary>
	/// Read once in Awake; HasSilver compares against this value.
	/// </summary>
	int _playerSilverCount = 0;

	bool _isValid;

	public void Init(NoGuildPopupController controller)
	{
		this._controller = controller;
	}

	void Awake()
	{
		IsProcessingRequest = false;

		_playerSilverCount = CacheTeamInfo.GetBankBalance(Currency.Silver);
		// When the balance is below the guild cost, Color.red is inserted before the amount in the
		// price text.
		if(_playerSilverCount < TBTable.Info.Guild.Constants.guildCostInSilver)
		{
			_priceLabel.Text = "}" + Color.red.ToString() + TBTable.Info.Guild.Constants.guildCostInSilver.ToString();
		}
		else
		{
			_priceLabel.Text = "}" + TBTable.Info.Guild.Constants.guildCostInSilver.ToString();
		}

		_guildNameTextField.SetValidationDelegate(ValidationText);
		_guildNameTextField.maxLength = TBTable.Info.Guild.Constants.maxNameGuildLength;
		_guildCrestButton.scriptWithMethodToInvoke = this;
		_guildCrestButton.methodToInvoke = "OnCrestCustomizeClicked";

		// Created once and kept hidden until the crest button is clicked; its close callback
		// applies the chosen crest.
		_guildCrestPopup = Instantiate(_guildCrestPopupPrefab) as GuildCrestPopupController;
		Hierarchy.ParentToAndResetLocals(_guildCrestPopup.transform, _guildCrestPopupAnchor);
		_guildCrestPopup.Hide();
		_guildCrestPopup.EventOnPopupClosed = OnGuildCrestPopupClosed;

		_guildCrest.Hide();

		_createButton.SetInputDelegate(OnCreateGuild);

		// An empty name fails, so _isValid starts false.
		ValidateInfo(string.Empty);

		_nameErrorFeedback.SetActiveRecursively(false);
		_crestErrorFeedback.SetActiveRecursively(false);
	}

	void Update()
	{
		// While a request runs, the button is forced to state index 3; otherwise it keeps its
		// control state, and every layer follows the result.
		int index = _createButton.GetStateIndex(_createButton.controlState.ToString());
		_createButton.SetState(IsProcessingRequest == false ? index : 3);
		foreach (SpriteRoot layer in _createButton.layers)
		{
			layer.SetState(_createButton.CurAnimIndex);
		}

		if (Time.time > _lastNameErrorFeedbackTime)
		{
			_lastNameErrorFeedbackTime = 0;
			_nameErrorFeedback.SetActiveRecursively(false);
		}

		if (Time.time > _lastCrestErrorFeedbackTime)
		{
			_lastCrestErrorFeedbackTime = 0;
			_crestErrorFeedback.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Called on each edit: it revalidates with the trimmed text and returns that text as the
	/// field's new content.
	/// </summary>
	string ValidationText(UITextField field, string text, ref int insertionPoint)
	{
		string resultText = text.Trim();
		ValidateInfo(resultText);
		return resultText;
	}

	void OnGuildCrestPopupClosed(int crestIndexBG, int crestIndexSymbol, int crestColorIndex)
	{
		_guildCrest.Setup(crestIndexBG, crestIndexSymbol, crestColorIndex);

		// Hides the renderer of the crest's parent and restores the invite list that was hidden
		// when the popup opened.
		_guildCrest.transform.parent.renderer.enabled = false;
		_controller._inviteList.gameObject.SetActiveRecursively(true);
	}

	void OnCrestCustomizeClicked()
	{
		// A negative index means no crest has been picked yet, so the popup opens on 0,0,0.
		if(IsCrestValid() == false)
		{
			_guildCrest.Setup(0,0,0);
		}

		_guildCrestPopup.Show(_guildCrest.BackgroundIndex, _guildCrest.SymbolIndex, _guildCrest.ColorIndex);
		_controller._inviteList.gameObject.SetActiveRecursively(false);
	}

	bool _moved = false;
	/// <summary>
	/// A press clears _moved and a move sets it, so only a release or tap with no movement since
	/// the press acts. Nothing happens while the controller is busy.
	/// </summary>
	void OnCreateGuild(ref POINTER_INFO info)
	{
		if (_controller.IsProcessingRequest)
		{
			return;
		}

		ValidateInfo(_guildNameTextField.Text);

		if (info.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			_moved = false;
		}
		else if (info.evt == POINTER_INFO.INPUT_EVENT.MOVE)
		{
			_moved = true;
		}
		else if (_moved == false)
		{
			if (info.evt == POINTER_INFO.INPUT_EVENT.RELEASE || info.evt == POINTER_INFO.INPUT_EVENT.TAP)
			{
				if (_isValid == false)
				{
					// Only the first failing check is reported, in the order silver, level, name,
					// crest: the first two float a red label over the button, and the last two
					// show their indicator for 3 seconds.
					if (Time.time > _lastFeedbackTime)
					{
						_lastFeedbackTime = Time.time + 1;
						string error = string.Empty;
						if(HasSilver() == false)
						{
							error = "Not Enough Silver!";
						}
						else if(HasMinLevel() == false)
						{
							error = "Need Min Player " + TBTable.Info.Guild.Constants.minLevelGuildLeader + " Level!";
						}
						else if (IsNameValid(_guildNameTextField.Text) == false)
						{
							_nameErrorFeedback.SetActiveRecursively(true);
							_lastNameErrorFeedbackTime = Time.time + 3;
						}
						else if (IsCrestValid() == false)
						{
							_crestErrorFeedback.SetActiveRecursively(true);
							_lastCrestErrorFeedbackTime = Time.time + 3;
						}

						if(string.IsNullOrEmpty(error) == false)
						{
							FeedbackLabel label = FeedbackLabelUtil.CreateNewMapLabel(1.0f);
							label.Setup(Color.red, error, null, _createButton.transform.position + Vector3.back, Vector3.up * 0.3f);
							label.gameObject.layer = _createButton.gameObject.layer;
						}
					}
				}
				else
				{
					StartCoroutine(CreateGuild());
				}
			}
		}
	}

	IEnumerator CreateGuild()
	{
		// The button and name field stay locked until GuildManager's request finishes.
		IsProcessingRequest = true;
		_guildNameTextField.controlIsEnabled = false;

		CrestDescription crest = new CrestDescription();
		crest.backIndex = this._guildCrest.BackgroundIndex;
		crest.frontIndex = this._guildCrest.SymbolIndex;
		crest.colorIndex = this._guildCrest.ColorIndex;
		Coroutine<CreateGuildRequest.FailureReason> failure = GuildManager.Instance.CreateGuild(_guildNameTextField.Text, GuildStatus.Open, crest);
		yield return failure.coroutine;

		_guildNameTextField.controlIsEnabled = true;
		IsProcessingRequest = false;
		string error = string.Empty;
		if(failure.Value == CreateGuildRequest.FailureReason.NoFailure)
		{
			// On success the flag is set true again, so the button stays in state 3.
			IsProcessingRequest = true;
		}
		else if(failure.Value == CreateGuildRequest.FailureReason.NameAlreadyExists)
		{
			error = "Name Already Exist!";
		}
		else if(failure.Value == CreateGuildRequest.FailureReason.InvalidGuildName)
		{
			error = "Invalid Guild Name!";
		}

		// Any failure value other than the two named ones leaves error empty and shows nothing.
		if(string.IsNullOrEmpty(error) == false)
		{
			FeedbackLabel label = FeedbackLabelUtil.CreateNewMapLabel(1.0f);
			label.Setup(Color.red, error, null, _createButton.transform.position + Vector3.back, Vector3.up * 0.3f);
			label.gameObject.layer = _createButton.gameObject.layer;

			_nameErrorFeedback.SetActiveRecursively(true);
			_lastNameErrorFeedbackTime = Time.time + 3;
		}
	}

	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		ValidateInfo(_guildNameTextField.Text);
		_nameErrorFeedback.SetActiveRecursively(false);
		_crestErrorFeedback.SetActiveRecursively(false);
		_lastNameErrorFeedbackTime = 0;
		_lastCrestErrorFeedbackTime = 0;
	}

	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}

	void ValidateInfo(string name)
	{
		// && short-circuits, so once one check fails the rest are skipped.
		_isValid = IsNameValid(name) && IsCrestValid() && HasMinLevel() && HasSilver();
	}

	bool IsNameValid(string name)
	{
		bool result = true;
		// Lengths from 2 to maxNameGuildLength inclusive pass; for example "A" fails and "AB"
		// passes.
		if (name.Length < 2 || name.Length > TBTable.Info.Guild.Constants.maxNameGuildLength)
		{
			result = false;
		}

		return result;
	}

	bool IsCrestValid()
	{
		bool result = true;
		if (_guildCrest.BackgroundIndex < 0 || _guildCrest.SymbolIndex < 0 || _guildCrest.ColorIndex < 0)
		{
			result = false;
		}

		return result;
	}

	bool HasMinLevel()
	{
		bool result = true;

		if(CacheTeamInfo.GetPlayerLevel() < TBTable.Info.Guild.Constants.minLevelGuildLeader )
		{
			result = false;
		}

		return result;
	}

	bool HasSilver()
	{
		bool result = true;

		if(_playerSilverCount < TBTable.Info.Guild.Constants.guildCostInSilver)
		{
			result = false;
		}

		return result;
	}
}
