using UnityEngine;

/// <summary>
/// Icons of the honor titles shown in the ranking cells, one per RankingTitles member in order.
/// </summary>
public class RankingIconsPrefabBank : MonoBehaviour
{
	public GameObject[] _titleIcons;

	/// <summary>
	/// A new instance of the title's icon, or null for a title with no icon.
	/// </summary>
	public GameObject CreateIcon(RankingTitles title)
	{
		int index = (int)title;
		if (index >= _titleIcons.Length || _titleIcons[index] == null)
			return null;
		return Instantiate(_titleIcons[index]) as GameObject;
	}
}
