/*
 * Shows the cached battle log count on a badge each frame, with any count above nine shown as
 * "+9".
 */
using UnityEngine;

public class BattleLogCount : MonoBehaviour
{
	public SpriteText _countLabel;

	private void Update()
	{
		int count = CacheAttackers.GetLogCount();
		if (count > 9)
		{
			_countLabel.Text = "+9";
		}
		else if (count == 0)
		{
			// Deactivating the badge also stops this Update, so the badge stays hidden until
			// something reactivates it.
			gameObject.SetActiveRecursively(false);
		}
		else
		{
			_countLabel.Text = count.ToString();
		}
	}
}
