/*
 * Shows a victory level. Swords appear cumulatively, so level 2 shows swords 1 and 2. Only the
 * label at index level-1 is shown, so level 0 shows no label.
 */
using UnityEngine;

public class VictoryIcon : MonoBehaviour
{
	public GameObject _swordLevel1;
	public GameObject _swordLevel2;
	public GameObject _swordLevel3;
	public GameObject[] _victoryLabels;

	public void Init(int victoryLevel)
	{
		_swordLevel1.renderer.enabled = victoryLevel >= 1;
		_swordLevel2.renderer.enabled = victoryLevel >= 2;
		_swordLevel3.renderer.enabled = victoryLevel >= 3;

		for (int i = 0; i < _victoryLabels.Length; i++)
		{
			_victoryLabels[i].renderer.enabled = i == victoryLevel - 1;
		}
	}
}
