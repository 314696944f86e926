/*
 * On Awake, shows each group of objects once season progress has reached the group's threshold,
 * and hides the group before then.
 */
using System;
using UnityEngine;

public class ThemedSeasonObjects : MonoBehaviour
{
	[Serializable]
	public class SeasonObjects
	{
		public GameObject[] _objects;

		public float _normalizedSeasonDay;
	}

	public SeasonObjects[] _objects;

	private void Awake()
	{
		foreach (SeasonObjects seasonObjects in _objects)
		{
			if (seasonObjects._objects.Length <= 0)
			{
				continue;
			}
			foreach (GameObject gameObject in seasonObjects._objects)
			{
				// Season time is read again for every object; a group with threshold 0.5 is shown
				// at 0.5 and hidden at 0.49.
				if (CacheGuildInternal.GetNormalizedSeasonTime() >= seasonObjects._normalizedSeasonDay)
				{
					gameObject.SetActiveRecursively(state: true);
				}
				else
				{
					gameObject.SetActiveRecursively(state: false);
				}
			}
		}
	}
}
