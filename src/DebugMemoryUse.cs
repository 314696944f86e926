/*
 * Draws a runtime debug panel on the right third of the screen for inspecting memory. One instance
 * persists across scene loads. Print resolves the typed name to a type, finds every loaded object
 * of it, and logs the count, optionally with memory sizes sorted largest first and a per-object
 * list. Other buttons log heap or GC totals, unload assets, collect garbage, clear the scene,
 * queue a test request or signal a desync.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;

using UnityEngine;

public class DebugMemoryUse : MonoBehaviour {

	private static DebugMemoryUse _instance;

	private string componentName = "Texture2D";

	private bool	listAllComponents	= true;
	private bool	debugMemoryUsage	= true;

	/// <summary>
	/// Keeps the first instance and marks it to survive scene loads; later copies remove only this
	/// component, leaving their game object intact.
	/// </summary>
	private void Awake() {
		if (_instance == null) {
			DontDestroyOnLoad(gameObject);
			_instance = this;
		} else {
			Destroy(this);
		}
	}

	private void OnDestroy() {
		if (_instance == this) {
			_instance = null;
		}
	}

	private void OnGUI() {
		GUILayout.BeginArea(new Rect(0.7f * Screen.width, 0f, 0.3f * Screen.width, Screen.height));

		GUILayout.Label("Component");
		componentName = GUILayout.TextField(componentName);

		listAllComponents = GUILayout.Toggle(listAllComponents, "List Components");
		debugMemoryUsage = GUILayout.Toggle(debugMemoryUsage, "Print Memory Usage");

		if (GUILayout.Button("Print")) {
			// A bare name such as "Texture2D" is usually not found here, so the lookup falls back
			// to the UnityEngine assembly as "UnityEngine.Texture2D".
			Type type = Type.GetType(componentName);

			if (type == null) {
				Assembly assembly = Assembly.GetAssembly(typeof(GameObject));
				type = assembly.GetType("UnityEngine." + componentName);
			}

			if (type == null) {
				Debug.LogError("Type not found.");
				return;
			}

			// FindObjectsOfTypeAll also returns inactive objects and assets, not just objects in
			// the open scene.
			UnityEngine.Object[] components = Resources.FindObjectsOfTypeAll(type);
			string usedDisplay = string.Empty;

			if (debugMemoryUsage) {
				components = components.OrderByDescending(o => Profiler.GetRuntimeMemorySize(o)).ToArray();

				int used = 0;
				foreach (var o in components) {
					used += Profiler.GetRuntimeMemorySize(o);
				}

				usedDisplay = " using " + FormatMemory(used);
			}

			Debug.Log("Found " + components.Length + " " + componentName + "(s)" + usedDisplay);

			if (listAllComponents) {
				StringBuilder builder = new StringBuilder();
				if (debugMemoryUsage) {
					foreach (var o in components) {
						builder.AppendLine(o.name + " using: " + FormatMemory(Profiler.GetRuntimeMemorySize(o)));
					}
				} else {
					foreach (var o in components) {
						builder.AppendLine(o.name);
					}
				}

				Debug.Log(builder.ToString());
			}
		}

		if (GUILayout.Button("Go To Empty Scene")) {
			// Destroys every active game object except this one, which survives the load through
			// DontDestroyOnLoad.
			var allScripts = FindObjectsOfType(typeof(GameObject));
			foreach (var ob in allScripts) {
				if (ob == gameObject) {
					continue;
				}
				Destroy((GameObject)ob);
			}

			Application.LoadLevel("EmptyScene");
		}

		if (GUILayout.Button("Print Heap Memory")) {
			Debug.Log("Heap " + FormatMemory((int) Profiler.usedHeapSize));
		}
		if (GUILayout.Button("Print GC Memory")) {
			// Passing true forces a collection before the total is measured.
			Debug.Log("GC Memory " + FormatMemory((int) GC.GetTotalMemory(true)));
		}
		if (GUILayout.Button("Unload Unused Assets")) {
			Resources.UnloadUnusedAssets();
		}
		if (GUILayout.Button("GC.Collect")) {
			GC.Collect();
		}
		if (GUILayout.Button("Request Test")) {
			StartCoroutine(LoadTerrainQuadrant());
		}
		if (GUILayout.Button("Force Disconnection")) {
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.Maintenance));
		}

		GUILayout.EndArea();
	}

	/// <summary>
	/// Integer division truncates, so 1536 gives "1KB" and 3,000,000 gives "2MB".
	/// </summary>
	private string FormatMemory(int bytes) {
		if (bytes < (1024)) {
			return bytes + "B";
		} else if (bytes < (1024 * 1024)) {
			return (bytes / 1024) + "KB";
		} else {
			return (bytes / (1024 * 1024)) + "MB";
		}
	}

	/// <summary>
	/// Queues the request, then waits on its completion coroutine before checking the result.
	/// </summary>
	private IEnumerator LoadTerrainQuadrant() {
		TerrainQuadrantRequest request = new TerrainQuadrantRequest(30, 30, 10);
		RequestQueue.Instance.Add(request);
		yield return StartCoroutine(request.WaitForCompletion());

		if (!request.WasSuccessful()) {
			yield break;
		}
	}

}
