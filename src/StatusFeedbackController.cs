using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Row of status icons over a character's head, one per skill type, each kept until its time runs
/// out. Adding a type already shown only extends it.
/// </summary>
public class StatusFeedbackController : MonoBehaviour
{
	private const float iconSpacing = 0.12f;

	private const float headOffset = 0.15f;

	private CharController _owner;

	private List<StatusFeedbackIcon> _icons = new List<StatusFeedbackIcon>();

	private Dictionary<SkillType, float> _endTimes = new Dictionary<SkillType, float>();

	public void Init(CharController owner)
	{
		_owner = owner;
	}

	public void Add(SkillType type, float duration)
	{
		if (_endTimes.ContainsKey(type))
		{
			// An eternal status stays eternal; otherwise the later end wins.
			_endTimes[type] = Mathf.Max(_endTimes[type], Time.time + duration);
			return;
		}
		StatusFeedbackIcon prefab = PrefabBank.Instance.buffsParticles.GetEffectPrefab(type);
		if (prefab == null)
		{
			return;
		}
		GameObject go = ObjectPool.instance.Create(prefab.gameObject, base.transform.position);
		if (go == null)
		{
			return;
		}
		go.transform.parent = base.transform;
		_icons.Add(go.GetComponent<StatusFeedbackIcon>());
		_endTimes[type] = Time.time + duration;
		Arrange();
	}

	public void RefreshDuration(SkillType type, float duration)
	{
		if (_endTimes.ContainsKey(type))
		{
			_endTimes[type] = Time.time + duration;
		}
	}

	public void SetEternal(SkillType type)
	{
		if (_endTimes.ContainsKey(type))
		{
			_endTimes[type] = float.MaxValue;
		}
	}

	public void RemoveAllStatus()
	{
		for (int i = _icons.Count - 1; i >= 0; i--)
		{
			Remove(_icons[i]);
		}
	}

	private void Update()
	{
		for (int i = _icons.Count - 1; i >= 0; i--)
		{
			if (_owner.IsDead() || _endTimes[_icons[i]._type] < Time.time)
			{
				Remove(_icons[i]);
			}
		}
	}

	private void Remove(StatusFeedbackIcon icon)
	{
		_icons.Remove(icon);
		_endTimes.Remove(icon._type);
		icon.gameObject.SetActiveRecursively(false);
		if (ObjectPool.instance != null)
		{
			icon.transform.parent = ObjectPool.instance.transform;
		}
		Arrange();
	}

	/// <summary>
	/// Icons sit centred above the head, spaced evenly: two icons go at -0.06 and +0.06.
	/// </summary>
	private void Arrange()
	{
		float startX = -iconSpacing * (_icons.Count - 1) / 2f;
		for (int i = 0; i < _icons.Count; i++)
		{
			_icons[i].transform.localPosition = new Vector3(startX + iconSpacing * i, _owner.height + headOffset, 0f);
		}
	}
}
