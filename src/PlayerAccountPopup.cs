using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using RequestFailureReason = RenameUserRequest.FailureReason;

/// <summary>
/// Renames the player through a popup. The popup starts with only the rename button visible and a
/// locked text field. Pressing rename swaps in confirm and cancel and unlocks the field, or opens a
/// gold seller if the player is short. Confirm validates the name locally, sends a
/// RenameUserRequest and waits for it. _tryingToRename blocks the other buttons while the request
/// runs. Closing plays the out animation, and its finished event destroys the object.
/// </summary>
public class PlayerAccountPopup : MonoBehaviour
{
    #region SelfReferences

    public UIButton _renameButton;
    public UIButton _confirmButton;
    public UIButton _cancelButton;
    public UIButton _closeButton;

    public SpriteText _renamePriceLabel;
    public SpriteText _invalidUsernameLabel;

    public UITextField _usernameField;
    public GameObject[] _renameButtonFreeContent;
    public GameObject[] _renameButtonPaidContent;
    
    public InOutAnimation _inOutAnimation;

    public string[] _invalidChars;

    #endregion

    #region PRIVATE Members 

    /// <summary>
    /// Lower bound checked by IsNameValid and used in the too-short message.
    /// </summary>
    private const int _nameMinLenght = 2;
    /// <summary>
    /// Loaded from the constants table in Start; it also caps the text field's length.
    /// </summary>
    private int _nameMaxLenght;

    /// <summary>
    /// Matches letters and digits only, so "Sir Bob" fails on its space and "Bob99" passes; an
    /// empty string also matches.
    /// </summary>
    private readonly Regex _nameRegex = new Regex(@"^[a-zA-Z0-9]*$");// NO SPACES

    /// <summary>
    /// Set while a rename request is pending; confirm, cancel and close return early while it is
    /// true.
    /// </summary>
    private bool _tryingToRename;

    /// <summary>
    /// Optional pointer created by ShowGauntlet and destroyed on the first rename press.
    /// </summary>
    private GameObject _gauntlet;

    #endregion

    /// <summary>
    /// Registers with the popup manager, which OnDestroy undoes, and samples the in-animation's
    /// start pose before Start plays it.
    /// </summary>
    public void Awake()
    {
        PopupManager.Instance.RegisterPopup(this);

        _inOutAnimation.SampleInAnimationStart();
    }

    public void OnDestroy()
    {
        PopupManager.UnregisterPopup(this);
    }

    private void Start()
    {
        // Read before the field is configured, because maxLength and IsNameValid both depend on
        // it.
        _nameMaxLenght = TBTable.Info.Constants.usernameMaxCharsAllowed;

        _tryingToRename = false;
        _usernameField.Text = CacheTeamInfo.GetPlayerName();
        _usernameField.maxLength = _nameMaxLenght;
        // The field stays read-only until the rename button is pressed.
        _usernameField.controlIsEnabled = false;
        // Initial status of interface
        _renameButton.scriptWithMethodToInvoke = this;
        _renameButton.methodToInvoke = "OnRenamePress";
        _confirmButton.scriptWithMethodToInvoke = this;
        _confirmButton.methodToInvoke = "OnConfirmPress";
        _cancelButton.scriptWithMethodToInvoke = this;
        _cancelButton.methodToInvoke = "OnCancelPress";
        _closeButton.scriptWithMethodToInvoke = this;
        _closeButton.methodToInvoke = "OnClosePress";
        // Clear previous feedback

        ClearErrorFeedback();

        // Show rename button, hide confirmation buttons

        ShowRenameButton();
        HideConfirmationButtons();

        // The handler unsubscribes itself and destroys the popup, so the out animation must finish
        // for the popup to go away.
        _inOutAnimation.EventOutAnimationFinished += OnOutAnimationFinished;
        _inOutAnimation.PlayInAnimation();
    }

    private void Update()
    {
        // Runs every frame, so the price colour follows balance changes, for example after buying
        // gold in the seller popup.
        if (!HasEnoughMoneyToRename())
        {
            _renamePriceLabel.SetColor(Color.red);
        }
        else
        {
            _renamePriceLabel.SetColor(CurrencyUtil.GetColor(Currency.Gold));
        }
    }

    #region Rename

