// Stand-in for the Flurry analytics plug-in: prints each event it would send.
using UnityEngine;

public class FlurryLogger
{
	static readonly FlurryLogger instance = new FlurryLogger();
	public static FlurryLogger Instance { get { return instance; } }

	public void logEvent(string eventName) { Debug.Log("[Flurry] event: " + eventName); }
	public void logEvent(string eventName, bool timed) { Debug.Log("[Flurry] event: " + eventName + (timed ? " (timed)" : string.Empty)); }
	public void endTimedEvent(string eventName) { Debug.Log("[Flurry] end timed event: " + eventName); }
}
