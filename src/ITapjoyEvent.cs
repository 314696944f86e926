/*
 * Callbacks over the life of a Tapjoy event: sending succeeded or failed, content appeared or
 * disappeared, and an action was requested.
 */
using UnityEngine;

public interface ITapjoyEvent {
	/// <summary>
	/// The bool tells the listener whether content came back with the successful send.
	/// </summary>
	void SendEventSucceeded(TapjoyEvent tapjoyEvent, bool contentIsAvailable);
	void SendEventFailed(TapjoyEvent tapjoyEvent, string error);
	void ContentDidAppear(TapjoyEvent tapjoyEvent);
	void ContentDidDisappear(TapjoyEvent tapjoyEvent);
	void DidRequestAction(TapjoyEvent tapjoyEvent, TapjoyEventRequest tapjoyEventRequest);
}