    /// <summary>
    /// Runs as a coroutine started by OnConfirmPress. Only a name that passes local validation
    /// reaches the server. Input is locked while the request is pending. On failure, OnRenameError
    /// unlocks it again; on success, the popup returns to its single rename button.
    /// </summary>
    private IEnumerator TryToRename(string newName)
    {
        RequestFailureReason isNameValid = IsNameValid(newName);
        if (isNameValid == RequestFailureReason.NoFailure)
        {
            // The purchase effect appears only for paid renames; the first rename costs nothing.
            if (GetRenamePrice() > 0)
                PrefabBank.Instance.ShowPurchaseFeedback(_confirmButton.transform.position);

            _tryingToRename = true;

            SetConfirmationGroupInput(false);
            _invalidUsernameLabel.Text = string.Empty;

            // The price is read again at send time, so the server is charged the amount
            // GetRenamePrice gives now.
            RenameUserRequest renameRequest = new RenameUserRequest(newName, GetRenamePrice());
            RequestQueue.Instance.Add(renameRequest);
            yield return StartCoroutine(renameRequest.WaitForCompletion());

            if (!renameRequest.WasSuccessful())
            {
                OnRenameError(renameRequest.GetFailureReason());
            }
            else
            {
                HideConfirmationButtons();
                ShowRenameButton();
            }

            _tryingToRename = false;
        }
        else
        {
            // A local rejection never sets _tryingToRename; only the error text and input state
            // change.
            OnRenameError(isNameValid);
        }
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure wins. The current name gives SameUsername.
    /// An empty string skips the character test and fails on length (0 &lt; 2). With a maximum of
    /// 12, "AB CD" gives InvalidCharacters and "Abcdefghijklm" (13) gives ForbiddenNameSize.
    /// </summary>
    private RequestFailureReason IsNameValid(string name)
    {
        if (name == CacheTeamInfo.GetPlayerName())
        {
            return RequestFailureReason.SameUsername;
        }
        if (name.Length > 0 && !_nameRegex.IsMatch(name))
        {
            return RequestFailureReason.InvalidCharacters;
        }
        if (name.Length < _nameMinLenght || name.Length > _nameMaxLenght)
        {
            return RequestFailureReason.ForbiddenNameSize;
        }
        return RequestFailureReason.NoFailure;
    }

    /// <summary>
    /// Reactivates the whole button, then switches off one content group: the paid group when the
    /// rename is free, the free group otherwise. Neither group is switched back on here.
    /// </summary>
    private void ShowRenameButton()
    {
        _renameButton.gameObject.SetActiveRecursively(true);

        if (GetRenamePrice() == 0)
        {
            foreach (GameObject go in _renameButtonPaidContent)
            {
                go.active = false;
            }
        }
        else
        {
            // The price label is only set on the paid path.
            _renamePriceLabel.Text = GetRenamePrice().ToString();

            foreach (GameObject go in _renameButtonFreeContent)
            {
                go.active = false;
            }
        }
    }

    private void HideRenameButton()
    {
        _renameButton.gameObject.SetActiveRecursively(false);
    }
    private void ShowConfirmationButtons()
    {
        _cancelButton.gameObject.SetActiveRecursively(true);
        _confirmButton.gameObject.SetActiveRecursively(true);
    }

    public void HideConfirmationButtons()
    {
        _cancelButton.gameObject.SetActiveRecursively(false);
        _confirmButton.gameObject.SetActiveRecursively(false);
    }

    public void SetConfirmationGroupInput(bool enable)
    {
        _usernameField.controlIsEnabled = enable;
        _confirmButton.controlIsEnabled = enable;
        _cancelButton.controlIsEnabled = enable;
    }

    public void ShowGauntlet()
    {
        // The pointer is parented to nothing here; it is kept in _gauntlet so OnRenamePress can
        // remove it.
        TutorialDrag gauntlet = PopupUtil.CreateTutorialDrag();
        gauntlet.SetupAsSinglePosition(_renameButton.transform, Vector2.zero, 0f, true, false);
        gauntlet.transform.localScale = new Vector3(0.375f, 0.375f, 1f);
        _gauntlet = gauntlet.gameObject;

        // One unit nearer the camera on z than the rename button.
        Hierarchy.PositionZ(_gauntlet.transform, _renameButton.transform.position.z - 1f);
    }

    private int GetRenamePrice()
    {
        // The first rename is free: RenamedTimes 0 gives 0, and any later rename costs
        // costForRename from the table.
        return CacheTeamInfo.RenamedTimes > 0 ? TBTable.Info.Constants.costForRename : 0;
    }

    private bool HasEnoughMoneyToRename()
    {
        // With a free rename this is true for any balance of zero or more.
        return CacheTeamInfo.GetBankBalance(Currency.Gold) >= GetRenamePrice();
    }

    private void ClearErrorFeedback()
    {
        _invalidUsernameLabel.Text = string.Empty;
    }

    /// <summary>
    /// Unlocks the field and the two buttons so the player can correct the name. A reason not
    /// listed in the switch leaves the error label empty.
    /// </summary>
    private void OnRenameError(RequestFailureReason failureReason)
    {
        SetConfirmationGroupInput(true);

        switch (failureReason)
        {
            case RequestFailureReason.InvalidUsername:
                _invalidUsernameLabel.Text = "Invalid kingdom name.";
                break;
            case RequestFailureReason.UsernameTaken:
                _invalidUsernameLabel.Text = "Kingdom name already taken.";
                break;
            case RequestFailureReason.ForbiddenNameSize:
                // The single size reason covers both bounds, so the current field length decides
                // which message fits; for example, "A" (1 < 2) gets the too-short text.
                if (_usernameField.Text.Length < _nameMinLenght)
                {
                    _invalidUsernameLabel.Text = "The name is too short. Use at least " + _nameMinLenght + " characters.";
                }
                else
                {
                    _invalidUsernameLabel.Text = "The name is too long. Use at most " + _nameMaxLenght + " characters.";
                }
                break;
            case RequestFailureReason.ForbiddenWords:
                _invalidUsernameLabel.Text = "The name contains forbidden words.";
                break;
            case RequestFailureReason.InvalidCharacters:
                _invalidUsernameLabel.Text = "Invalid kingdom name. Use only letters and numbers.";
                break;
            case RequestFailureReason.SameUsername:
                _invalidUsernameLabel.Text = "You must choose a different username.";
                break;
        }
    }

    private void FocusInputTextBox()
    {
        UIManager.instance.FocusObject = _usernameField;
    }

    #endregion

    #region Buttons

    private void OnOutAnimationFinished()
    {
        // Unsubscribing first means a later out animation on the same component cannot call this
        // again.
        _inOutAnimation.EventOutAnimationFinished -= OnOutAnimationFinished;

        Destroy(gameObject);
    }

    private void OnRenamePress()
    {
        // When the rename is free this branch always runs.
        if (HasEnoughMoneyToRename())
        {
            ShowConfirmationButtons();
            HideRenameButton();
            SetConfirmationGroupInput(true);
            FocusInputTextBox();
        }
        else
        {
            // Example: a price of 50 gold with 30 in the bank asks the seller for 20.
            int missingGold = GetRenamePrice() - CacheTeamInfo.GetBankBalance(Currency.Gold);
            CurrencyAmount currency = new CurrencyAmount(Currency.Gold, missingGold);

            NotEnoughResourcesPopup popup =
                Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
            // OnQuitGoldSeller is passed as the callback, which redraws the rename button after
            // the seller closes.
            popup.Init(currency, OnQuitGoldSeller, AnalyticsLogger.GoldSpentEvents.Other);
        }

        // The pointer is removed whichever branch ran.
        if (_gauntlet != null)
        {
            Destroy(_gauntlet);
        }
    }

    private void OnQuitGoldSeller()
    {
        ShowRenameButton();
    }

    private void OnConfirmPress()
    {
        if (_tryingToRename)
            return;

        ClearErrorFeedback();
        // Locks the field before the coroutine so the text cannot change mid-request; TryToRename
        // then locks the buttons too.
        _usernameField.controlIsEnabled = false;

        StartCoroutine(TryToRename(_usernameField.Text));
    }

    private void OnCancelPress()
    {
        if (_tryingToRename)
            return;

        ClearErrorFeedback();
        // Restores the stored name, throwing away the edit.
        _usernameField.Text = CacheTeamInfo.GetPlayerName();

        SetConfirmationGroupInput(false);
        HideConfirmationButtons();
        ShowRenameButton();
    }

    private void OnClosePress()
    {
        if (_tryingToRename)
            return;

        if (UIManager.instance != null)
        {
            UIManager.instance.HideKeyboard();
        }

        SetConfirmationGroupInput(false);
        // The rename button is also locked so no new edit can start while the popup animates out.
        _renameButton.controlIsEnabled = false;

        _inOutAnimation.PlayOutAnimation();
    }

    #endregion
}
