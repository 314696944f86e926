/*
 * Caches the version details taken from the check-version response. A null cache counts as dirty.
 * ForceInitialLoad queues a check-version request and waits for it, NotifyInfoLoaded stores a
 * result, and Info returns whatever is stored.
 */
using System.Collections;

public class CompleteVersionInfo
{
	public string gameVersion;
	public string downloadLink;
	public string spreadsheetVersion;
	public string supportLink;
	
	public CompleteVersionInfo(){}
	
	public static CompleteVersionInfo FromCheckVersionResponse( CheckVersionRequest.Response response )
	{
		return new CompleteVersionInfo()
		{
			gameVersion = response.version,
			downloadLink = response.download,
			spreadsheetVersion = response.spreadsheetVersion,
			supportLink = response.supportLink
		};
	}
}


public static class CacheVersion
{
	private static CompleteVersionInfo _info;

	public static void SetDirty()
	{
		_info = null;
	}
	
	public static bool IsDirty
	{
		get { return _info == null; }
	}
	
	public static IEnumerator ForceInitialLoad()
	{
		// Does nothing when info is already cached. Otherwise it yields until the request
		// completes, without storing a result itself.
		if( _info == null)
		{
			CheckVersionRequest request = new CheckVersionRequest();
			RequestQueue.Instance.Add(request);
			
			yield return RequestQueue.Instance.StartCoroutine( request.WaitForCompletion() );
		}
	}
	
	public static void NotifyInfoLoaded( CompleteVersionInfo newInfo )
	{
		_info = newInfo;
	}
	
	public static CompleteVersionInfo Info
	{
		get
		{
			return _info;
		}
	}
}
