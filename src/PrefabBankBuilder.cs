/*
 * Registers its builder controller prefab with PrefabBankChar when it wakes.
 */
using UnityEngine;

public class PrefabBankBuilder : MonoBehaviour
{
	public BuilderController prefab;	
	
	void Awake()
	{
		PrefabBankChar.Instance.SetPrefabBankBuilder(this);
	}
}
