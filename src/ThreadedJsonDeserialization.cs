/*
 * Deserializes a JSON string into T with JsonFx. It runs on a new thread when
 * GameInfo.optionAsyncDeserialization is set and otherwise inside the constructor. Callers poll
 * IsDone, then read GetResult.
 */
using System;
using System.Threading;
using UnityEngine;
using JsonFx.Json;

public class ThreadedJsonDeserialization<T>
{
    private string stringToDeserialize;

    private Thread thread;

    private T result;
    
    private bool done;

    private string stack;

    public ThreadedJsonDeserialization(string stringToDeserialize)
    {
        this.stringToDeserialize = stringToDeserialize;
        done = false;

        if (GameInfo.optionAsyncDeserialization)
        {
            thread = new Thread(Deserialize);
            thread.Start();
        }
        else
        {
            Deserialize();
        }
    }

    private void Deserialize()
    {
        try
        {
            result = JsonReader.Deserialize<T>(stringToDeserialize);
            // done is set only after a successful parse, so a failed parse leaves IsDone false and
            // GetResult returning default(T).
            done = true;
        }
        catch (Exception)
        {
			string error = "Deserialization error for type: " + typeof(T);
			Debug.LogError(error);
		}
    }
    
    public bool IsDone()
    {
        return done;
    }

    public T GetResult()
    {
        return result;
    }
}
