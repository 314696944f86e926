/*
 * Holds the weather layer and screen effect prefabs, and registers with PrefabBank.Instance on
 * Awake.
 */
using UnityEngine;

public class PrefabBankWeather : MonoBehaviour
{
	public GameObject weatherLayers;
	public GameObject screenEffectsPrefab;

	private void Awake()
	{
		PrefabBank.Instance.SetWeatherBank(this);
	}
}
