/*
 * Holds the escort object, wagon and mounted character prefabs, and registers itself with
 * PrefabBankChar.Instance on Awake.
 */
using UnityEngine;

public class PrefabBankEscort : MonoBehaviour
{
	public ObjectToEscort objectToEscort;

	public Wagon prefab;
	public CharController mountedPrefab;

	private void Awake()
	{
		PrefabBankChar.Instance.SetPrefabBankEscort(this);
	}
}
