using System.Collections;
using UnityEngine;

/// <summary>
/// A coroutine with a result: the first value of type T that the routine yields ends it and becomes
/// Value. Yield coroutine to wait for it. Started through StartCoroutine&lt;T&gt; on a MonoBehaviour.
/// </summary>
public class Coroutine<T>
{
	public Coroutine coroutine;

	public T Value { get; private set; }

	public IEnumerator InternalRoutine(IEnumerator routine)
	{
		while (routine.MoveNext())
		{
			object yielded = routine.Current;
			if (yielded is T)
			{
				this.Value = (T)yielded;
				yield break;
			}
			yield return yielded;
		}
	}
}

public static class CoroutineExtensions
{
	public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour owner, IEnumerator routine)
	{
		Coroutine<T> result = new Coroutine<T>();
		result.coroutine = owner.StartCoroutine(result.InternalRoutine(routine));
		return result;
	}
}
