/*
 * Runs server requests one at a time, in the order they were added. Add puts a request on a
 * pending queue. Each frame, Update polls the active request and, once it has finished, starts the
 * next one as a coroutine on this component and notifies the registered listeners. IsEmpty, Flush
 * and Clear all work on the same two pieces of state: the pending queue and the single active
 * request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BaseRequestQueue : MonoBehaviour
{
	/// <summary>
	/// Requests waiting to run, in FIFO order; GrabNextRequest is the only place that dequeues from
	/// it.
	/// </summary>
	private Queue<ServerRequest> _requestsPending;
	/// <summary>
	/// The request being executed, or null when idle; while it is set, nothing else is dequeued.
	/// </summary>
	private ServerRequest _currentRequest;

	/// <summary>
	/// UTC DateTime ticks of the last successful completion; it stays 0 until a request succeeds
	/// and is not changed by failures.
	/// </summary>
	public long LastTime { get; protected set; }

	private void Awake()
	{
		_currentRequest = null;
		_requestsPending = new Queue<ServerRequest>();
		// The queue survives scene loads, so pending requests are not lost when the scene changes.
		DontDestroyOnLoad(gameObject);

		LastTime = 0;
	}

	private void Update()
	{
		if (_currentRequest != null)
		{
			UpdateCurrentRequest();
		}

		// This is checked after the update, so a request that finished this frame is replaced in
		// the same frame rather than the next.
		if (_currentRequest == null && _requestsPending.Count > 0)
		{
			GrabNextRequest();
		}
	}

	private void UpdateCurrentRequest()
	{
		if (_currentRequest.IsComplete())
		{
			if (!_currentRequest.WasSuccessful())
			{
				WWWRequest.PrintServerInteraction("Request " + _currentRequest + " failed.", LogLevel.Important, true);

				_currentRequest = null;
			}
			else
			{
				WWWRequest.PrintServerInteraction("Request " + _currentRequest + " completed successfully.", LogLevel.Important, true);

				_currentRequest = null;
				// Only the success branch records the time.
				LastTime = DateTime.UtcNow.Ticks;
			}
		}
	}

	private void GrabNextRequest()
	{
		_currentRequest = _requestsPending.Dequeue();
		// The coroutine is started with this component as its owner before listeners are told, so
		// a listener sees a request already running.
		StartCoroutine(_currentRequest.Execute(this));

		WWWRequest.PrintServerInteraction("Executing request " + _currentRequest + ".", LogLevel.Important, true);

		if (requestSentEvent != null)
		{
			requestSentEvent(_currentRequest);
		}
	}

	public void Add(ServerRequest request)
	{
		_requestsPending.Enqueue(request);

		WWWRequest.PrintServerInteraction("Added request " + request + ".", LogLevel.Verbose, true);
	}

	/// <summary>
	/// Coroutine that yields one frame at a time until nothing is pending and nothing is active.
	/// </summary>
	public IEnumerator Flush()
	{
		while (!IsEmpty())
		{
			yield return null;
		}
	}

	public bool IsEmpty()
	{
		return _requestsPending.Count == 0 && _currentRequest == null;
	}

	public void Clear()
	{
		// This only drops the reference; the coroutine started in GrabNextRequest is not stopped
		// here.
		_currentRequest = null;
		_requestsPending.Clear();
	}

	public delegate void RequestSentDelegate(ServerRequest request);
	private event RequestSentDelegate requestSentEvent;

	public void RegisterRequestSentListener(RequestSentDelegate d)
	{
		requestSentEvent += d;
	}
}
