/*
 * Registers its background prefab with the shared PrefabBank as soon as it wakes.
 */
using UnityEngine;

public class PrefabBankBackground : MonoBehaviour
{
	public Stage stage;
	public GameObject background;
		
	void Awake()
	{
		PrefabBank.Instance.SetBackgroundBank(this);
	}	
}
