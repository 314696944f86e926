/*
 * Polls once per frame until the level manager and its mode controller both exist, then hides this
 * object tree if the current game mode is not listed.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShowObjectsAtMode : MonoBehaviour
{
	public IngameMode[] _gameModes;

	private IEnumerator Start()
	{
		while (LevelManager.GetInstance() == null)
		{
			yield return null;
		}
		while (LevelManager.GetInstance().modeController == null)
		{
			yield return null;
		}
		// An empty mode list leaves the object shown in every mode.
		if (_gameModes.Length > 0 && !Array.Exists(_gameModes, (IngameMode obj) => obj == LevelManager.GetInstance().modeDescriptor.mode))
		{
			base.gameObject.SetActiveRecursively(state: false);
		}
	}
}
