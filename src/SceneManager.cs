/*
 * Drives scene changes. GotoScene records the target scenes and fades out or skips the fade. The
 * load then runs directly, or a loading scene comes in first and OnLevelWasLoaded continues.
 * LoadScene waits for the main and additive scenes, raises EventSceneLoaded and sets
 * IsLoadingFinished. Outside code then calls OnInitFinished to hide the UI and fade back in.
 */
using UnityEngine;
using System.Collections;
using System;

public class SceneManager : MonoBehaviour 
{
	public enum LoadingMode
	{
		QUICK_LOAD,
		NO_UI_LOAD,
		FULL_LOAD
	}

	public string _loadingSceneName = "Blank";
	public FadeOutController _hudFade;
	public Camera _loadingCamera;
	
	public GameObject _loadingUI;
	
	public Action<int> EventSceneLoaded = null;

	private const float _loadingDelay = 0.15f;

	private string _mainScene;
	private string _lastScene;
	private string[] _adictiveScene;
	
	private AsyncOperation[] _loadStatus;
	private bool _isLoadingScene = false;
	private bool _isLoadingFinished = false;
	private LoadingMode _loadingMode;
	
	public bool IsLoadingFinished
	{
		get 
		{
			return _isLoadingFinished; 
		}
	}
	
	public float LoadingProgress
	{
		get;
		private set;
	}

	void Awake()
	{
		gameObject.name = "SceneManager";
		_isLoadingScene = false;
		_isLoadingFinished = false;

		DontDestroyOnLoad(gameObject);

		_hudFade.EventFadeOutFinished += OnFadeOutFinished;
		_hudFade.EventFadeInFinished += OnFadeInFinished;
		
		HideLoadingUI();
	}
	
	void OnDestroy()
	{	
	}

	public void GotoScene(LoadingMode loadingMode, string mainScene, bool useFade, params string[] adictiveScene)
	{
		// Don't show the Load Menu the first time
        _loadingMode = (GameManager.Instance.PreviousState == GameManager.State.LoginScreen) ? LoadingMode.QUICK_LOAD : loadingMode;

		_isLoadingScene = false;
		_isLoadingFinished = false;
		
		_mainScene = mainScene;
		// The params array is cloned so later changes by the caller cannot alter the scenes being
		// loaded; _loadStatus gets one slot per additive scene plus one for the main scene.
		_adictiveScene = (string[])adictiveScene.Clone();
		_loadStatus = new AsyncOperation[_adictiveScene.Length + 1];

		if (useFade)
		{
			_loadingCamera.enabled = true;
			_loadingCamera.far = 200;

			_hudFade.FadeOut();
		}
		else
		{
			// Temporary disabling of the loading
			_loadingMode = LoadingMode.NO_UI_LOAD;
			// Without a fade the fade-out callback is called directly, and NO_UI_LOAD keeps the
			// loading UI hidden.
			OnFadeOutFinished();
		}
	}

	public void OnFadeOutFinished()
	{
		// Quick load mode can be passed if the _isLoadingFinished was set to false during the GotoScene function
		// Else the Quick Load mode is blocking the first level load
		if (_loadingMode == LoadingMode.QUICK_LOAD)
		{
			_isLoadingScene = false;
			StartCoroutine(LoadScene());
		}
		else
		{
			// The loading scene replaces the current one synchronously, and _isLoadingScene tells
			// OnLevelWasLoaded to start LoadScene once it is in.
			Application.LoadLevel(_loadingSceneName);
			_isLoadingScene = true;
		}
		
		ShowLoadingUI();
	}

	private void OnLevelWasLoaded(int level)
	{
		if (_isLoadingScene)
		{
			// Cleared first, because loading the main scene triggers this callback again and must
			// not start a second LoadScene.
			_isLoadingScene = false;
			StartCoroutine(LoadScene());
		}
	}
	
	private IEnumerator LoadScene()
	{
		int levelIndex = 0;
		
		AsyncOperation mainLevel = null;
		if (_mainScene != string.Empty)
		{
			if (_loadingMode == LoadingMode.QUICK_LOAD)
			{
				mainLevel = Application.LoadLevelAsync(_mainScene);
			}
			else
			{
				// This delaying use to be sure that the loading screen is correctly loaded
				yield return new WaitForSeconds(_loadingDelay);
				mainLevel = Application.LoadLevelAsync(_mainScene);
				yield return new WaitForSeconds(_loadingDelay);
			}
		}

		if (mainLevel != null)
		{
			// Example: a main scene plus two additive scenes fill slots 0, 1 and 2. Without a main
			// level the additive scenes start at slot 0 and the last slot stays null, which the
			// wait loop below yields as a single frame.
			_loadStatus[levelIndex++] = mainLevel;
		}

		foreach(String level in _adictiveScene)
		{
			_loadStatus[levelIndex++] = Application.LoadLevelAdditiveAsync(level);
		}

		foreach (AsyncOperation ao in _loadStatus)
		{
			yield return ao;
		}

		if (_loadingMode != LoadingMode.QUICK_LOAD)
		{
			yield return Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}

		if (EventSceneLoaded != null)
		{
			EventSceneLoaded(Application.loadedLevel);
		}
		
		_isLoadingFinished = true;

	}
	
	public void OnFadeInFinished()
	{
		_loadingCamera.enabled = false;
		_loadingCamera.far = 200;
	}
	
	public void ShowLoadingUI()
	{
		if (_loadingMode != LoadingMode.NO_UI_LOAD ) 
		{
			_loadingUI.SetActiveRecursively(true);
		}
	}
	
	public void HideLoadingUI()
	{
		_loadingUI.SetActiveRecursively(false);
	}

	public void OnInitFinished()
	{
		HideLoadingUI();
		_hudFade.FadeIn();
	}
}
