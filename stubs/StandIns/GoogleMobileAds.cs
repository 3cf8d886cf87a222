// Stand-in for the Google Mobile Ads Unity plugin 5.x (namespace GoogleMobileAds.Api): banner, interstitial and
// rewarded video that load and play through with no network, firing their events on the next frames like the SDK.
// Also holds AdStandIn, the settings shared by the three ad stand-ins (this file, UnityAds.cs, Vungle.cs).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Settings and state of the ad stand-ins that a test can read or change.</summary>
public static class AdStandIn
{
	/// <summary>When set, every ad network fails to load (no fill), so the failure paths run.</summary>
	public static bool FailToLoad = false;

	/// <summary>The last banner and interstitial made (AdManager keeps its own private).</summary>
	public static GoogleMobileAds.Api.BannerView LastBanner = null;
	public static GoogleMobileAds.Api.InterstitialAd LastInterstitial = null;

	/// <summary>Clears the settings and every ad network's state and event handlers (GMA, Unity Ads, Vungle).</summary>
	public static void Reset()
	{
		FailToLoad = false;
		LastBanner = null;
		LastInterstitial = null;
		GoogleMobileAds.Api.RewardBasedVideoAd.ResetStandIn();
		UnityEngine.Advertisements.Advertisement.ResetStandIn();
		Vungle.ResetStandIn();
	}
}

// Events the SDK declares but that only the real user or network raises (a click-through closing, leaving the app).
#pragma warning disable CS0067

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition
	{
		Bottom = 1,
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	/// <summary>A banner shows itself once loaded, until hidden or destroyed.</summary>
	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdClosed;

		public bool Visible { get; private set; }
		public bool Destroyed { get; private set; }

		public BannerView(string a_strAdUnitId, AdSize a_size, AdPosition a_position)
		{
			AdStandIn.LastBanner = this;
		}

		public void LoadAd(AdRequest a_request)
		{
			StandInPump.Post(() =>
			{
				if (Destroyed || AdStandIn.FailToLoad)
					return;
				Visible = true;
				if (OnAdLoaded != null)
					OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public void Hide()
		{
			Visible = false;
		}

		public void Destroy()
		{
			Visible = false;
			Destroyed = true;
		}
	}

	/// <summary>A full-screen ad: loads, and when shown it closes on the next frame and fires OnAdClosed.</summary>
	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdClosed;

		public bool Showing { get; private set; }
		bool m_bLoaded = false;

		public InterstitialAd(string a_strAdUnitId)
		{
			AdStandIn.LastInterstitial = this;
		}

		public void LoadAd(AdRequest a_request)
		{
			StandInPump.Post(() =>
			{
				if (AdStandIn.FailToLoad == false)
					m_bLoaded = true;
			});
		}

		public bool IsLoaded()
		{
			return m_bLoaded;
		}

		public void Show()
		{
			if (m_bLoaded == false || Showing)
				return;

			m_bLoaded = false;
			Showing = true;
			StandInPump.Post(() =>
			{
				Showing = false;
				if (OnAdClosed != null)
					OnAdClosed(this, EventArgs.Empty);
			});
		}
	}

	/// <summary>The rewarded video singleton: loads on request; Show opens it, plays it through, rewards 1 and closes.</summary>
	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd m_instance = new RewardBasedVideoAd();

		public static RewardBasedVideoAd Instance
		{
			get { return m_instance; }
		}

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;
		public event EventHandler<Reward> OnAdRewarded;

		public bool Showing { get; private set; }
		bool m_bLoaded = false;

		RewardBasedVideoAd()
		{
		}

		internal static void ResetStandIn()
		{
			m_instance = new RewardBasedVideoAd();
		}

		public void LoadAd(AdRequest a_request, string a_strAdUnitId)
		{
			StandInPump.Post(() =>
			{
				if (AdStandIn.FailToLoad)
				{
					if (OnAdFailedToLoad != null)
						OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
					return;
				}

				m_bLoaded = true;
				if (OnAdLoaded != null)
					OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded()
		{
			return m_bLoaded;
		}

		public void Show()
		{
			if (m_bLoaded == false || Showing)
				return;

			m_bLoaded = false;
			Showing = true;
			StandInPump.Post(() =>
			{
				if (OnAdOpening != null)
					OnAdOpening(this, EventArgs.Empty);
				if (OnAdStarted != null)
					OnAdStarted(this, EventArgs.Empty);

				// The video plays to its end over the next frame, then the reward comes before the close.
				StandInPump.Post(() =>
				{
					Showing = false;
					if (OnAdRewarded != null)
						OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
					if (OnAdClosed != null)
						OnAdClosed(this, EventArgs.Empty);
				});
			});
		}
	}
}
