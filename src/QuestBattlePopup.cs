/*
 * Fills a quest popup for one mode from QuestData. The level label is always set; the icon, title
 * and description change only when a matching entry exists.
 */
using UnityEngine;

public class QuestBattlePopup : MonoBehaviour
{
	public Transform _questIcon;
	public SpriteText _questTypeLabel;
	public SpriteText _questDescLabel;
	public SpriteText _questLevelLabel;
	public PackedSprite _topBar;
	public InOutAnimation _inOutAnimation;

	public QuestData _questData;

	public void Init(Stage stage, IngameMode igm, int level)
	{
		QuestData.QuestTypeData data = _questData.GetData(igm);
		
		_questLevelLabel.Text = level.ToString();
		if (data != null)
		{
			// Each Init call adds another icon copy under _questIcon, with its local transform
			// reset.
			GameObject obj = Instantiate(data.Icon) as GameObject;
			Hierarchy.ParentToAndResetLocals(obj.transform, _questIcon);
			_questTypeLabel.Text = data.Title;
			_questDescLabel.Text = data.Description;
		}
	}

	public void PlayInAnimation()
	{
		_inOutAnimation.PlayInAnimation(0f);
	}

	public void PlayOutAnimation()
	{
		_inOutAnimation.PlayOutAnimation(0f);
	}
}
