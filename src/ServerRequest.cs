/*
 * Base for server requests. Execute runs the subclass's server coroutine, which marks the outcome
 * through DeclareSuccess or DeclareFailure. Afterwards the state is set and either the success
 * hook or the failure hook runs. Failure text is classified by status code into a desync report
 * for the central cache, and Retry returns a finished request to Ready.
 */
using UnityEngine;
using System.Collections;

public abstract class ServerRequest
{
	private RequestState state;
	private bool worked;
	private string errorDetails;

	public ServerRequest () {
		state = RequestState.Ready;
	}
	
	protected abstract IEnumerator ExecuteUsingServer(MonoBehaviour owner);
	protected virtual void UpdateCacheOnSuccess() {}
	protected virtual void ReactOnFailure(string details) {
		ReactOnFailure(details, GameRequests.Unknown);
	}

	/// <summary>
	/// Checks run in order, so text containing both "503" and "404" counts as maintenance.
	/// Unmatched failures use errorCode, which is 0 unless a caller passes one.
	/// </summary>
	protected void ReactOnFailure(string details, GameRequests request, int errorCode = 0)
	{
		FileLogger.Write(details);

		if (details.Contains ("503")) {
			CentralCache.NotifyDesync (new DesyncError (DesyncErrorType.Maintenance, details, request, 503));
		} else if (details.Contains ("408") || details.StartsWith (WWWRequest.errorMessage408)) {
			CentralCache.NotifyDesync (new DesyncError (DesyncErrorType.Timeout, details, request, 408));
		} else if (details.Contains ("404") 
		          || details.StartsWith (WWWRequest.errorMessage404 [0]) 
		          || details.StartsWith (WWWRequest.errorMessage404 [1]) 
		          || details.StartsWith (WWWRequest.errorMessage404 [2])) {
			CentralCache.NotifyDesync (new DesyncError (DesyncErrorType.RequestFailed, details, request, 404));
		} else {
			CentralCache.NotifyDesync (new DesyncError (DesyncErrorType.RequestFailed, details, request, errorCode));
		}
	}
	
	public void Retry() {
		state = RequestState.Ready;
	}
	
	public RequestState GetState() {
		return state;
	}
	
	public bool IsComplete() {
		return (state == RequestState.Successful || state == RequestState.Failed);
	}

	public bool WasSuccessful()
	{
		return (state == RequestState.Successful);
	}

	public bool WasFailed()
	{
		return (state == RequestState.Failed);
	}
	
	public IEnumerator Execute(MonoBehaviour owner) {
		// Resetting the outcome means a subclass that declares nothing ends as a failure with
		// empty details.
		worked = false;
		errorDetails = string.Empty;
		
		// A request not in Ready only logs an error here; the server coroutine still runs
		// afterwards.
		if(state != RequestState.Ready) {
			Debug.LogError("Could not execute request, state = " + state);
		} else {
			state = RequestState.Executing;
		}
		
		yield return owner.StartCoroutine(ExecuteUsingServer(owner));
		
		// State is set before the hooks run, so they already see Successful or Failed.
		if (worked) {
			state = RequestState.Successful;
			UpdateCacheOnSuccess();
		} else {
			state = RequestState.Failed;
			ReactOnFailure(errorDetails);
		}
	}
	
	/// <summary>
	/// Yields each frame until the state is Successful or Failed. On a request left in Ready it
	/// never finishes.
	/// </summary>
	public IEnumerator WaitForCompletion() {
		while (!IsComplete()) {
			yield return null;
		}
	}

	protected void DeclareSuccess() {
		worked = true;
	}

	protected void DeclareFailure() {
		DeclareFailure (string.Empty);
	}

	protected void DeclareFailure(string errorDetails) {
		worked = false;
		this.errorDetails = errorDetails;
	}
}
