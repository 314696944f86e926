/*
 * Shows one Facebook friend as a checkable row: Setup fills a shortened name and picture, and each
 * button press toggles IsChecked, which starts true, and shows or hides the check mark.
 */
using UnityEngine;

public class FriendContainer : MonoBehaviour
{
    public UIButton _checkButton;

    public GameObject _checkObject;

    public SpriteText _nameLabel;

    public RemoteTexture _picture;

    public bool IsChecked { get; private set; }

    public void Start()
    {
        this._checkButton.scriptWithMethodToInvoke = this;
        // The button finds this method by its name string, so renaming OnCheckButton breaks
        // clicks.
        this._checkButton.methodToInvoke = "OnCheckButton";
        this.IsChecked = true;
        Hierarchy.EnsureGameObjectActivity(this._checkObject, true);
    }

    public void Setup(FacebookFriendInfo info)
    {
        string name = info.name;
        // A 20-character name becomes its first 15 characters plus "..", 17 in all.
        if (name.Length > 0xf)
        {
            name = name.Substring(0, 0xf) + "..";
        }
        this._nameLabel.Text = name;
        this._picture.Load(info.picture.data.url, "RemoteImage");
    }

    public void OnCheckButton()
    {
        this.IsChecked = !this.IsChecked;
        Hierarchy.EnsureGameObjectActivity(this._checkObject, this.IsChecked);
    }
}
