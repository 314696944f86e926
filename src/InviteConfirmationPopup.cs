/*
 * Confirmation popup showing a player's name, honor and the ranking icon for that honor. The OK
 * button destroys the popup.
 */
using UnityEngine;

public class InviteConfirmationPopup : MonoBehaviour {

    public SpriteText _nameLabel;
    public SpriteText _honorLabel;
    public PackedSprite _rankingIcon;
    public UIButton _okButton;

	public void Init (string name, int honor)
    {
        _nameLabel.Text = name;
        _honorLabel.Text = honor.ToString();

        var title = CachePVP.GetTitleForHonor(honor);
        if (title != RankingTitles.Invalid)
        {
            _rankingIcon.gameObject.SetActiveRecursively(true);
            // The icon frame is looked up by the enum name of the ranking title. When the honor
            // maps to Invalid, the icon is hidden.
            _rankingIcon.SetFrame(title.ToString());
        }
        else
        {
            _rankingIcon.gameObject.SetActiveRecursively(false);
        }

        _okButton.scriptWithMethodToInvoke = this;
        _okButton.methodToInvoke = "OnConfirm";
	}

    private void OnConfirm()
    {
        Destroy(gameObject);
    }
}
