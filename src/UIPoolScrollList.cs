using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scroll list whose items are copies of _itemPrefab, kept for reuse when the list is cleared.
/// Init sets how many items it holds; RefreshListItems has EventFillData fill each one by index.
/// </summary>
public class UIPoolScrollList : UIScrollList
{
	public GameObject _itemPrefab;

	public Action<IUIListObject, int> EventFillData;

	private List<GameObject> _pool = new List<GameObject>();

	public void Init(int count)
	{
		ClearList();
		for (int i = 0; i < count; i++)
		{
			GameObject item;
			if (_pool.Count > 0)
			{
				item = _pool[_pool.Count - 1];
				_pool.RemoveAt(_pool.Count - 1);
				item.SetActiveRecursively(true);
			}
			else
			{
				item = Instantiate(_itemPrefab) as GameObject;
			}
			AddItem(item);
		}
	}

	/// <summary>
	/// Takes every item out of the list into the pool, hidden and out of the list's hierarchy, so that
	/// showing the list's parents again does not show them.
	/// </summary>
	public void ClearList()
	{
		for (int i = Count - 1; i >= 0; i--)
		{
			GameObject item = GetItem(i).gameObject;
			RemoveItem(i, false);
			item.transform.parent = null;
			item.SetActiveRecursively(false);
			_pool.Add(item);
		}
	}

	void OnDestroy()
	{
		foreach (GameObject item in _pool)
		{
			Destroy(item);
		}
	}

	public void RefreshListItems()
	{
		if (EventFillData == null)
		{
			return;
		}
		for (int i = 0; i < Count; i++)
		{
			EventFillData(GetItem(i), i);
		}
	}
}
