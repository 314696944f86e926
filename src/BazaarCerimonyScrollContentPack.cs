using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Panel of the scroll chest ceremony: each scroll won pops up at its own anchor, in order.
/// </summary>
public class BazaarCerimonyScrollContentPack : MonoBehaviour
{
	public BazaarCerimonyScrollContent _scrollContent;
	public Transform[] _scrollAnchors;
	private List<BazaarCerimonyScrollContent> _contents = new List<BazaarCerimonyScrollContent>();

	/// <summary>
	/// Starts hidden until Init runs.
	/// </summary>
	private void Awake()
	{
		Hide();
	}

	public void Init()
	{
		gameObject.SetActiveRecursively(true);
	}

	/// <summary>
	/// Scrolls beyond the anchor count are not shown.
	/// </summary>
	public IEnumerator ShowContents(ScrollAsset[] scrolls)
	{
		for (int i = 0; i < scrolls.Length && i < _scrollAnchors.Length; i++)
		{
			BazaarCerimonyScrollContent content = Instantiate(_scrollContent) as BazaarCerimonyScrollContent;
			content.Setup(scrolls[i], _scrollAnchors[i]);
			content.Reset();
			_contents.Add(content);
			content.animation.Play();
			yield return new WaitForSeconds(0.25f);
		}
	}

	/// <summary>
	/// The scrolls shown are destroyed, so the next ceremony starts empty.
	/// </summary>
	public void Hide()
	{
		foreach (BazaarCerimonyScrollContent content in _contents)
		{
			Destroy(content.gameObject);
		}
		_contents.Clear();
		gameObject.SetActiveRecursively(false);
	}
}
