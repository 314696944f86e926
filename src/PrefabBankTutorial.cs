/*
 * Scene singleton holding tutorial UI prefabs: side dialogs, portraits, arrows, a drag hint and
 * input areas. Instance is set in Awake and cleared in OnDestroy, with no fallback search, so it
 * is null outside that window.
 */
using System;
using UnityEngine;

[Serializable]
public class PrefabBankTutorial : MonoBehaviour
{
	private static PrefabBankTutorial instance;

	public TutorialDialog tutorialDialogLeft;
	public TutorialDialog tutorialDialogRight;

	public DialogPortrait[] portraits;

	public TutorialArrow greenArrow;
	public TutorialArrow redArrow;

	public TutorialDrag drag;

	public GameObject goArrow;
	public GameObject goArrowLeft;
	public GameObject heroChains;

	public GameObject inputAreaLeft;
	public GameObject inputAreaRight;

	public static PrefabBankTutorial Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		// In case of Singleton class, set instance to this object
		instance = this;
	}

	private void OnDestroy()
	{
		// Unset singleton upon destruction with the game object (scene closure)
		instance = null;
	}

	public GameObject GetPortraitPrefab(PortraitFace type)
	{
		// Array.Find returns null when nothing matches, so every PortraitFace requested needs an
		// entry in portraits.
		DialogPortrait portrait = Array.Find(portraits, (DialogPortrait x) => x.type == type);
		return portrait.prefab;
	}

	public GameObject GetGoArrowForDirection(int direction)
	{
		// Zero or positive directions give goArrow; negative directions give goArrowLeft.
		return direction >= 0 ? goArrow : goArrowLeft;
	}
}
