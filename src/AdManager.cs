/*
 * Runs AdMob banner and interstitial ads and rotates rewarded video ads across AdMob, Unity Ads
 * and Vungle. Awake publishes the instance in the static field, InitAds must run before the banner
 * and interstitial calls, and each network's Init method must run before its show method will do
 * anything. All video networks share one pending result callback, which SDK event handlers invoke
 * with an int code: 1 rewarded, 2 completed with a call-to-action click, 0 Unity Ads show not
 * finished, -1 never became ready, -2 offline, -10 closed or not completed. After a show finishes,
 * AdMob and Vungle start loading their next ad.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour
{
	public static AdManager current = null;
	public delegate void CallbackFuncInt(int a_nRcode);

	string m_strBannerAdid = string.Empty;
	string m_strFadAdid = string.Empty;
	bool m_bUseBanner = false;
	bool m_bUseFad = false;
	bool m_bBannerShowing = false;

	private BannerView bannerView;
	private AdRequest adRequestBanner;
	private InterstitialAd interstitialAd;
	private AdRequest adRequestInterstitialAd;
	private AdRequest adRequestVideoAd;
	/// <summary>
	/// One slot shared by every video network, so starting a new show replaces any callback still
	/// waiting for a result.
	/// </summary>
	private CallbackFuncInt MovieAdCallback;

	public string UnityAdsKey =string.Empty;

	public string UnityZoneID = "rewardedVideoZone";
	/// <summary>
	/// At one retry per 0.5 s this waits about 7 seconds for the Unity Ads zone before reporting
	/// -1.
	/// </summary>
	private const int UNITYADS_MAX_RETRY_COUNT = 14;
	private int m_nUnityAdsRetryCount = 0;
	private string m_strAdmobMovieAdKey = string.Empty;
	private bool m_bInitAdmobVideoAd = false;
	/// <summary>
	/// Set when a show was asked for before an ad had loaded, so the OnAdLoaded handler shows it
	/// later.
	/// </summary>
	private bool m_bPlayAfterLoadAdmobVideoAd = false;
	private bool m_bInitUnityAd = false;
	/// <summary>
	/// 이용 가능한 광고 네트워크 리스트
	/// </summary>
	List<string> m_ltMovieAdQueue = new List<string>();
	private bool m_bInitVungle = false;
	private string[] m_arrVunglePlacementIDs;
	/// <summary>
	/// Placement last reported playable; empty means nothing is loaded, and it is cleared after
	/// each play.
	/// </summary>
	private string m_strLoadedVungleMovieAdPlacementID = string.Empty;
	private bool m_bPlayAfterLoadVungleAd = false;

	void Awake()
	{
		current = this;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if( pauseStatus )
		{
			Vungle.onPause();
		}
		else
		{
			Vungle.onResume();
		}
	}

	public void InitAds(bool a_bUseBanner, bool a_bUseFad, string a_strBannerAdid, string a_strFadAdid)
	{
		m_bUseBanner = a_bUseBanner;
		m_bUseFad = a_bUseFad;
		m_strBannerAdid = a_strBannerAdid;
		m_strFadAdid = a_strFadAdid;

		if(m_bUseBanner)
		{
			Debug.Log("Admob Banner Init - " + m_strBannerAdid);
			AdRequest.Builder adRequstBuilder = new AdRequest.Builder();
			adRequestBanner = adRequstBuilder.Build();
		}

		// The null check creates the interstitial and subscribes OnFadCloseCB only once, even
		// though SetFadOn calls this method again.
		if(m_bUseFad && interstitialAd == null)
		{
			Debug.Log("Admob Interstitial Ad Init - " + m_strFadAdid);
			AdRequest.Builder adRequstBuilder = new AdRequest.Builder();
			adRequestInterstitialAd = adRequstBuilder.Build();
			interstitialAd = new InterstitialAd(m_strFadAdid);
			interstitialAd.OnAdClosed += this.OnFadCloseCB;
		}
	}

	/// <summary>
	/// Turning the banner on only allows it; ShowBanner must still be called to create and load it.
	/// </summary>
	public void SetBannerOn(bool a_bOn)
	{
		m_bUseBanner = a_bOn;

		if(m_bUseBanner == false)
		{
			HideBanner();
		}
	}

	public void SetFadOn(bool a_bOn)
	{
		m_bUseFad = a_bOn;
		// The interstitial is built here when InitAds ran with full-screen ads off.
		InitAds(m_bUseBanner, m_bUseFad, m_strBannerAdid, m_strFadAdid);
	}

	public void ShowBanner()
	{
		if(m_bUseBanner == false)
			return;

		// A banner is created and loaded only when none exists. IsBannerOn turns true after
		// OnAdLoaded fires, not when this call returns.
		if(bannerView == null)
		{
			bannerView = new BannerView(m_strBannerAdid, AdSize.Banner, AdPosition.Bottom);
			bannerView.LoadAd (adRequestBanner);
			bannerView.OnAdLoaded += this.OnBannerLoadedCB;
			bannerView.OnAdClosed += this.OnBannerCloseCB;
		}
	}

	public void HideBanner()
	{
		if(bannerView != null)
		{
			bannerView.Hide();
			// Destroyed and nulled so the next ShowBanner builds a new view.
			bannerView.Destroy();
			bannerView = null;
		}

		m_bBannerShowing = false;
	}

	public bool IsBannerOn()
	{
		return m_bBannerShowing;
	}

	private void OnBannerLoadedCB(object sender, EventArgs args)
	{
		m_bBannerShowing = true;
	}

	private void OnBannerCloseCB(object sender, EventArgs args)
	{
		m_bBannerShowing = false;
	}

	public void ShowFad()
	{
		if(m_bUseFad == false)
			return;

		// If no ad is ready, this call only starts a load and shows nothing; a later call shows
		// the loaded ad.
		if(interstitialAd.IsLoaded())
			interstitialAd.Show();
		else
			interstitialAd.LoadAd (adRequestInterstitialAd);
	}

	private void OnFadCloseCB(object sender, EventArgs args)
	{
		if(m_bUseFad == false)
			return;

		// Preloads the next interstitial so the following ShowFad can show at once.
		interstitialAd.LoadAd (adRequestInterstitialAd);
	}

	/// <summary>
	/// Builds the request and subscribes handlers on the shared RewardBasedVideoAd.Instance but
	/// loads nothing; loading starts in LoadAdmobMovieAd.
	/// </summary>
	public bool InitAdmobMovieAd(string a_strAdKey)
	{
		AdRequest.Builder adRequstBuilder = new AdRequest.Builder();
		adRequestVideoAd = adRequstBuilder.Build();

		RewardBasedVideoAd.Instance.OnAdLoaded += (sender, args) =>
		{
			if(m_bPlayAfterLoadAdmobVideoAd)
			{
				m_bPlayAfterLoadAdmobVideoAd = false;
				ShowAdmobMovieAd(MovieAdCallback);
			}
		};

		RewardBasedVideoAd.Instance.OnAdFailedToLoad += (sender, args) =>
		{
			// A show waiting for this load reports -1 (not ready) instead of waiting for ever.
			if(m_bPlayAfterLoadAdmobVideoAd)
			{
				m_bPlayAfterLoadAdmobVideoAd = false;
				if(MovieAdCallback != null)	MovieAdCallback(-1);
			}
		};

		RewardBasedVideoAd.Instance.OnAdOpening += (sender, args) =>
		{

		};

		RewardBasedVideoAd.Instance.OnAdStarted += (sender, args) =>
		{

		};

		// Reports -10 when the ad closes while a callback is still set; the rewarded handler
		// clears the callback after it reports.
		RewardBasedVideoAd.Instance.OnAdClosed += (sender, args) =>
		{
			if(MovieAdCallback != null)
			{
				MovieAdCallback(-10);
			}
		};

		RewardBasedVideoAd.Instance.OnAdLeavingApplication += (sender, args) =>
		{

		};

		// A positive reward amount reports 1 and anything else -10; the callback is then cleared
		// and the next ad is preloaded.
		RewardBasedVideoAd.Instance.OnAdRewarded += (sender, args) =>
		{
			if(MovieAdCallback != null)
			{
				if(args.Amount > 0)
				{
					MovieAdCallback(1);
				}
				else
				{
					MovieAdCallback(-10);
				}
			}

			MovieAdCallback = null;
			LoadAdmobMovieAd();
		};

		m_strAdmobMovieAdKey = a_strAdKey;
		
		m_bInitAdmobVideoAd = true;
		m_bPlayAfterLoadAdmobVideoAd = false;
		
		return true;
	}

	public void LoadAdmobMovieAd()
	{
		// Does nothing until InitAdmobMovieAd has run with a non-empty key.
		if(m_bInitAdmobVideoAd && m_strAdmobMovieAdKey.Length > 0)
		{
			RewardBasedVideoAd.Instance.LoadAd(adRequestVideoAd, m_strAdmobMovieAdKey);
		}
	}

	/// <summary>
	/// Returns false only when not initialized or offline (offline also reports -2); true means a
	/// show or a load began and the result arrives later through the callback.
	/// </summary>
	public bool ShowAdmobMovieAd(CallbackFuncInt a_cb = null)
	{
		if(!m_bInitAdmobVideoAd)
			return false;

		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			if(a_cb != null)
			{
				a_cb(-2);
			}
			return false;
		}

		MovieAdCallback = a_cb;
		if(RewardBasedVideoAd.Instance.IsLoaded())
		{
			RewardBasedVideoAd.Instance.Show();
		}
		else
		{
			m_bPlayAfterLoadAdmobVideoAd = true;
			LoadAdmobMovieAd();
		}

		return true;
	}

	public bool ShowMovieAd(CallbackFuncInt a_cb = null)
	{
		// When the queue is empty it is rebuilt from whichever networks are initialized, in the
		// order AdMob, Vungle, Unity Ads.
		if(m_ltMovieAdQueue.Count < 1)
		{
			if(m_bInitAdmobVideoAd)
				m_ltMovieAdQueue.Add("AdmobVideoAd");
			if(m_bInitVungle)
				m_ltMovieAdQueue.Add("Vungle");
			if(m_bInitUnityAd)
				m_ltMovieAdQueue.Add("UnityAds");
		}

		if(m_ltMovieAdQueue.Count < 1)
			return false;

		// Moves the chosen network to the back. Example: [AdmobVideoAd, Vungle, UnityAds] picks
		// AdmobVideoAd and becomes [Vungle, UnityAds, AdmobVideoAd], so the next call picks
		// Vungle.
		string strNetwork = m_ltMovieAdQueue[0];
		m_ltMovieAdQueue.RemoveAt(0);
		m_ltMovieAdQueue.Add(strNetwork);

		bool bRet = false;
		switch(strNetwork)
		{
		case "UnityAds":		bRet = ShowUnityMovieAd(a_cb);			break;
		case "AdmobVideoAd":	bRet = ShowAdmobMovieAd(a_cb);			break;
		case "Vungle":			bRet = ShowVungleMovieAd(a_cb);			break;
		// Any name not matched above is shown through AdMob.
		default:				bRet = ShowAdmobMovieAd(a_cb);			break;
		}

		return bRet;
	}

	public void SetMovieAdPriority(string a_strPriodity)
	{
		// Entries are kept as written without trimming, so "Vungle, UnityAds" adds " UnityAds",
		// which matches no case and goes to AdMob.
		string[] arr = a_strPriodity.Split(',');
		m_ltMovieAdQueue.Clear();
		for(int i=0; i<arr.Length; i++)
		{
			m_ltMovieAdQueue.Add(arr[i]);
		}
	}

	/// <summary>
	/// The key and zone are stored even when the platform is unsupported and false is returned. The
	/// false argument to Initialize turns test mode off.
	/// </summary>
	public bool InitUnityMovieAd(string a_strAdKey, string a_strZoneID = "rewardedVideoZone")
	{
		UnityAdsKey = a_strAdKey;
		UnityZoneID = a_strZoneID;

		if (!UnityEngine.Advertisements.Advertisement.isSupported)
			return false;

		if (!UnityEngine.Advertisements.Advertisement.isInitialized)
			UnityEngine.Advertisements.Advertisement.Initialize(UnityAdsKey, false);

		m_bInitUnityAd = true;

		return true;
	}

	/// <summary>
	/// Reflects only Unity Ads, not AdMob or Vungle.
	/// </summary>
	public bool isShowingMovieAd {
		get {
			return UnityEngine.Advertisements.Advertisement.isShowing;
		}
	}

	public bool ShowUnityMovieAd(CallbackFuncInt a_cb = null)
	{
		if(!m_bInitUnityAd)
			return false;

		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			if(a_cb != null)
			{
				a_cb(-2);
			}
			return false;
		}

		MovieAdCallback = a_cb;
		// Each show request starts with a fresh retry budget.
		m_nUnityAdsRetryCount = 0;
		OnShowUnityMovieAd();

		return true;
	}

	private void OnShowUnityMovieAd()
	{
		if(m_nUnityAdsRetryCount < UNITYADS_MAX_RETRY_COUNT)
		{
			if (UnityEngine.Advertisements.Advertisement.IsReady(UnityZoneID))
			{
				UnityEngine.Advertisements.ShowOptions opts = new UnityEngine.Advertisements.ShowOptions();
				opts.resultCallback = OnUnityMovieAdResultCallback;

				UnityEngine.Advertisements.Advertisement.Show(UnityZoneID, opts);  
			}
			else
			{
				m_nUnityAdsRetryCount++;
				// Polls readiness by handing this method and a 0.5 delay to
				// HProcManager.RunOnMainThread.
				HProcManager.RunOnMainThread(OnShowUnityMovieAd, 0.5f);
			}
		}
		else
		{
			if(MovieAdCallback != null)
			{
				MovieAdCallback(-1);
			}
		}
	}

	private void OnUnityMovieAdResultCallback(UnityEngine.Advertisements.ShowResult result)
	{
		// Only Finished reports 1; every other result reports 0, and the callback stays set.
		if (result == UnityEngine.Advertisements.ShowResult.Finished)
		{
			if(MovieAdCallback != null)
			{
				MovieAdCallback(1);
			}
		}
		else
		{
			if(MovieAdCallback != null)
			{
				MovieAdCallback(0);
			}
		}
	}

	public void InitVungle(string a_strAppID, string a_strPlacementIDs)
	{
		// Until onInitializeEvent fires, m_bInitVungle stays false and ShowVungleMovieAd returns
		// false.
		Vungle.onAdStartedEvent += (string placementID) => {};

		Vungle.onAdFinishedEvent += (placementID, args) =>
		{
			if(MovieAdCallback != null)
			{
				if(args.IsCompletedView)
				{
					// A completed view reports 2 if the call-to-action was clicked and 1
					// otherwise; an incomplete view reports -10.
					if(args.WasCallToActionClicked)
						MovieAdCallback(2);
					else
						MovieAdCallback(1);
				}
				else
				{
					MovieAdCallback(-10);
				}
			}

			MovieAdCallback = null;
			// Clears the callback and loads the first placement again for the next show.
			LoadVungleMovieAd(0);
		};

		Vungle.adPlayableEvent += (placementID, adPlayable) =>
		{
			if(adPlayable)
			{
				// Records the placement that became playable and plays it now if a show is
				// waiting.
				m_strLoadedVungleMovieAdPlacementID = placementID;
				if(m_bPlayAfterLoadVungleAd)
				{
					m_bPlayAfterLoadVungleAd = false;
					ShowVungleMovieAd(MovieAdCallback);
				}
			}
		};

		Vungle.onLogEvent += (log) => {};

		Vungle.onInitializeEvent += () =>
		{
			m_bInitVungle = true;
			m_bPlayAfterLoadVungleAd = false;
			LoadVungleMovieAd(0);
		};

		// Placement IDs are split on commas without trimming.
		m_arrVunglePlacementIDs = a_strPlacementIDs.Split(',');
		Vungle.init(a_strAppID, m_arrVunglePlacementIDs);
	}

	public void LoadVungleMovieAd(int a_nAdIndex = 0)
	{
		// Returns without loading when the index is past the end of the placement list.
		if(a_nAdIndex >= m_arrVunglePlacementIDs.Length)
			return;

		string strPlacementID = m_arrVunglePlacementIDs[a_nAdIndex];
		Vungle.loadAd(strPlacementID);
	}

	public bool ShowVungleMovieAd(CallbackFuncInt a_cb = null)
	{
		if(!m_bInitVungle)
			return false;

		MovieAdCallback = a_cb;
		// When nothing is loaded it requests a load, marks the show as pending and returns true;
		// adPlayableEvent plays the ad later.
		if(m_strLoadedVungleMovieAdPlacementID.Length < 1)
		{
			m_bPlayAfterLoadVungleAd = true;
			LoadVungleMovieAd(0);
			return true;
		}

		Vungle.playAd(m_strLoadedVungleMovieAdPlacementID);
		// Cleared after playing so the next show waits for a new playable event.
		m_strLoadedVungleMovieAdPlacementID = string.Empty;

		return true;
	}
}
