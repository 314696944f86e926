using System;
using UnityEngine;

/// <summary>
/// A prefab named by its path under a Resources folder, loaded only when asked for.
/// </summary>
[Serializable]
public class ResourcesAsset
{
	public string _path;

	public GameObject LoadPrefab()
	{
		return Resources.Load(_path, typeof(GameObject)) as GameObject;
	}

	public T LoadPrefab<T>() where T : Component
	{
		GameObject prefab = LoadPrefab();
		return prefab != null ? prefab.GetComponent<T>() : null;
	}
}
