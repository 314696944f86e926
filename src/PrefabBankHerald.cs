/*
 * Holds the herald prefab and its pop-up and mission-complete clips, and registers itself with
 * PrefabBankChar.Instance on Awake.
 */
using UnityEngine;

public class PrefabBankHerald : MonoBehaviour
{
	public HeraldController prefab;

	public AudioClip popUpInfoSFX;

	public AudioClip missionCompleteSFX;

	private void Awake()
	{
		PrefabBankChar.Instance.SetPrefabBankHerald(this);
	}
}
