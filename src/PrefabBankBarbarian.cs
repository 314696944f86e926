/*
 * Registers its enemy prefab with PrefabBankChar on wake and survives later scene loads.
 */
using UnityEngine;

public class PrefabBankBarbarian : MonoBehaviour
{
	public EnemyCharType charType;
	public GameObject prefab;
	
	void Awake()
	{
		PrefabBankChar.Instance.SetPrefabBankBarbarian(this);
		DontDestroyOnLoad(gameObject);
	}
}
