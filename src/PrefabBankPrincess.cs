using UnityEngine;

public class PrefabBankPrincess : MonoBehaviour
{
	public ObjectToCarry objectToCarry;
	public PrincessController prefab;

	private void Awake()
	{
		PrefabBankChar.Instance.SetPrefabBankPrincess(this);
	}
}
