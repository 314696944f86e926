/*
 * Shows the builder count as active over total and opens the hire popup from the add button. The
 * popup opens only while input is enabled and no other popup is open. Instance points to the live
 * HUD between Awake and OnDestroy.
 */
using UnityEngine;

public class BuildersHUD : MonoBehaviour 
{
    public GameObject _hirePopupPrefab;
    public UIButton _addBuilderButton;
    public SpriteText _buildersCount;

    private bool _inputEnabled = true;

    public static BuildersHUD Instance
    {
        get;
        private set;
    }

    public UIButton AddBuilderButton
    {
        get
        {
            return _addBuilderButton;
        }
    }

    public void Init(bool inputEnabled)
    {
        _inputEnabled = inputEnabled;

        _addBuilderButton.scriptWithMethodToInvoke = this;
        _addBuilderButton.methodToInvoke = "OnAddBuilderButton";

        int active = CacheBuilders.GetActiveBuildersCount();
        int available = CacheBuilders.GetAvailableBuildersCount();
        SetBuildersCount(active, available);
    }

    public void EnableInput()
    {
        _inputEnabled = true;
    }

    public void DisableInput()
    {
        _inputEnabled = false;
    }

    public void SetBuildersCount(int active, int total)
    {
        // Active 2 and total 3 show as "2/3".
        _buildersCount.Text = string.Format("{0}/{1}", active, total);
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    private void OnAddBuilderButton()
    {
        if (_inputEnabled)
        {
            // Prevents stacking the hire popup on top of any other open popup.
            if (!PopupManager.Instance.IsAnyPopupOpen())
            {
                GameObject popupObj = (GameObject)GameObject.Instantiate(_hirePopupPrefab);
                BuilderPopup popup = popupObj.GetComponent<BuilderPopup>();
                popup.Init();
            }
        }
    }
}
