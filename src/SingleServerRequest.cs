/*
 * Base for requests made of a single WWW call. The subclass builds the request, and a non-empty
 * body goes to ProcessResponse before success is declared. An empty or null body sends the
 * request's error to ProcessError and then to DeclareFailure.
 */
using UnityEngine;
using System.Collections;

public abstract class SingleServerRequest : ServerRequest
{
	/// <summary>
	/// Set only once execution starts, so subclasses can use it in ProcessResponse but not in their
	/// constructors.
	/// </summary>
	protected MonoBehaviour _owner;
	
	protected SingleServerRequest ()
	{

	}

	protected override IEnumerator ExecuteUsingServer(MonoBehaviour owner)
	{
        _owner = owner;
        var request = CreateWWWRequest();
        yield return _owner.StartCoroutine(request.Execute());
        var result = request.GetResult();
		if (!string.IsNullOrEmpty(result)) {
            yield return _owner.StartCoroutine(ProcessResponse(result));
			DeclareSuccess();
		} else {
			ProcessError(request.GetError());
			DeclareFailure(request.GetError());
		}
	}
	
    protected abstract WWWRequest CreateWWWRequest();
	protected virtual IEnumerator ProcessResponse(string jsonResponse) { yield break; }
	protected virtual void ProcessError(string error) {}
	
    /// <summary>
    /// Coroutines cannot return values, so the deserialized object is written into the caller's
    /// container once the worker thread finishes.
    /// </summary>
    protected IEnumerator DeserializeCoroutine<T>(string json, Container<T> container) {
        var deserialization = new ThreadedJsonDeserialization<T>(json);
        while (!deserialization.IsDone()) {
            yield return null;
        }
        container.value = deserialization.GetResult();
    }
}
