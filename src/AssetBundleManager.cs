using System.IO;
using UnityEngine;

/// <summary>
/// Holds the game's asset bundle (shaders, tables, textures, patterns), loaded once from the
/// streaming assets folder and kept across scenes.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
	private static AssetBundleManager _instance = null;

	public string _bundleFileName = "assets.unity3d";

	public AssetBundle LoadedBundle { get; private set; }

	public static AssetBundleManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(AssetBundleManager)) as AssetBundleManager;
				if (!_instance)
				{
					_instance = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
				}
			}
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
		LoadedBundle = AssetBundle.CreateFromFile(Path.Combine(Application.streamingAssetsPath, _bundleFileName));
	}

	private void OnDestroy()
	{
		_instance = null;
	}
}
