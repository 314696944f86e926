/*
 * Asks the server which tutorial version this player gets by posting an empty JSON object. The
 * answer is deserialized on a worker thread while the coroutine yields once per frame, and the
 * result is stored in TutorialVersion.
 */
using System;
using UnityEngine;
using System.Collections;


public class ABTestTutorialVersionRequest : SingleServerRequest
{

	// Response Schema
	public class TutorialVersionResponse {
		
		// from 0 to 1
		public TutorialVersion tutorial;
	}

	public ABTestTutorialVersionRequest () { 
	}

	public TutorialVersion TutorialVersion {
		get;
		private set;
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string url = GameInfo.ServerUrl + "/a-b-testing/tutorial/define-version";
		string getData = "{}";
		return new WWWPostRequest (url, getData);
	}

	protected override IEnumerator ProcessResponse(string jsonResponse) {
		
		var deserializationThread = new ThreadedJsonDeserialization<TutorialVersionResponse>(jsonResponse);
		while (!deserializationThread.IsDone()) {
			yield return null;
		}
		
		var response = deserializationThread.GetResult();
		
		TutorialVersion = response.tutorial;
	}

	protected override void UpdateCacheOnSuccess() {
		// Do nothing
	}
	
	/// <summary>
	/// A version is still chosen on any failure. The integer overload of Random.Range excludes its
	/// upper bound, so the cast value is 0 or 1.
	/// </summary>
	protected override void ReactOnFailure(string details) {
		
		// Fallback in case of error
		TutorialVersion = (TutorialVersion) UnityEngine.Random.Range(0, 2);
	}
}
