// Stand-in for the Vungle Unity plugin 5.x (global class Vungle): init, load and play with no network, firing its
// static events on the next frames like the SDK; loads report "not playable" when AdStandIn.FailToLoad is set.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs : EventArgs
{
	public bool IsCompletedView { get; set; }
	public bool WasCallToActionClicked { get; set; }
}

public class Vungle
{
	public static event Action<string> onAdStartedEvent;
	public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
	public static event Action<string, bool> adPlayableEvent;
	public static event Action<string> onLogEvent;
	public static event Action onInitializeEvent;

	static bool m_bInitialized = false;
	static readonly HashSet<string> m_setPlayable = new HashSet<string>();

	public static void init(string a_strAppId, string[] a_arrPlacements)
	{
		StandInPump.Post(() =>
		{
			m_bInitialized = true;
			if (onInitializeEvent != null)
				onInitializeEvent();
		});
	}

	public static void loadAd(string a_strPlacementId)
	{
		StandInPump.Post(() =>
		{
			if (m_bInitialized == false)
				return;

			bool bPlayable = (AdStandIn.FailToLoad == false);
			if (bPlayable)
				m_setPlayable.Add(a_strPlacementId);
			if (adPlayableEvent != null)
				adPlayableEvent(a_strPlacementId, bPlayable);
		});
	}

	public static void playAd(string a_strPlacementId)
	{
		if (m_setPlayable.Remove(a_strPlacementId) == false)
		{
			if (onLogEvent != null)
				onLogEvent("playAd: placement " + a_strPlacementId + " is not playable");
			return;
		}

		StandInPump.Post(() =>
		{
			if (onAdStartedEvent != null)
				onAdStartedEvent(a_strPlacementId);

			// The ad is watched to its end over the next frame.
			StandInPump.Post(() =>
			{
				if (onAdFinishedEvent != null)
					onAdFinishedEvent(a_strPlacementId, new AdFinishedEventArgs { IsCompletedView = true, WasCallToActionClicked = false });
			});
		});
	}

	public static void onPause()
	{
	}

	public static void onResume()
	{
	}

	internal static void ResetStandIn()
	{
		onAdStartedEvent = null;
		onAdFinishedEvent = null;
		adPlayableEvent = null;
		onLogEvent = null;
		onInitializeEvent = null;
		m_bInitialized = false;
		m_setPlayable.Clear();
	}
}
