using UnityEngine;

/// <summary>
/// properties of a popup
/// </summary>
public class PopupInfo : MonoBehaviour
{
    /// <summary>
    /// Set in the Inspector and read-only from code.
    /// </summary>
    [SerializeField]
    private bool _isFullScreen = false;
    public bool IsFullScreen
    {
        get
        {
            return this._isFullScreen;
        }
    }
}
