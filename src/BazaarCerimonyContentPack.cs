/*
 * Spawns prize display instances under anchor transforms and reveals awarded items on them. Init
 * must run before ResetContents or ShowContents because it creates the instances they use, and the
 * object stays hidden from Awake until Init activates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BazaarCerimonyContentPack : MonoBehaviour {
	public BazaarCerimonyContent _cerimonyContent;
	public ItemIconBank _itemIconBank;
	public Transform[] _itemAnchors;
	public Transform _uniqueItemAnchor;
	List<BazaarCerimonyContent> _contents;
	BazaarCerimonyContent _uniqueContent;

	void Awake() {
		Hide();
	}

	public void Init() {
		// Instances persist, so later Init calls only reset and reactivate them.
		if (_contents == null) { //initialize once
			_contents = new List<BazaarCerimonyContent>();
			for (int i = 0; i < _itemAnchors.Length; i++) {
				if (i < _itemAnchors.Length) {
					_contents.Add(CreateContent(_itemAnchors[i]));
				} else {
					Debug.LogWarning("There is more prizes than the anchors in BazaarCerimony prefab!", gameObject);
				}
			}
			_uniqueContent = CreateContent(_uniqueItemAnchor);
		}

		ResetContents();
		gameObject.SetActiveRecursively(true);
	}

	public void ResetContents() {
		_uniqueContent.Reset();
		foreach (var content in _contents) {
			content.Reset();
		}
	}

	public IEnumerator ShowContents(Item[] items) {
		// Several items fill the anchored slots in order, 0.25 seconds apart, and items beyond the
		// slot count are not shown; one item goes to the unique slot, and the coroutine waits for
		// its animation.
		if (items.Length > 1) {
			for (var i = 0; i < _contents.Count; i++) {
				if (i < items.Length) {
					_contents[i].Setup(_itemIconBank, items[i]);
					_contents[i].animation.Play();
					yield return new WaitForSeconds(0.25f);
				} else {
					Debug.LogWarning("Wrong number of contents: " + items.Length + " Expected: " + _contents.Count);
				}
			}
		} else {
			_uniqueContent.Setup(_itemIconBank, items[0]);
			yield return StartCoroutine(AnimationUtil.PlayAndWait(_uniqueContent.animation));
		}
	}

	public void Hide() {
		gameObject.SetActiveRecursively(false);
	}

	BazaarCerimonyContent CreateContent(Transform anchor) {
		var instance = Instantiate(_cerimonyContent) as BazaarCerimonyContent;
		// Each instance sits under its anchor with its local transform reset.
		Hierarchy.ParentToAndResetLocals(instance.transform, anchor);
		return instance;
	}
}
