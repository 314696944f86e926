/*
 * Wraps a Unity WWW download of a file and polls it in a coroutine with a 15 second limit. It then
 * returns the bytes, or an error string normalized to "408" or "404" where recognized.
 */
using UnityEngine;
using System;
using System.Collections;

public class S3Download
{
	private WWW _request;
	private bool _disposed;

	public S3Download(string baseUrl, string filename)
	{
		_request = new WWW(baseUrl + "/" + filename);
		_disposed = false;
	}
	
	public S3Download(string filename)
	{
		_request = new WWW(filename);
		_disposed = false;
	}	
	
	public IEnumerator Execute() {
		WWWRequest.PrintServerInteraction(_request.url, LogLevel.Important, true);
		
		// Give 15 seconds for information
		float timeout = 15f;
		float accTime = 0f;
		while (!_request.isDone) {
			yield return null;
			// Time is summed from frame deltas after each yield, so the limit is measured in
			// scaled game time. Exceeding it marks the download disposed and stops waiting, even
			// though the WWW itself is not stopped.
			accTime += Time.deltaTime;
			if (accTime > timeout) {
				_disposed = true;
				yield break;
			}
		}
	}
	
	public bool IsComplete() {
		bool returnValue = true;
		// True once the WWW finishes or the timeout has fired.
		return _request.isDone || _disposed == returnValue;
	}
	
	public byte[] GetResult() {
		if (!_disposed) {
			if (!string.IsNullOrEmpty(_request.error)) {
				WWWRequest.DebugLogServerInteraction(_request.error);
				return null;
			}
			return _request.bytes;
		}
		else {
			WWWRequest.DebugLogServerInteraction("408 Request TimeOut");
			return null;
		}
	}
	
	/// <summary>
	/// A timeout, whether from the local limit or the WWW error text, maps to "408", and the known
	/// not-found messages map to "404". Any other error text passes through unchanged, and a
	/// download with no error yields null.
	/// </summary>
	public string GetError() {
		if (!_disposed) {
			if(_request.error != null && _request.error.StartsWith(WWWRequest.errorMessage408)) {
				return "408";
			} 
			else if(_request.error != null && (
				_request.error.StartsWith(WWWRequest.errorMessage404[0]) ||
				_request.error.StartsWith(WWWRequest.errorMessage404[1]) ||
				_request.error.StartsWith(WWWRequest.errorMessage404[2])) ) {
				return "404";
			}
			else if(_request.error != null)
				return _request.error;
		}
		else {
			return "408";
		}
		
		return null;
	}
}
