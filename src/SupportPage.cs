/*
 * Opens the support link in a browser, using cached version info or, when that is missing or
 * empty, GameInfo.SupportUrl, then waits on the browser coroutine.
 */
using System.Collections;
using UnityEngine;

public class SupportPage
{
	public static IEnumerator Open(MonoBehaviour mb, DesyncError error = null)
	{
		string link = string.Empty;
		if(CacheVersion.Info != null)
		{
			link = CacheVersion.Info.supportLink;
		}
		
		if(string.IsNullOrEmpty(link))
		{
			link = GameInfo.SupportUrl;
		}

		link += string.Empty;
		
		WebBrowser.OpenBrowser(link);
		
		yield return mb.StartCoroutine(WebBrowser.IsBrowserOpen());
	}
}
