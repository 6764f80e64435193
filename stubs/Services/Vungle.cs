// Plain stand-in of the Vungle video-ad service (an ad service): an ad is ready when the host or a
// test says so, and playing it raises started, viewed (seconds watched of the total) and finished.
using System;

public static class Vungle
{
	public static event Action adStartedEvent, adFinishedEvent, cachedAdAvailableEvent;
	public static event Action<double, double> videoViewedEvent;
	static bool ready;
	// How much of the ad the viewer watches, in seconds; a test can cut it short.
	public static double AdLength = 30, Watched = 30;

	public static bool AdReady
	{
		set
		{
			ready = value;
			if (value && cachedAdAvailableEvent != null) cachedAdAvailableEvent();
		}
	}

	public static bool isAdvertAvailable() { return ready; }

	public static void playAd()
	{
		if (!ready) return;
		if (adStartedEvent != null) adStartedEvent();
		if (videoViewedEvent != null) videoViewedEvent(Watched, AdLength);
		if (adFinishedEvent != null) adFinishedEvent();
	}
}
