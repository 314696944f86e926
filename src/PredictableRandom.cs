using System.Collections.Generic;

/// <summary>
/// Weighted draw without streaks: each round of draws holds every value exactly its weight in times,
/// in shuffled order. With weights {25, 75}, every 100 draws give the first value 25 times.
/// </summary>
public class PredictableRandom<T> : IRandom<T>
{
	private List<T> _bag;
	private T[] _values;
	private int[] _weights;

	public PredictableRandom(T[] values, int[] weights)
	{
		this._values = values;
		this._weights = weights;
		this._bag = new List<T>();
	}

	public T GetRandom()
	{
		if (this._bag.Count == 0)
		{
			for (int i = 0; i < this._values.Length; i++)
			{
				for (int j = 0; j < this._weights[i]; j++)
				{
					this._bag.Add(this._values[i]);
				}
			}
		}
		int index = UnityEngine.Random.Range(0, this._bag.Count);
		T value = this._bag[index];
		this._bag.RemoveAt(index);
		return value;
	}
}
