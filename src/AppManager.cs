/*
 * Coordinates app-wide flows from one MonoBehaviour, which is published through the static current
 * field. Awake starts the helper managers, picks a language and reloads the saved charge queues,
 * then starts server init; a successful launch instantiates the SuperView prefab. Item purchases,
 * illustration unlocks and event rewards follow one pattern: check connectivity or a local limit,
 * show the loading popup, call m_appData.server, then in the callback hide the loading popup,
 * usually show a localized alert and pass the result code to a stored caller callback. Store
 * receipts and free-charge credits reported from the native side are not credited at once; they go
 * into saved queues that Update drains every half second, one server request at a time under
 * m_bProcessingCharge. Login, purchase and event-reward callbacks are each held in a single field,
 * so each flow expects one request in flight, and many results also send a gold-change log through
 * AvocadoSDK_Unity_Plugin.SendALog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AvocadoSDK_Unity;

public class AppManager : MonoBehaviour
{
	public const bool DevPopup = false;
	public const bool DevMode = false;

	public const bool DevLogin = false;
	public const string DevLoginID = "dev.tester@studio.example";
	public const int DevLoginType = 1;

	public const int ApiVer = 2;

	/// <summary>
	/// Static switch that, when true, adds Debug.Log output in the Google and Facebook login
	/// callbacks and in LoadChargeList.
	/// </summary>
	public static bool DEBUG_MODE = false;

	/// <summary>
	/// Prefab instantiated by OnInitSuperView once server init succeeds.
	/// </summary>
	public SuperView m_objSuperView;

	/// <summary>
	/// Static handle to the live instance; set in Awake and cleared in OnDestroy only while it
	/// still points at this instance, so destroying a second instance does not null out the first.
	/// </summary>
	public static AppManager current;
	
	/// <summary>
	/// Cached in Awake from DataManager; user, server, device, option and app-value state are all
	/// reached through it in this class.
	/// </summary>
	private DataManager.AppData m_appData;
	
	/// <summary>
	/// Seconds since the last queue check; Update resets it to zero once it reaches
	/// m_fCheckChargeInterval.
	/// </summary>
	private float m_fCheckChargeTimeCur;
	private float m_fCheckChargeInterval = 0.5f;
	
	/// <summary>
	/// Product ID of the purchase started by InAppBilling; OnIABRequestResult only calls
	/// m_cbInAppBilling when the pid of the processed queue item matches it.
	/// </summary>
	private string m_strInAppBillingIdCur = string.Empty;
	
	/// <summary>
	/// Set on each BuyItem call and read in OnBuyItemResponse: silent-success hides the success and
	/// already-owned (102) alerts, and silent-failed hides the 100, 101 and 103 alerts.
	/// </summary>
	private bool m_bBuyItemSilentSuccess;
	private bool m_bBuyItemSilentFailed;
	
	/// <summary>
	/// Caller callback for InAppBilling; it can receive -1 (unknown ID) or 10 (already owned) at
	/// once, or later the server code for the matching queue item.
	/// </summary>
	private CallbackFuncInt m_cbInAppBilling;
	/// <summary>
	/// Callback and popup switch for the current EventReward request; each call overwrites both,
	/// and OnEventRewardResult reads them when the server answers.
	/// </summary>
	private ServerData.CallbackFuncResponse m_cbEventReward;
	private bool m_bEventRewardShowResultPopup = true;
	
	/// <summary>
	/// Snapshot of today's count and date taken by CallMovieAd; OnMovieAdResult saves count+1 under
	/// this captured date, so an ad that ends after midnight is counted for the day it started.
	/// </summary>
	private int m_nMovieAdTodayCountCur;
	private string m_strMovieAdTodayDate = string.Empty;
	
	/// <summary>
	/// Login callback shared by every login path; the last Try*Login call wins, and
	/// OnUserLoginResult does nothing while it is null.
	/// </summary>
	private CallbackFuncBool m_cbLogin;
	
	private ServerData.CallbackFuncResponse m_cbBuyItem;
	
	private ServerData.CallbackFuncResponse m_cbAddIllust;
	
	/// <summary>
	/// True after OnCallFreeCharge opened a native screen with the loading popup; OnResume uses it
	/// to hide that popup when the app returns.
	/// </summary>
	private bool m_bFreeChargeLoading;
	/// <summary>
	/// Gate for OnCheckChargeList: set before a queue request is sent and cleared in the matching
	/// result callback, or at once for skipped items, so at most one free-charge or IAB request is
	/// in flight.
	/// </summary>
	private bool m_bProcessingCharge;
	
	/// <summary>
	/// Pending store receipts, each the raw string passed to OnReceiveIAB; only the head is
	/// processed.
	/// </summary>
	private List<ProcDataItem> m_ltProcIABQueue = new List<ProcDataItem>();
	/// <summary>
	/// Receipts that are finished (credited, duplicate, restored or failed verification); kept and
	/// saved so a repeated native report of the same string is ignored.
	/// </summary>
	private List<ProcDataItem> m_ltProcIABEndedList = new List<ProcDataItem>();
	
	/// <summary>
	/// Pending free-charge credit strings and, below, the finished ones, handled the same way as
	/// the IAB pair.
	/// </summary>
	private List<ProcDataItem> m_ltProcFreeChargeQueue = new List<ProcDataItem>();
	private List<ProcDataItem> m_ltProcFreeChargeEndedList = new List<ProcDataItem>();
	
	/// <summary>
	/// Lock object held for the whole body of OnPushInfo.
	/// </summary>
	private object m_objLockPushInfo = new object();
	
	/// <summary>
	/// Event chosen by ProcEvent; the OnProcEvent* helpers and their later result handlers read
	/// this field, so a newer ProcEvent call changes which event those handlers reward.
	/// </summary>
	private AppValues.EventItem m_selEventItem;

	public delegate void CallbackFuncBool(bool a_bBool);
	public delegate void CallbackFuncInt(int a_nResult);
	public delegate void CallbackFuncString(string a_strData);
	
	/// <summary>
	/// Queue entry: the raw native result string plus an active flag. An item that fails is marked
	/// inactive and moved to the back. SaveChargeList writes only strData, so every item rebuilt by
	/// LoadChargeList starts active again.
	/// </summary>
	public class ProcDataItem
	{
		public string strData = string.Empty;
		public bool bActive = true;

		public ProcDataItem(string a_strData)
		{
			strData = a_strData;
		}
	}
	
	/// <summary>
	/// Order matters: m_appData and current are set before the managers start, and LoadChargeList
	/// restores the queues before OnInit begins the launch and login flow.
	/// </summary>
	void Awake()
	{
		m_appData = DataManager.shared().appData;
		
		current = this;
		
		HCamera.DefaultSize = 4.0f;
		HScreen.SetDevScreenSize(450.0f,800.0f);

		HProcManager.Init();
		HProcManager.InitThread();
		
		NativeManager.Init();
		HDownloadManager.Init();
		ResManager.shared();
		SocialManager.Init();
		
		AvocadoSDK_Unity_Plugin.InitAvocadoSDK();
		
		// Keeps the device screen from sleeping while the app runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// Default language index is 1; Japanese maps to 3 and any Chinese variant to 2, and a
		// saved SELECTED_LANGUAGE value overrides both. The same index picks from
		// {"ko","en","tw","jp"} elsewhere in this class, so 1 gives "en", 2 "tw" and 3 "jp".
		int nLangIndex = 1;
		switch(Application.systemLanguage)
		{
			case SystemLanguage.Japanese:		nLangIndex = 3; break;
				
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:	nLangIndex = 2; break;
		}
		Language.LANGUAGE_TYPE = DataManager.GetInt("SELECTED_LANGUAGE",nLangIndex);
		
		LoadChargeList();	// IAB 검증 및 충전소 수금대상 리스트 로드.
		
		OnInit();
		
		Input.multiTouchEnabled = false;
	}

	void OnDestroy()
	{
		if(current == this)	current = null;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Adds up frame time and polls the charge queues every 0.5 s. The timer restarts at zero,
		// so overshoot is dropped: after a 0.52 s tick the next wait starts from 0, not 0.02.
		m_fCheckChargeTimeCur += Time.deltaTime;
		if(m_fCheckChargeTimeCur >= m_fCheckChargeInterval)
		{
			m_fCheckChargeTimeCur = 0.0f;
			OnCheckChargeList();
		}
	}
	
	public void OnInit()
	{
		// Saved data is loaded first so the stored user number is known; the native side is told
		// about it only when it is above zero, and OnAppLaunch is handed to HProcManager for the
		// main thread instead of running inline.
		m_appData.LoadData();
		if(m_appData.user.nUserNo > 0)	NativeManager.CallUserLogin(m_appData.user.nUserNo.ToString());
		
		HProcManager.RunNextFrameOnMainThread(this.OnAppLaunch,"none",2);
	}
	
	public void UpdateLanguage()
	{
		SuperView.current.UpdateLanguage();
	}
	
	void OnAppLaunch()
	{
		// Server init reports success or failure to OnAppLaunchResult.
		m_appData.server.InitRenleto(OnAppLaunchResult);
	}
	
	public void OnResume()
	{
		// Only clears the loading popup opened by OnCallFreeCharge; other loading popups are left
		// alone.
		if(m_bFreeChargeLoading)
		{
			m_bFreeChargeLoading = false;
			SuperView.current.HidePopupLoading();
		}
	}
	
	public void OnUpdatePushInfo()
	{
		
	}
	
	void OnAppLaunchResult(bool a_bResult)
	{
		// On success the home directory path is stored before the SuperView is created. On failure
		// only a native alert is shown and no view is built.
		if(a_bResult)
		{
			m_appData.device.strHomeDirPath = ResManager.shared().GetAppHomeDirPath();

			OnInitSuperView();
		}
		else
		{
			NativeManager.CallSimpleAlert(Language.GetString("CHECK_INTERNET_POPUP_APP_QUIT"));
		}
	}
	
	void OnInitSuperView()
	{
		SuperView superView = Instantiate(m_objSuperView) as SuperView;
	}
	
	void OnLaunchFailedPopupResult(int a_nResult, object a_objArg)
	{
		NativeManager.CallBackButtonInMain();
	}

	public void WriteServerLog(string a_strLogText)
	{
		m_appData.server.WriteServerLog(a_strLogText);
	}
	
	public void OnPushView(string a_strPopupName)
	{
		// Maps a popup name to a SuperView push; names other than these two are ignored.
		switch(a_strPopupName)
		{
		case "UIPackagePopup":
			SuperView.current.PushPackagePopup(0);
			break;

		case "UIBuyGoldPopup":
			SuperView.current.PushBuyGoldPopup();
			break;
		}
	}
	
	public void CheckAppVersion()
	{
	}

	public void UpdateUserInfo()
	{
		// Refreshes each screen that is currently open, plus the gold display on the scene object
		// named TopBar; null or missing views are skipped.
		if(UILobby.current != null)	UILobby.current.UpdateView();
		if(UIGame.current != null)	UIGame.current.UpdateView();
		if(UIBuyGoldPopup.current != null)	UIBuyGoldPopup.current.UpdateView();
		if(UIDate.current != null)	UIDate.current.UpdateView();
		
		GameObject objTopBar = GameObject.Find("TopBar");
		if(objTopBar != null && objTopBar.GetComponent<TopViewManager>() != null)	objTopBar.GetComponent<TopViewManager>().RepreshGold();
	}

	public void CallFreeCharge(int a_nFreeChargeIndex = -1)
	{
		// Index -1 (the default) or any out-of-range index uses nFreeChargeMainIndex and shows no
		// alert, even if that entry is not handled. An in-range index is mapped through
		// nFreeChargeIndex, and an unhandled mapped value shows NOT_READY_YET. Example: with
		// nFreeChargeIndex = {3, 7}, index 0 calls OnCallFreeCharge(3), index 1 maps to 7 and gets
		// the alert, and index 5 falls back to the main index.
		if(a_nFreeChargeIndex < 0 || a_nFreeChargeIndex >= m_appData.appValue.nFreeChargeIndex.Length)
		{
			OnCallFreeCharge(m_appData.appValue.nFreeChargeMainIndex);
			return;
		}

		if(!OnCallFreeCharge(m_appData.appValue.nFreeChargeIndex[a_nFreeChargeIndex]))
		{
			SuperView.current.PushPopupAlert(Language.GetString("NOT_READY_YET")
			                                         ,null,Language.GetString("POPUP_OK"),string.Empty);
		}
	}
	
	public void TryAutoLogin(CallbackFuncBool a_cb)
	{
		// Proceeds only with a saved user number above zero and a non-empty account ID; otherwise
		// it returns without calling a_cb. The saved account type is reused, so a type 1 account
		// logs back in as type 1.
		if(m_appData.user.nUserNo <= 0)
		{
			return;
		}
		
		if(m_appData.user.strUserAcntID.Length > 0)
		{
			SuperView.current.ShowPopupLoading(true);
			m_cbLogin = a_cb;
			m_appData.server.Login(m_appData.user.strUserAcntID,m_appData.user.nUserAcntType,OnUserLoginResult);
		}
	}

	public void InAppBilling(string a_strIabID, CallbackFuncInt a_cb)
	{
		// Results for the caller: -1 at once when the ID has no IabInfoItem, and 10 at once when
		// HasIabItem finds every linked shop item owned. Otherwise the native store is opened and
		// the outcome comes back later through OnReceiveIAB, the queue and OnIABRequestResult.
		Debug.Log("InAppBilling => " + a_strIabID);
		IabInfoItem iabItem = ResManager.shared().GetIabInfoItem(a_strIabID);
		if(iabItem == null)
		{
			a_cb.Invoke(-1);
			return;
		}
		
		if(HasIabItem(a_strIabID))
		{
			a_cb.Invoke(10);
			return;
		}

		m_cbInAppBilling = a_cb;
		// The stored ID is the item's strPID, matched later against the pid tag inside the queued
		// receipt.
		m_strInAppBillingIdCur = iabItem.strPID;
		NativeManager.CallBuyItemIAB(m_strInAppBillingIdCur);
	}

	public bool HasIabItem(string a_strIabID)
	{
		// True only when the item lists at least one shop item number and the user owns every one
		// of them; an unknown ID or a null or empty list gives false.
		IabInfoItem iabItem = ResManager.shared().GetIabInfoItem(a_strIabID);
		if(iabItem == null)	return false;
		
		if(iabItem.nShopItemNo != null && iabItem.nShopItemNo.Length > 0)
		{
			bool bHasIabItem = true;
			
			for(int i=0;i<iabItem.nShopItemNo.Length;i++)
			{
				if(m_appData.user.HasItem(iabItem.nShopItemNo[i]) == false)
				{
					bHasIabItem = false;
					break;
				}
			}
			
			return bHasIabItem;
		}

		return false;
	}
	
	public void BuyItem(int a_nShopItemResNo, ServerData.CallbackFuncResponse a_cb, bool a_bSilentSuccess = false, bool a_bSilentFailed = false)
	{
		// When offline, the alert is shown and the method returns without calling a_cb.
		if(HUtil.IsConnectedInternet() == false)
		{
			SuperView.current.PushPopupAlert(Language.GetString("CHECK_INTERNET")
			                                         ,null,"확인",string.Empty);
			return;
		}
		
		// The silent flags and callback live in fields, so a second BuyItem before the first
		// response replaces them for both responses.
		m_bBuyItemSilentSuccess = a_bSilentSuccess;
		m_bBuyItemSilentFailed = a_bSilentFailed;
		m_cbBuyItem = a_cb;
		SuperView.current.ShowPopupLoading(true);
		m_appData.server.BuyItem(a_nShopItemResNo,OnBuyItemResponse);
	}

	public void AddIllust(int a_nResNo, ServerData.CallbackFuncResponse a_cb)
	{
		// An item that is already owned answers a_cb with code 1 at once.
		if(m_appData.user.HasItem(a_nResNo))
		{
			if(a_cb != null)	a_cb.Invoke(1,string.Empty);
			return;
		}
		
		// The local ILLUST_ flag and a temporary item are recorded before the connectivity check,
		// so an unlock made offline still counts locally and IsAddedIllust retries the server call
		// later.
		DataManager.SetBool("ILLUST_" + a_nResNo,true);
		m_appData.user.AddTemporaryItem(a_nResNo,false);

		if(HUtil.IsConnectedInternet() == false)
		{
			SuperView.current.PushPopupAlert(Language.GetString("CHECK_INTERNET_ADD_ILLUST")
			                                         ,null,"확인",string.Empty);
			return;
		}

		m_cbAddIllust = a_cb;
			
		SuperView.current.ShowPopupLoading(true);
		m_appData.server.BuyItem(a_nResNo,OnAddIllustResponse);
	}

	public bool IsAddedIllust(int a_nResNo)
	{
		// Reconciles the local ILLUST_ flag with server ownership. Flag set but not owned starts
		// AddIllust (with no callback) when online; owned but no flag writes the flag. The result
		// is true when either source is true, so an offline-only unlock still reads as added.
		bool bHasResult = m_appData.user.HasItem(a_nResNo);
		bool bHasIllust = DataManager.GetBool("ILLUST_" + a_nResNo,false);
		
		if(bHasResult == false && bHasIllust == true)
		{
			if(HUtil.IsConnectedInternet())	AddIllust(a_nResNo,null);
		}
		else if(bHasResult == true && bHasIllust == false)
		{
			DataManager.SetBool("ILLUST_" + a_nResNo,true);
		}
	
		if(bHasIllust == true || bHasResult == true)	return true;
	
		return false;
	}
	
	public bool IsActor5Hidden()
	{
		// A saved DEV_ACTOR5_HIDDEN pref, when present, decides the result directly.
		if(PlayerPrefs.HasKey("DEV_ACTOR5_HIDDEN"))	return DataManager.GetBool("DEV_ACTOR5_HIDDEN");
		bool bHidden = false;
		// Checks illustrations 11002, 11004, 11006 and 11008 (11002 + i*2 for i = 0..3) and
		// reports hidden if any one is missing; each check can also start an AddIllust sync
		// through IsAddedIllust.
		for(int i=0;i<4;i++)
		{
			if(IsAddedIllust(11002 + i * 2) == false)
			{
				bHidden = true;
				break;
			}
		}
		
		return bHidden;
	}

	public void EventReward(int a_nEventNo, ServerData.CallbackFuncResponse a_cb = null, bool a_bShowResultPopup = true)
	{
		// Both fields are set before the offline check, so the offline path also reports code 104
		// to a_cb.
		m_bEventRewardShowResultPopup = a_bShowResultPopup;
		m_cbEventReward = a_cb;

		if(HUtil.IsConnectedInternet() == false)
		{
			if(m_bEventRewardShowResultPopup)
			{
				SuperView.current.PushPopupAlert(Language.GetString("CHECK_INTERNET")
				                                         ,null,"확인",string.Empty);
			}
			
			if(m_cbEventReward != null)	m_cbEventReward.Invoke(104,string.Empty);
			
			return;
		}

		// 보상조건 test.
		AppValues.EventItem eventItem = m_appData.appValue.GetEventItem(a_nEventNo);
		// Counter key per user, limit type and event: user 42, type 1, event 7 gives
		// EVENT_REWARD_STATUS_42_1_7. Limit type 2 appends today's yyyyMMdd, so each day gets a
		// fresh key.
		string strDateKey = "EVENT_REWARD_STATUS_" + m_appData.user.nUserNo + "_" + eventItem.nLimitType + "_" + a_nEventNo;
		if(eventItem.nLimitType == 2)
		{
			string strCurDate = DateTime.Now.ToString("yyyyMMdd");
			strDateKey = strDateKey + "_" + strCurDate;
		}
		int nCurCount = DataManager.GetInt(strDateKey,0);
		// A missing key reads 0, so with nLimitCount 3 the fourth request (stored count 3) is
		// refused locally without a server call.
		if(nCurCount >= eventItem.nLimitCount)
		{
			if(eventItem.nLimitType == 2)
			{
				if(m_bEventRewardShowResultPopup)
				{
					SuperView.current.PushPopupAlert(Language.GetString("EVENT_DAILY_LIMIT_MESSAGE")
				                                         	,null,"확인",string.Empty);
				}
			}
			else
			{
				if(m_bEventRewardShowResultPopup)
				{
					SuperView.current.PushPopupAlert(Language.GetString("EVENT_LIMIT_MESSAGE")
				                                         	,null,"확인",string.Empty);
				}
			}
			
			// A local refusal is reported as 102 with the same et and elc tags that
			// OnEventRewardResult parses from a server 102.
			if(m_cbEventReward != null)	m_cbEventReward.Invoke(102,"<et>" + eventItem.nLimitType + "</et>" + "<elc>" + eventItem.nLimitCount + "</elc>");
			
			return;
		}
		
		SuperView.current.ShowPopupLoading(true);
		m_appData.server.EventReward(a_nEventNo,OnEventRewardResult);
	}
	
	private void OnEventRewardResult(int a_nRcode, string a_strData)
	{
		// Hides the loading popup that EventReward showed, for every result code.
		SuperView.current.HidePopupLoading();
		
		// The event number comes from the response's eno tag, not from the request.
		int nEventNo = HString.ParsingXml(a_strData,"eno",0,-1,string.Empty).ToAtoi();

		if(a_nRcode == 1)
		{
			// 보상조건 test
			AppValues.EventItem eventItem = m_appData.appValue.GetEventItem(nEventNo);
			// Must be built exactly as in EventReward so that the local limit check reads this
			// counter.
			string strDateKey = "EVENT_REWARD_STATUS_" + m_appData.user.nUserNo + "_" + eventItem.nLimitType + "_" + nEventNo;
			if(eventItem.nLimitType == 2)
			{
				string strCurDate = DateTime.Now.ToString("yyyyMMdd");
				strDateKey = strDateKey + "_" + strCurDate;
			}
			int nCurCount = DataManager.GetInt(strDateKey,0);
			// The local count grows only after the server confirms success, so refused or failed
			// requests do not use up the limit.
			nCurCount++;
			DataManager.SetInt(strDateKey,nCurCount);

			int nAmount = HString.ParsingXml(a_strData,"ag",0,-1,string.Empty).ToAtoi();
			if(nAmount > 0)
			{
				if(m_bEventRewardShowResultPopup)
				{
					string[] strLanguageCode = {"ko", "en", "tw", "jp"};
					// Event names hold one entry per language under ko/en/tw/jp tags. When the tag
					// for the current language is empty, the message drops the bracketed prefix;
					// otherwise it reads "[name] " followed by the reward text with [AMOUNT]
					// replaced.
					string strLanguageParam = HString.ParsingXml(eventItem.strName,strLanguageCode[Language.LANGUAGE_TYPE],0,-1,string.Empty).ToString();
					
					string strMessage = "[" + strLanguageParam + "] " + Language.GetString("EVENT_REWARD_MESSAGE");
					if(strLanguageParam.Length < 1)	strMessage = Language.GetString("EVENT_REWARD_MESSAGE");
					strMessage = strMessage.Replace("[AMOUNT]",HString.ToItoa(nAmount));
					SoundManager.current.PlayRecvGoldEffect();
					SuperView.current.PushPopupAlert(strMessage
					                                         ,null,"확인",string.Empty);
				}

				UpdateUserInfo();
				
				int	nRecvGold = nAmount;
				// Gold log format is before/+gained/after, with before = current balance minus the
				// amount: a balance of 150 after a reward of 50 gives 100/+50/150.
				string strResult = (m_appData.user.nUserGold - nRecvGold) + "/+" + nRecvGold + "/" + m_appData.user.nUserGold;
				AvocadoSDK_Unity_Plugin.SendALog(m_appData.user.nUserNo.ToString(),"3",new string[]{"4",nRecvGold.ToString(),"[이벤트]_" + eventItem.strName,strResult});
			}
			else
			{
				if(m_bEventRewardShowResultPopup)
				{
					SuperView.current.PushPopupAlert(Language.GetString("EVENT_NO_REWARD_MESSAGE")
				                                         ,null,"확인",string.Empty);
				}
			}
		}
		else if(a_nRcode == 101)	// Login key fail.
		{
			if(m_bEventRewardShowResultPopup)
			{
				SuperView.current.PushPopupAlert(Language.GetString("LOGIN_KEY_FAIL_MESSAGE")
				                                         ,null,"확인",string.Empty);
			}
		}
		else if(a_nRcode == 102)	// 보상횟수 초과.
		{
			int nLimitType = HString.ParsingXml(a_strData,"et",0,-1,string.Empty).ToAtoi();
			int nLimitCount = HString.ParsingXml(a_strData,"elc",0,-1,string.Empty).ToAtoi();

			if(nLimitType == 2)
			{
				if(m_bEventRewardShowResultPopup)
				{
					SuperView.current.PushPopupAlert(Language.GetString("EVENT_DAILY_LIMIT_MESSAGE")
				                                         ,null,"확인",string.Empty);
				}
			}
			else
			{
				if(m_bEventRewardShowResultPopup)
				{
					SuperView.current.PushPopupAlert(Language.GetString("EVENT_LIMIT_MESSAGE")
				                                         ,null,"확인",string.Empty);
				}
			}
		}
		else if(a_nRcode == 103)	// 미등록이벤트
		{
			if(m_bEventRewardShowResultPopup)
			{
				SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE")
				                                         ,null,"확인",string.Empty);
			}
		}
		else
		{
			if(m_bEventRewardShowResultPopup)
			{
				SuperView.current.PushPopupAlert(Language.GetString("EVENT_FAILED_MESSAGE")
				                                         ,null,"확인",string.Empty);
			}
		}

		// The caller's callback gets the raw server code and data for every outcome, after any
		// popup.
		if(m_cbEventReward != null)	m_cbEventReward.Invoke(a_nRcode, a_strData);
	}
	
	public void ProcLink(string a_strLinkParam)
	{
		if(a_strLinkParam.Length < 1)	return;
		
		if(a_strLinkParam.Contains("http://") || a_strLinkParam.Contains("https://"))
		{
			Application.OpenURL(a_strLinkParam);
			return;
		}
		
		// Otherwise the view and linkparam tags pick an in-app target: UIPopupNotice opens the
		// notice whose number is linkparam, while UIEventCard and unknown views do nothing.
		string strLinkView = HString.ParsingXml(a_strLinkParam,"view",0,-1,string.Empty).ToString();
		string strLinkParam = HString.ParsingXml(a_strLinkParam,"linkparam",0,-1,string.Empty).ToString();
		switch(strLinkView)
		{
		case "UIPopupNotice":
			SuperView.current.PushNoticePopup(HString.ToAtoi(strLinkParam));
			break;
			
		case "UIEventCard":
			break;
		}
	}

	public int GetMovieAdCountToday()
	{
		// Dates are compared as yyyyMMdd strings. On the first call of a new day, or with no saved
		// date, both keys are reset and 0 is returned, so reading the count also does the daily
		// rollover.
		string strLastMovieAdDate = DataManager.GetString("LAST_MOVIE_AD_DATE",string.Empty);
		string strCurDate = DateTime.Now.ToString("yyyyMMdd");
		int nTodayMovieAdCount = DataManager.GetInt("MOVIE_AD_TODAY_COUNT",0);
		if(strCurDate.CompareTo(strLastMovieAdDate) != 0)
		{
			DataManager.SetString("LAST_MOVIE_AD_DATE",strCurDate);
			DataManager.SetInt("MOVIE_AD_TODAY_COUNT",0);
			nTodayMovieAdCount = 0;
		}

		return nTodayMovieAdCount;
	}

	public void CallMovieAd(bool a_bShowMessagePopup = true)
	{
		if(HUtil.IsConnectedInternet() == false)
		{
			if(a_bShowMessagePopup)
			{
				SuperView.current.PushPopupAlert(Language.GetString("CHECK_INTERNET")
				                                         ,null,"확인",string.Empty);
			}
			
			return;
		}
		
		int nMovieAdTodayCount = GetMovieAdCountToday();
		
		// Refused once today's count reaches the daily maximum: with a maximum of 5 and a count of
		// 5, the limit message shows 5 and no ad starts.
		if(nMovieAdTodayCount >= m_appData.appValue.nMovieAdMaxCountPerDay)
		{
			string strMsg = Language.GetString("MOVIE_AD_LIMIT_MESSAGE");
			strMsg = strMsg.Replace("[AMOUNT]",HString.ToItoa(m_appData.appValue.nMovieAdMaxCountPerDay));
			if(a_bShowMessagePopup)
			{
				SuperView.current.PushPopupAlert(strMsg
				                                         ,null,"확인",string.Empty);
			}
			return;
		}
		
		string strCurDate = DateTime.Now.ToString("yyyyMMdd");
		
		m_nMovieAdTodayCountCur = nMovieAdTodayCount;
		m_strMovieAdTodayDate = strCurDate;
		
		// The loading popup and Android toast appear only when the ad manager accepted the
		// request; otherwise nothing is shown.
		bool bResult = AdManager.current.ShowMovieAd(OnMovieAdsResult);
		if(bResult == true)
		{
			SuperView.current.ShowPopupLoading(true);
			if(DataManager.bIsAndroid)	NativeManager.CallToast(Language.GetString("MOVIE_AD_READY_MESSAGE"));
		}
	}
	
	private void OnMovieAdsResult(int a_nRcode)
	{
		// Ad result codes: 1 and 2 ask the server for the reward with false and true respectively;
		// -1, -10 and other negatives show a message (a toast on Android, a popup elsewhere); 0
		// and other positive codes only hide the loading popup.
		SuperView.current.HidePopupLoading();
		
		if(a_nRcode == 1)	// Reward & Skiped.
		{
			SuperView.current.ShowPopupLoading(true);
			m_appData.server.MovieAdReward(false,OnMovieAdResult);
		}
		else if(a_nRcode == 2)	// Reward & Not skipable.
		{
			SuperView.current.ShowPopupLoading(true);
			m_appData.server.MovieAdReward(true,OnMovieAdResult);
		}
		else if(a_nRcode < 0)	// Fail
		{
			if(a_nRcode == -1)	// Fail To Launch.
			{
				if(DataManager.bIsAndroid)	NativeManager.CallToast(Language.GetString("MOVIE_AD_FAILED_1_MESSAGE"));
				else
				{
					SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_FAILED_1_MESSAGE")
				                                         ,null,"확인",string.Empty);	
				}
			}
			else if(a_nRcode == -10)	// No Reward By Not Skipped.
			{
				if(DataManager.bIsAndroid)	NativeManager.CallToast(Language.GetString("MOVIE_AD_NO_REWARD_MESSAGE"));
				else
				{
					SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_NO_REWARD_MESSAGE")
				                                         ,null,"확인",string.Empty);	
				}
			}
			else
			{
				if(DataManager.bIsAndroid)	NativeManager.CallToast(Language.GetString("MOVIE_AD_FAILED_MESSAGE"));
				else
				{
					SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_FAILED_MESSAGE")
				                                         ,null,"확인",string.Empty);	
				}
			}
		}
	}
	
	private void OnMovieAdResult(int a_nRcode, string a_strData)
	{
		SuperView.current.HidePopupLoading();
		
		if(a_nRcode == 1)
		{
			// The snapshot count goes up by one and is saved with its captured date: a count of 2
			// at ad start is stored as 3.
			m_nMovieAdTodayCountCur++;
			DataManager.SetInt("MOVIE_AD_TODAY_COUNT",m_nMovieAdTodayCountCur);
			DataManager.SetString("LAST_MOVIE_AD_DATE",m_strMovieAdTodayDate);
			
			int nAmount = HString.ParsingXml(a_strData,"ag",0,-1,string.Empty).ToAtoi();
			
			SoundManager.current.PlayRecvGoldEffect();
			string strMessage = Language.GetString("MOVIE_AD_REWARD_MESSAGE");
			strMessage = strMessage.Replace("[AMOUNT]",HString.ToItoa(nAmount));
			SuperView.current.PushPopupAlert(strMessage
				                                 ,null,"확인",string.Empty);
			
			
			UpdateUserInfo();
			
			if(UIBuyGoldPopup.current != null)	UIBuyGoldPopup.current.UpdateView();
			
			int	nRecvGold = nAmount;
			string strResult = (m_appData.user.nUserGold - nRecvGold) + "/+" + nRecvGold + "/" + m_appData.user.nUserGold;
			AvocadoSDK_Unity_Plugin.SendALog(m_appData.user.nUserNo.ToString(),"3",new string[]{"2",nRecvGold.ToString(),"동영상 광고",strResult});
		}
		else if(a_nRcode == 101)	// Login key fail.
		{
			SuperView.current.PushPopupAlert(Language.GetString("LOGIN_KEY_FAIL_MESSAGE")
				                                 ,null,"확인",string.Empty);
		}
		else if(a_nRcode == 102)	// 보상횟수 초과.
		{
			// Server code 102 shows the same limit text as the local check in CallMovieAd.
			string strMsg = Language.GetString("MOVIE_AD_LIMIT_MESSAGE");
			strMsg = strMsg.Replace("[AMOUNT]",HString.ToItoa(m_appData.appValue.nMovieAdMaxCountPerDay));
			SuperView.current.PushPopupAlert(strMsg
				                                 ,null,"확인",string.Empty);
		}
		else
		{
			SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_FAILED_MESSAGE")
				                                 ,null,"확인",string.Empty);
		}
	}
	
	public void CallDice()
	{
		// Needs an open UIDice screen; the server reply goes straight to
		// UIDice.current.OnDiceRewardResult.
		if(UIDice.current == null)	return;
		
		if(HUtil.IsConnectedInternet() == false)
		{
			SuperView.current.PushPopupAlert(Language.GetString("CHECK_INTERNET")
			                                         ,null,"확인",string.Empty);
			return;
		}
		
		// Daily rollover with its own LAST_DICE_DATE and DICE_TODAY_COUNT keys, done the same way
		// as GetMovieAdCountToday.
		string strLastDiceDate = DataManager.GetString("LAST_DICE_DATE",string.Empty);
		string strCurDate = DateTime.Now.ToString("yyyyMMdd");
		int nTodayDiceCount = DataManager.GetInt("DICE_TODAY_COUNT",0);
		if(strCurDate.CompareTo(strLastDiceDate) != 0)
		{
			DataManager.SetString("LAST_DICE_DATE",strCurDate);
			DataManager.SetInt("DICE_TODAY_COUNT",0);
			nTodayDiceCount = 0;
		}
		
		if(nTodayDiceCount >= m_appData.appValue.nDiceMaxCountPerDay)
		{
			string strMsg = Language.GetString("DICE_LIMIT_MESSAGE");
			strMsg = strMsg.Replace("[AMOUNT]",HString.ToItoa(m_appData.appValue.nDiceMaxCountPerDay));
			SuperView.current.PushPopupAlert(strMsg
			                                         ,null,"확인",string.Empty);
			return;
		}
		
		m_appData.server.DiceReward(UIDice.current.OnDiceRewardResult);
	}

#region Login

	public void TryGuestLogin(CallbackFuncBool a_cb)
	{
		SuperView.current.ShowPopupLoading(true);
		m_cbLogin = a_cb;
		// Guest logins use the literal ID guest and account type 0; the Google path uses type 1
		// and the Facebook path type 2, and all three end in OnUserLoginResult.
		string strUserID = "guest";
		int nUserAcntType = 0;
		m_appData.server.Login(strUserID,nUserAcntType,OnUserLoginResult);
	}

	public void TryGoogleLogin(CallbackFuncBool a_cb)
	{
		m_cbLogin = a_cb;
		// The loading popup is shown only after the native Google call reports success.
		NativeManager.CallGoogleLogin(OnLoginGoogleResult);
	}
	
	private void OnLoginGoogleResult(string a_strResult)
	{
		if(DEBUG_MODE)	Debug.Log("OnLoginGoogleResult => " + a_strResult);
		
		// A result whose rc is not 1 only hides the loading popup and leaves m_cbLogin uncalled.
		int nRcode = HString.ParsingXml(a_strResult,"rc",0,-1,string.Empty).ToAtoi();
		if(nRcode == 1)	// Google login success.
		{
			// The email tag becomes the login ID.
			string strUserID = HString.ParsingXml(a_strResult,"email",0,-1,string.Empty).ToString();
			
			string strLoginID = strUserID;
			int nUserAcntType = 1;	// Google acount type.
			SuperView.current.ShowPopupLoading(true);
			m_appData.server.Login(strLoginID,nUserAcntType,OnUserLoginResult);
		}
		else	// Google login failed.
		{
			SuperView.current.HidePopupLoading();
		}
	}
	
	public void TryFacebookLogin(CallbackFuncBool a_cb)
	{
		m_cbLogin = a_cb;
		SocialManager.share().FacebookLogin(OnFacebookLoginResult);
	}
	
	private void OnFacebookLoginResult(string a_strResult, object a_obj)
	{
		if(DEBUG_MODE)	Debug.Log("OnFacebookGoogleResult => " + a_strResult);
		
		
		// An empty result only hides the loading popup; a non-empty result whose rc is not 1 shows
		// a failure alert. Neither path calls m_cbLogin.
		if(a_strResult.Length > 0)
		{
			int nRcode = HString.ParsingXml(a_strResult,"rc",0,-1,string.Empty).ToAtoi();
			if(nRcode == 1)	// Facebook login success.
			{
				// The userid tag becomes the login ID.
				string strUserID = HString.ParsingXml(a_strResult,"userid",0,-1,string.Empty).ToString();
				
				string strLoginID = strUserID;
				int nUserAcntType = 2;	// Facebook acount type.
				SuperView.current.ShowPopupLoading(true);
				m_appData.server.Login(strLoginID,nUserAcntType,OnUserLoginResult);
			}
			else	// Facebook login failed.
			{
				SuperView.current.PushPopupAlert(Language.GetString("FACEBOOK_LOGIN_FAILED_MESSAGE")
					                                 ,null,"확인",string.Empty);
			}
		}
		else
		{
			SuperView.current.HidePopupLoading();
		}
	}

	public void FacebookSharePhoto(string a_strContentsUrl, string a_strContentsTitle, 
	                      string a_strContentsCaption, string a_strContentsDescription, 
	                      string a_strPhotoUrl, SocialManager.CallbackFuncResult a_cb)
	{
		// Wraps the fields in url, title, capt, desc and imgurl tags in that order, e.g.
		// <url>u</url><title>t</title>..., while the overload below takes such a string already
		// built.
		string strSharedData = string.Empty;
		strSharedData = strSharedData + "<url>" + a_strContentsUrl + "</url>";
		strSharedData = strSharedData + "<title>" + a_strContentsTitle + "</title>";
		strSharedData = strSharedData + "<capt>" + a_strContentsCaption + "</capt>";
		strSharedData = strSharedData + "<desc>" + a_strContentsDescription + "</desc>";
		strSharedData = strSharedData + "<imgurl>" + a_strPhotoUrl + "</imgurl>";
		
		SocialManager.share().FacebookFeedShare(strSharedData,a_cb);
	}
	
	public void FacebookSharePhoto(string a_strParams, SocialManager.CallbackFuncResult a_cb)
	{
		SocialManager.share().FacebookFeedShare(a_strParams,a_cb);
	}
	
	private void OnUserLoginResult(int a_nResult, string a_strResponse)
	{
		// Hides the loading popup for every result, even when no login callback is stored.
		SuperView.current.HidePopupLoading();
		
		// Nothing else happens when no login callback is stored.
		if(m_cbLogin != null)
		{
			// On code 1 the user's callback is not called here; it is called with true from
			// OnGetGameDataResult after the game data request. Any other code reaches the false
			// call below.
			if(a_nResult == 1)
			{
				// Pushes the Att popup when Attlist is not empty.
				if(m_appData.user.Attlist.Count > 0)	SuperView.current.PushAttPopup();
				// Ad setup runs inside try so that an exception is written to the server log
				// instead of stopping the rest of the login.
				try
				{
					// Banner setup is skipped when the user has bBannerOff; each movie-ad network
					// starts only when its key or ID is non-empty.
					if(!m_appData.user.bBannerOff)	AdManager.current.InitAds(m_appData.appValue.bUseAdmobBanner,m_appData.appValue.bUseAdmobFad,m_appData.appValue.strAdmobBannerAdid,m_appData.appValue.strAdmobFadAdid);
					if(m_appData.appValue.strUnityAdsKey.Length > 0)
					{
						AdManager.current.InitUnityMovieAd(m_appData.appValue.strUnityAdsKey,m_appData.appValue.strUnityAdsZoneID);
					}
					
					if(m_appData.appValue.strAdmobVideoAdid.Length > 0)
					{
						AdManager.current.InitAdmobMovieAd(m_appData.appValue.strAdmobVideoAdid);
					}
					
					AdManager.current.SetMovieAdPriority(m_appData.appValue.strMovieAdPriority);
					if(m_appData.appValue.bUseFad)			GameObject.Find("2CatsManager").SendMessage("GetStartFad");
					if(m_appData.appValue.bUseQuitPopup)	GameObject.Find("2CatsManager").SendMessage("GetStartQad");
				}
				catch(Exception e)
				{
					AppManager.current.WriteServerLog("[" + name + "] " + e.ToString());
				}
				
				NativeManager.CallGetPushInfo();
				// The server's save is asked for before the screens read it; the log-in goes on whatever it answers.
				m_appData.server.GetGameData(m_appData.user.nUserNo,OnGetGameDataResult);
				return;
			}
			
			m_cbLogin.Invoke((a_nResult == 1) ? true : false);
		}
	}
	
	private void OnGetGameDataResult(int a_nResult, string a_strResponse)
	{
		m_cbLogin.Invoke(true);
	}
	
	private void OnCheckAppVersionPopupResult(int a_nResult, object a_objArg)
	{
		// Button index 0 opens the store URL for Android or iOS; other platforms and buttons do
		// nothing.
		if(a_nResult == 0)
		{
			if(DataManager.bIsAndroid)
			{
				Application.OpenURL(m_appData.appValue.strMarketUrlAnd);
			}
			else if(DataManager.bIsIOS)
			{
				Application.OpenURL(m_appData.appValue.strMarketUrlIos);
			}
		}
	}
#endregion
	
#region ITEM Charge
	
	private void OnBuyItemResponse(int a_nRcode, string a_strData)
	{
		// Result codes: 1 success, 102 already owned (hidden by the silent-success flag, not the
		// silent-failed one), and 100, 101, 103 alerts hidden by silent-failed; other codes show
		// nothing. m_cbBuyItem receives every code at the end.
		SuperView.current.HidePopupLoading();
		
		if(a_nRcode == 1)	// success
		{
			int nItemNo = HString.ParsingXml(a_strData,"sino",0,-1,string.Empty).ToAtoi();

			if(m_bBuyItemSilentSuccess == false)
			{
				// Integer division picks item numbers 60000 to 69999 for the substory message,
				// e.g. 60012 / 10000 = 6.
				if(nItemNo / 10000 == 6)
				{
					SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_SUCCESS_SUBSTORY")
				                                         ,null,"확인",string.Empty);
				}
				else
				{
					SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_SUCCESS")
				                                         ,null,"확인",string.Empty);
				}
			}
			
			UpdateUserInfo();
			
			int nPrice = HString.ParsingXml(a_strData,"sip",0,-1,string.Empty).ToAtoi();
			// Spending is logged only for a positive price and an item number inside one of the
			// ranges below; an unmatched number leaves strIndustry empty and skips the log.
			if(nPrice > 0)
			{
				string strIndustry = string.Empty;
				string strDetails = string.Empty;

				if(nItemNo >= 31001 && nItemNo <= 31009)	// 스페셜 스텝권
				{
					strIndustry = "1";
					strDetails = nItemNo.ToString();
				}
				else if(nItemNo >= 30001 && nItemNo <= 30999)	// 패키지
				{
					strIndustry = "2";
					strDetails = "25";
				}
				else if(nItemNo >= 60001 && nItemNo <= 60999)	// 일러스트
				{
					strIndustry = "3";
					strDetails = nItemNo.ToString();
				}
				else if(nItemNo >= 21001 && nItemNo <= 21007)	// 네코키요
				{
					// The hero name key comes from the offset: 21003 gives HERO_2_NAME.
					int nHeroIndex = nItemNo - 21001;

					strIndustry = "4";
					strDetails = Language.GetString("HERO_" + nHeroIndex + "_NAME") + "_" + nItemNo;
				}
				else if(nItemNo >= 21011 && nItemNo <= 21015)	// 네코키요 Id2
				{
					// The second block offsets by 21010, so 21012 also gives HERO_2_NAME and 21011
					// gives HERO_1_NAME.
					int nHeroIndex = nItemNo - 21010;
					
					strIndustry = "4";
					strDetails = Language.GetString("HERO_" + nHeroIndex + "_NAME") + "_" + nItemNo;
				}
				else if(nItemNo >= 50001 && nItemNo <= 51999)	// 테마
				{
					strIndustry = "5";
					strDetails = nItemNo.ToString();
				}
				else if(nItemNo >= 32001 && nItemNo <= 32099)	// 구워먹는 MEAT
				{
					strIndustry = "6";
					strDetails = nItemNo.ToString();
				}
				
				if(strIndustry.Length > 0)
				{
					int	nUseGold = nPrice;
					// Spend log format is before/-spent/after with before = balance + price: a
					// balance of 70 after spending 30 gives 100/-30/70.
					string strResult = (m_appData.user.nUserGold + nUseGold) + "/-" + nUseGold + "/" + m_appData.user.nUserGold;
					AvocadoSDK_Unity_Plugin.SendALog(m_appData.user.nUserNo.ToString(),"4",new string[]{strIndustry,nUseGold.ToString(),strDetails,strResult});
				}
			}
		}
		else if(a_nRcode == 102)	// already has
		{
			if(m_bBuyItemSilentSuccess == false)
			{
				SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_102")
				                                         ,null,"확인",string.Empty);
			}
		}
		else	// error
		{
			if(m_bBuyItemSilentFailed == false)
			{
				if(a_nRcode == 100)	// login key fail
				{
					SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_100")
				                                         ,null,"확인",string.Empty);
				}
				else if(a_nRcode == 101)	// pay fail - not enough gold
				{
					SoundManager.current.PlayNeedGoldEffect();
					SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_101")
				                                         ,OnNotEnoughGoldPopupResult,"확인",string.Empty);
				}
				else if(a_nRcode == 103)	// already sold
				{
					SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_103")
				                                         ,null,"확인",string.Empty);
				}
			}
		}
		
		if(m_cbBuyItem != null)	m_cbBuyItem.Invoke(a_nRcode, a_strData);
	}
	
	private void OnNotEnoughGoldPopupResult(int a_nButtonIndex, object a_obj)
	{
		// Any button on the not-enough-gold alert opens the gold shop.
		SuperView.current.PushBuyGoldPopup();
	}
	
	private void OnAddIllustResponse(int a_nRcode, string a_strData)
	{
		// Only hides the loading popup and forwards the code; the local flag and temporary item
		// were already set in AddIllust.
		SuperView.current.HidePopupLoading();

		if(m_cbAddIllust != null)	m_cbAddIllust.Invoke(a_nRcode, a_strData);
	}
	
#endregion	// ITEM Charge
	
#region FREE CHARGE

	private bool OnCallFreeCharge(int a_nIndex)
	{
		bool bResult = false;
		
		// Indexes 1 to 4 each set m_bFreeChargeLoading, show the loading popup and call a native
		// screen, returning true. Any other index returns false and shows nothing.
		if(a_nIndex >= 1 && a_nIndex <= 4)
		{
			m_bFreeChargeLoading = true;
			SuperView.current.ShowPopupLoading(true);
		}
		
		switch(a_nIndex)
		{
		case 1:
			NativeManager.CallNAS();
			bResult = true;
			break;
			
		case 2:
			NativeManager.CallAdPOPcorn();
			bResult = true;
			break;
			
		case 3:
			NativeManager.CallTapjoy();
			bResult = true;
			break;
			
		case 4:
			NativeManager.CallTNK();
			bResult = true;
			break;
		}
		
		return bResult;
	}
	
#endregion	// FREE CHARGE
	
#region PROC QUEUE

	private void SaveChargeList()
	{
		// Writes all four lists every time as joined tags: items a and b in the IAB queue become
		// <iabitem>a</iabitem><iabitem>b</iabitem> under IAB_QUEUE. bActive is not written.
		string strSaveData = string.Empty;
		for(int i=0;i<m_ltProcIABQueue.Count;i++)
		{
			strSaveData = strSaveData + "<iabitem>" + m_ltProcIABQueue[i].strData + "</iabitem>";
		}
		DataManager.SetString("IAB_QUEUE",strSaveData);
		
		strSaveData = string.Empty;
		for(int i=0;i<m_ltProcIABEndedList.Count;i++)
		{
			strSaveData = strSaveData + "<iabitem>" + m_ltProcIABEndedList[i].strData + "</iabitem>";
		}
		DataManager.SetString("IAB_QUEUE_END_LIST",strSaveData);
		
		strSaveData = string.Empty;
		for(int i=0;i<m_ltProcFreeChargeQueue.Count;i++)
		{
			strSaveData = strSaveData + "<fcitem>" + m_ltProcFreeChargeQueue[i].strData + "</fcitem>";
		}
		DataManager.SetString("FREE_CHARGE_QUEUE",strSaveData);
		
		strSaveData = string.Empty;
		for(int i=0;i<m_ltProcFreeChargeEndedList.Count;i++)
		{
			strSaveData = strSaveData + "<fcitem>" + m_ltProcFreeChargeEndedList[i].strData + "</fcitem>";
		}
		DataManager.SetString("FREE_CHARGE_END_LIST",strSaveData);
	}
	
	private void LoadChargeList()
	{
		// Clears and rebuilds the four lists from the keys and tags SaveChargeList uses; a missing
		// key reads as empty and gives an empty list.
		m_ltProcIABQueue.Clear();
		m_ltProcIABEndedList.Clear();
		m_ltProcFreeChargeQueue.Clear();
		m_ltProcFreeChargeEndedList.Clear();
		
		// IAB
		string strLoadData = DataManager.GetString("IAB_QUEUE",string.Empty);
		List<HString> ltStrItem = HString.ParsingXmlAllNodes(strLoadData,"iabitem",0,-1);
		for(int i=0;i<ltStrItem.Count;i++)
		{
			m_ltProcIABQueue.Add(new ProcDataItem(ltStrItem[i].ToString()));
		}
		
		strLoadData = DataManager.GetString("IAB_QUEUE_END_LIST",string.Empty);
		ltStrItem = HString.ParsingXmlAllNodes(strLoadData,"iabitem",0,-1);
		for(int i=0;i<ltStrItem.Count;i++)
		{
			m_ltProcIABEndedList.Add(new ProcDataItem(ltStrItem[i].ToString()));
		}
		
		// FREE CHARGE
		strLoadData = DataManager.GetString("FREE_CHARGE_QUEUE",string.Empty);
		ltStrItem = HString.ParsingXmlAllNodes(strLoadData,"fcitem",0,-1);
		for(int i=0;i<ltStrItem.Count;i++)
		{
			m_ltProcFreeChargeQueue.Add(new ProcDataItem(ltStrItem[i].ToString()));
			Debug.Log("LoadChargeList => IAB_QUEUE => " + ltStrItem[i].ToString());
		}

		strLoadData = DataManager.GetString("FREE_CHARGE_END_LIST",string.Empty);
		ltStrItem = HString.ParsingXmlAllNodes(strLoadData,"fcitem",0,-1);
		for(int i=0;i<ltStrItem.Count;i++)
		{
			m_ltProcFreeChargeEndedList.Add(new ProcDataItem(ltStrItem[i].ToString()));
		}
		
		if(DEBUG_MODE)
		{
			Debug.Log("LoadChargeList => IAB_QUEUE item count = " + m_ltProcIABQueue.Count);
			Debug.Log("LoadChargeList => FREE_CHARGE_QUEUE item count = " + m_ltProcFreeChargeQueue.Count);
		}
	}
	
	private void OnCheckChargeList()
	{
		// One step per call. Nothing happens while a request is in flight, or until there is a
		// logged-in user with a positive user number.
		if(m_bProcessingCharge)	return;
		
		if(m_appData.user.nUserNo < 1 || m_appData.user.bLogin == false)	return;
		
		// FREE CHARGE
		if(m_ltProcFreeChargeQueue.Count > 0)
		{
			// The free-charge queue goes first. An inactive head is moved to the back and the IAB
			// queue is then tried in the same call; an active head sends its request and returns,
			// which holds IAB processing until its callback clears the flag.
			if(m_ltProcFreeChargeQueue[0].bActive == false)
			{
				m_ltProcFreeChargeQueue.Add(m_ltProcFreeChargeQueue[0]);
				m_ltProcFreeChargeQueue.RemoveAt(0);
			}
			else
			{
				m_bProcessingCharge = true;
				string strFreeChargeItem = m_ltProcFreeChargeQueue[0].strData;
				
				// A head that already appears in the ended list is dropped without a server call,
				// so a credit reported twice is sent only once.
				for(int i=0;i<m_ltProcFreeChargeEndedList.Count;i++)
				{
					if(strFreeChargeItem.CompareTo(m_ltProcFreeChargeEndedList[i].strData)==0)
					{
						m_ltProcFreeChargeQueue.RemoveAt(0);
						SaveChargeList();
						m_bProcessingCharge = false;
						return;
					}
				}
				
				m_appData.server.ProcFreeCharge(strFreeChargeItem,OnReceiveFreeChargeResult);
				return;
			}
		}
		
		// IAB
		if(m_ltProcIABQueue.Count > 0)
		{
			// Same rotation for inactive IAB heads. With queue [A inactive, B], one call leaves
			// [B, A] and the next call processes B.
			if(m_ltProcIABQueue[0].bActive == false)
			{
				m_ltProcIABQueue.Add(m_ltProcIABQueue[0]);
				m_ltProcIABQueue.RemoveAt(0);
			}
			else
			{
				m_bProcessingCharge = true;
				string strIabResult = m_ltProcIABQueue[0].strData;
				// Verification uses the ptoken tag, while ProcIAB later uses orderid; both come
				// from the same stored receipt string, which is also sent whole.
				string strPID = HString.ParsingXml(strIabResult,"pid",0,-1,string.Empty).ToString();
				string strOrderID = HString.ParsingXml(strIabResult,"ptoken",0,-1,string.Empty).ToString();

				m_appData.server.VerifyIABAvocado(strPID,strOrderID,strIabResult,OnIABResultConfirm);
				return;
			}
		}
	}

	private void OnReceiveFreeChargeResult(int a_nResult, string a_strData)
	{
		// A positive result is the gold amount, and a_strData is the source text for the popup.
		// The head moves to the ended list, mission 15001 is counted and the gain is logged.
		if(a_nResult > 0)
		{
			m_ltProcFreeChargeEndedList.Add(m_ltProcFreeChargeQueue[0]);
			m_ltProcFreeChargeQueue.RemoveAt(0);

			SaveChargeList();
			
			SoundManager.current.PlayRecvGoldEffect();
			
			string strMessage = Language.GetString("FREECHARGE_RESULT_POPUP_MESSAGE");
			strMessage = strMessage.Replace("[FROM]",a_strData);
			// [FROM] becomes the returned source text and [GOLD_AMOUNT] the amount formatted by
			// HString.ToItoa.
			strMessage = strMessage.Replace("[GOLD_AMOUNT]",HString.ToItoa(a_nResult));
			SuperView.current.PushPopupAlert(strMessage
			                                         ,null,"확인",string.Empty);
			m_appData.user.PlusMissionCount(15001);
			
			UpdateUserInfo();
			
			int	nRecvGold = a_nResult;
			string strResult = (m_appData.user.nUserGold - nRecvGold) + "/+" + nRecvGold + "/" + m_appData.user.nUserGold;
			AvocadoSDK_Unity_Plugin.SendALog(m_appData.user.nUserNo.ToString(),"3",new string[]{"2",nRecvGold.ToString(),"무료충전소",strResult});
		}
		else
		{
			// Zero or a negative result marks the head inactive and moves it to the back. It stays
			// in the saved queue and is sent again only after LoadChargeList rebuilds it as
			// active.
			m_ltProcFreeChargeQueue[0].bActive = false;
			m_ltProcFreeChargeQueue.Add(m_ltProcFreeChargeQueue[0]);
			m_ltProcFreeChargeQueue.RemoveAt(0);
			SaveChargeList();
		}
		
		m_bProcessingCharge = false;
	}
	
	public void OnReceiveFreeCash(string a_strParam)
	{
		SuperView.current.HidePopupLoading();
		
		// Queues the raw string at the front unless it is null, empty, or already in the queue or
		// the ended list. The list is saved at once so the credit survives a restart.
		if(a_strParam != null && a_strParam.Length > 0)
		{
			for(int i=0;i<m_ltProcFreeChargeQueue.Count;i++)
			{
				if(a_strParam.CompareTo(m_ltProcFreeChargeQueue[i].strData)==0)	return;
			}
			
			for(int i=0;i<m_ltProcFreeChargeEndedList.Count;i++)
			{
				if(a_strParam.CompareTo(m_ltProcFreeChargeEndedList[i].strData)==0)	return;
			}
			
			m_ltProcFreeChargeQueue.Insert(0, new ProcDataItem(a_strParam));
			SaveChargeList();
		}
	}	// OnReceiveFreeCash ENd.
	
	
	// IAB Processing.
	public void OnReceiveIABReport(string a_strParam)
	{
		// Passes pid and orderid straight to the server without queuing.
		string strIABpid = HString.ParsingXml(a_strParam,"pid",0,-1,string.Empty).ToString();
		string strIABOrderID = HString.ParsingXml(a_strParam,"orderid",0,-1,string.Empty).ToString();
		m_appData.server.ReportIAB(strIABpid, strIABOrderID);
	}
	
	public void OnReceiveIAB(string a_strParam)
	{
		SuperView.current.HidePopupLoading();
		
		if(a_strParam != null && a_strParam.Length > 0)
		{
			// Only results whose rc is 0 or 7777 are queued; other codes, a missing rc, or a copy
			// of a queued or finished string are dropped. The whole string is stored because later
			// steps parse rc, pid, ptoken and orderid from it.
			string strRcode = HString.ParsingXml(a_strParam,"rc",0,-1,string.Empty).ToString();
			if(strRcode.Length > 0)
			{
				int nRcode = HString.ToAtoi(strRcode);
				if(nRcode == 0 || nRcode == 7777)	// 정상적으로 등록.
				{
					for(int i=0;i<m_ltProcIABQueue.Count;i++)
					{
						if(a_strParam.CompareTo(m_ltProcIABQueue[i].strData)==0)	return;
					}
					
					for(int i=0;i<m_ltProcIABEndedList.Count;i++)
					{
						if(a_strParam.CompareTo(m_ltProcIABEndedList[i].strData)==0)	return;
					}
					
					m_ltProcIABQueue.Insert(0, new ProcDataItem(a_strParam));
					SaveChargeList();
				}
			}	// Return code가 들어 있는지 Chack.
		}	// a_strParam.Length ENd.
	}	// OnReceiveIAB ENd.
	
	private void OnIABResultConfirm(int a_nResult, string a_strResult)
	{
		Debug.Log("OnIABResultConfirm : " + a_strResult);
		
		// On verification success with consumable type 1, the linked shop items are granted
		// locally first. An rc of 7777 then finishes here with the restored alert; otherwise
		// ProcIAB runs and m_bProcessingCharge stays set until OnIABRequestResult.
		if(a_nResult == 1)
		{
			string strIabResult = m_ltProcIABQueue[0].strData;
			
			string strRcode = HString.ParsingXml(strIabResult,"rc",0,-1,string.Empty).ToString();	// store defined code? (7777: Old item & invalid)
			string strIabPID = HString.ParsingXml(strIabResult,"pid",0,-1,string.Empty).ToString();
			string strOrderID = HString.ParsingXml(strIabResult,"orderid",0,-1,string.Empty).ToString();
			
			IabInfoItem iabItem = ResManager.shared().GetIabInfoItem(strIabPID);
			
			// 오래된 이용권 : 성공할때가지 중복요청 함 -> Item 이 계속 지급됨 -> Client 에서 충전처리.
			if(iabItem.nConsumableType == 1)
			{
				for(int i=0;i<iabItem.nShopItemNo.Length;i++)
				{
					m_appData.user.AddTemporaryItem(iabItem.nShopItemNo[i],true);
				}
				
				if(HString.ToAtoi(strRcode) == 7777)	// 오래된 이용권.
				{
					Debug.Log("OnIABResultConfirm : Item Restored. IabPID => " + strIabPID);
					string strPushMsg = iabItem.strName + " " + Language.GetString("IAB_RESTORED_POPUP_MESSAGE");
					SuperView.current.PushPopupAlert(strPushMsg
				                                         ,null,"확인",string.Empty);
					
					m_ltProcIABEndedList.Add(m_ltProcIABQueue[0]);
					m_ltProcIABQueue.RemoveAt(0);
					
					SaveChargeList();

					m_bProcessingCharge = false;
					return;
				}
			}
			
			m_appData.server.ProcIAB(strIabPID,strOrderID,OnIABRequestResult);
		}	// Verify Response Result ENd.
		else	// Verify Response Failed.
		{
			// Failed verification moves the receipt to the ended list, so it is never retried.
			m_ltProcIABEndedList.Add(m_ltProcIABQueue[0]);
			m_ltProcIABQueue.RemoveAt(0);
			
			SaveChargeList();
			
			m_bProcessingCharge = false;
		}	// Verify Response Failed ENd.
	}	// OnIABResultConfirm ENd.

	public void OnIABRequestResult(int a_nRcode, string a_strData)
	{
		// Empty data deactivates and rotates the head without telling the buyer. Code 1 finishes
		// the receipt, shows a popup, notifies the buyer when the pid matches and logs; 102
		// finishes silently; other codes deactivate, rotate and notify the matching buyer.
		if(a_strData.Length > 0)
		{
			ProcDataItem procItem = m_ltProcIABQueue[0];
			string strIABpid = HString.ParsingXml(procItem.strData,"pid",0,-1,string.Empty).ToString();
			
			if(a_nRcode == 1)	// success
			{
				m_ltProcIABEndedList.Add(m_ltProcIABQueue[0]);
				m_ltProcIABQueue.RemoveAt(0);
				
				SaveChargeList();
				
				SoundManager.current.PlayRecvGoldEffect();
				
				string[] strLanguageCode = {"ko", "en", "tw", "jp"};
				
				int nAGamt = HString.ParsingXml(a_strData,"agamt",0,-1,string.Empty).ToAtoi();
				// pm holds one message per language tag; a non-empty message replaces the standard
				// amount popup.
				string strPAMSG = HString.ParsingXml(a_strData,"pm",0,-1,string.Empty).ParsingXml(strLanguageCode[Language.LANGUAGE_TYPE],0,-1,string.Empty).ToString();
				if(strPAMSG.Length > 0)	// 팝업메시지가 있으면 다른 메시지 충전됨 메시지로 출력 안함.
				{
					SuperView.current.PushPopupAlert(strPAMSG
				                                         ,null,"확인",string.Empty);
				}
				else
				{
					// [GOLD] is filled with HString.ToMoneyString of the agamt amount.
					string strAmount = HString.ToMoneyString(nAGamt);
					
					string strMessage = Language.GetString("IAB_RESULT_POPUP_MESSAGE");
					strMessage = strMessage.Replace("[GOLD]",strAmount);
					
					SuperView.current.PushPopupAlert(strMessage
				                                         ,null,"확인",string.Empty);
				}
				
				if(strIABpid.CompareTo(m_strInAppBillingIdCur) == 0)	m_cbInAppBilling.Invoke(a_nRcode);
				
				UpdateUserInfo();
				
				IabInfoItem iabConfirmedItem = null;
				// Finds the product by strPID to get its price; both logs are sent only when a
				// match is found.
				for(int i=0;i<m_appData.resManager.IabInfoItems.Count;i++)
				{
					IabInfoItem iabInfoItem = m_appData.resManager.IabInfoItems[i];
					
					if(iabInfoItem.strPID.CompareTo(strIABpid) == 0)
					{
						iabConfirmedItem = iabInfoItem;
						Debug.Log(iabConfirmedItem.strPID);
						break;
					}
				}
				
				if(iabConfirmedItem != null)
				{
					string strOrderId = HString.ParsingXml(procItem.strData,"orderid",0,-1,string.Empty).ToString();
					string strResult = (m_appData.user.nUserGold - nAGamt) + "/+" + nAGamt + "/" + m_appData.user.nUserGold;
					// First log records the purchase with price, pid and orderid; the second
					// records the gold gain in before/+gained/after form.
					AvocadoSDK_Unity_Plugin.SendALog(m_appData.user.nUserNo.ToString(),"2",new string[]{iabConfirmedItem.nPrice.ToString(),strIABpid,strOrderId,strResult});
					AvocadoSDK_Unity_Plugin.SendALog(m_appData.user.nUserNo.ToString(),"3",new string[]{"1",nAGamt.ToString(),string.Empty,strResult});
				}
			}
			else if(a_nRcode == 102)	// 서버와 통신: 결제 완료된 주문 (중복 거래)
			{
				m_ltProcIABEndedList.Add(m_ltProcIABQueue[0]);
				m_ltProcIABQueue.RemoveAt(0);
				
				SaveChargeList();
			}
			else // 패킛 깨짐, 인증실패, 결제실패.
			{
				m_ltProcIABQueue[0].bActive = false;
				m_ltProcIABQueue.Add(m_ltProcIABQueue[0]);
				m_ltProcIABQueue.RemoveAt(0);
				SaveChargeList();

				if(strIABpid.CompareTo(m_strInAppBillingIdCur) == 0)	m_cbInAppBilling.Invoke(a_nRcode);
			}
		}
		else
		{
			m_ltProcIABQueue[0].bActive = false;
			m_ltProcIABQueue.Add(m_ltProcIABQueue[0]);
			m_ltProcIABQueue.RemoveAt(0);
			SaveChargeList();
		}

		m_bProcessingCharge = false;
	}
#endregion	// PROC QUEUE

#region Push
	
	public void OnPushInfo(bool a_bPushEnable, string a_strPushKey, string a_strUUID)
	{
		lock(m_objLockPushInfo)
		{
			// The device ID is always stored, even when no server update follows.
			m_appData.device.strDeviceID = a_strUUID;
			if(m_appData.user.nUserNo > 0 && a_strPushKey.Length > 0)
			{
				string strSavePushKey = DataManager.GetString("PUSH_KEY_NEW",string.Empty);
				// The server update runs only when the enable flag differs from the saved option
				// or the key differs from PUSH_KEY_NEW; prefs, server and in-memory state are then
				// all updated together.
				if(a_bPushEnable != m_appData.option.bPushEnable || a_strPushKey.CompareTo(strSavePushKey) != 0)
				{
					DataManager.SetBool("PUSH_ON",a_bPushEnable);
					DataManager.SetString("PUSH_KEY_NEW",a_strPushKey);
				
					m_appData.server.UpdatePushInfo(m_appData.user.nUserNo,m_appData.device.strDeviceID,a_strPushKey,(a_bPushEnable) ? 1 : 0);
					m_appData.option.bPushEnable = a_bPushEnable;
					m_appData.device.strPushToken = a_strPushKey;
					
					OnUpdatePushInfo();
				}
			}
		}
	}
	
	public void OnReceivePush(object a_obj)
	{
		string a_strParam = (string)a_obj;
	}
		
#endregion
	
#region GetMsg
	
	public void OnGetMessageResult(int a_nRcode, string a_strResponse)
	{
	}
	
#endregion

#region EVENT

	public void ProcEvent(AppValues.EventItem a_eventItem)
	{
		// Stores the event and dispatches on nType; a null event or an unmatched type does
		// nothing. Type 14 is compared as a literal and opens image sharing.
		m_selEventItem = a_eventItem;
		if(m_selEventItem == null)	return;
		
		if(m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_LINK_URL)	// 외부링크 이벤트 진행.
		{
			OnProcEventLink();
		}
		else if(m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_POST_TWITTER)	// 트위터 공유하기.
		{
			OnProcEventPostTwitter();
		}
		else if(m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_POST_FACEBOOK)	// 페이스북 공유하기.
		{
			OnProcEventPostFacebook();
		}
		else if(m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_POST_KAKAO_STORY)	// 카카오스토리링크.
		{
			OnProcEventKakaoStoryLink();
		}
		else if(m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_POST_KAKAO_TALK)	// 카카오링크.
		{
			OnProcEventKakaoLink();
		}
		else if(m_selEventItem.nType == 14)	// ImageShare 실행.
		{
			OnProcEventImageShare();
		}
		else if(m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_APP_INSTALL)	// AppInstall 실행.
		{
			// Set before the handler runs, and set even when the handler returns early because the
			// gold popup is closed.
			UIBuyGoldPopup.RefreshAppList = true;
			OnProcEventAppInstall();
		}
		else if(m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_MOVIE_AD)	// 동영상광고.
		{
			OnProcEventMovieAd();
		}
	}

#region Event_AppInstall

	private void OnProcEventAppInstall()
	{
		// Requires the gold popup to be open. strParams must be non-empty, but the link itself
		// comes from strExtra.
		if(UIBuyGoldPopup.current == null)	return;
		
		UIBuyGoldPopup.current.OnCheckInstalledAppList();
		
		if(m_selEventItem == null || m_selEventItem.strParams.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE")
			                                         ,null,"확인",string.Empty);
			return;
		}
		
		string strLink = m_selEventItem.strExtra;
		if(strLink.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE")
			                                         ,null,"확인",string.Empty);
			return;
		}

		// 구글 로그인한 사용자만 보상 지급됨.
		if(m_appData.user.nUserAcntType != 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("SHOULD_GOOGLE_LOGIN_MESSAGE")
			                                         ,ShouldGoogleLoginPopupResult,Language.GetString("POPUP_OK"),string.Empty,strLink);
			return;
		}
		
		Application.OpenURL(strLink);
		
		// Opens the link, then hands OnProcEventAppInstallResult to HProcManager so the
		// installed-app list is checked again.
		HProcManager.RunOnMainThread(this.OnProcEventAppInstallResult,3f,0,"none");
	}

	private void ShouldGoogleLoginPopupResult(int a_nIndex, object a_obj)
	{
		// The link arrives as the alert's argument object.
		string strLink = (string)a_obj;
		Application.OpenURL(strLink);
	}
	
	private void OnProcEventAppInstallResult()
	{
		if(UIBuyGoldPopup.current == null)	return;

		UIBuyGoldPopup.current.OnCheckInstalledAppList();
	}
	
#endregion	// Event_AppInstall

#region Event_Link

	private void OnProcEventLink()
	{
		if(m_selEventItem == null || m_selEventItem.strParams.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE")
			                                         ,null,"확인",string.Empty);
			return;
		}
		
		// strParams is the URL. After opening it, OnProcEventLinkResult is handed to HProcManager
		// to request the reward.
		string strLink = m_selEventItem.strParams;
		if(strLink.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE")
			                                         ,null,"확인",string.Empty);
			return;
		}
		
		Application.OpenURL(strLink);
		
		HProcManager.RunOnMainThread(this.OnProcEventLinkResult,7f,0,"none");
	}
	
	private void OnProcEventLinkResult()
	{
		// Reads m_selEventItem when it runs, so it rewards whichever event is selected at that
		// point; the gold popup's OnEventRewardedEnd is passed only if that popup is still open.
		if(m_appData.user.HasEvent(m_selEventItem.nEventNo) == false)
		{
			current.EventReward(m_selEventItem.nEventNo,(UIBuyGoldPopup.current != null) ? UIBuyGoldPopup.current.OnEventRewardedEnd : null, true);
		}
	}
	
#endregion	// Event_Link

#region Event_KakaoLink

	void OnProcEventKakaoLink()
	{
		if(m_selEventItem == null || m_selEventItem.strParams.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE")
			                                         ,null,"확인",string.Empty);
			return;
		}
		
		// Same pattern as the link event: strParams goes to the native call, and the reward check
		// runs from the queued handler.
		NativeManager.CallKakaoLink(m_selEventItem.strParams);
		HProcManager.RunOnMainThread(this.OnProcEventKakaoLinkResult,7f,0,"none");
	}
	
	void OnProcEventKakaoLinkResult()
	{
		if(m_appData.user.HasEvent(m_selEventItem.nEventNo) == false)
		{
			current.EventReward(m_selEventItem.nEventNo,(UIBuyGoldPopup.current != null) ? UIBuyGoldPopup.current.OnEventRewardedEnd : null, true);
		}
	}
	
#endregion	// Event_KakaoLink

#region Event_ImageShare
	
	void OnProcEventImageShare()
	{
		if(m_selEventItem == null || m_selEventItem.strParams.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE")
			                                         ,null,"확인",string.Empty);
			return;
		}
		
		string[] strLanguageCode = {"ko", "en", "tw", "jp"};
		// strParams holds one block per language tag; the block for the current language must give
		// an imgurl of at least 5 characters, or the event is reported as inactive.
		string strLanguageXml = HString.ParsingXml(m_selEventItem.strParams,strLanguageCode[Language.LANGUAGE_TYPE],0,-1,string.Empty).ToString();
		
		string strImageShareURL = HString.ParsingXml(strLanguageXml,"imgurl",0,-1,string.Empty).ToString();
		if(strImageShareURL.Length < 5)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE")
			                                         ,null,"확인",string.Empty);
			return;
		}
		
		SuperView.current.ShowPopupLoading(true);
		HDownloadManager.DownloadImageFromURL(strImageShareURL,OnShareImageDownloadEnd);
	}
	
	void OnShareImageDownloadEnd(HDownloadManager.HFileItem a_fileItem)
	{
		// Shares from the cache path only when the download returned bytes.
		if(a_fileItem.bytes != null)
		{
			Debug.Log(a_fileItem.strFileCachePath);
			NativeManager.CallShareImage(a_fileItem.strFileCachePath);
		}
		
		SuperView.current.HidePopupLoading();
		// EventReward is called whether or not bytes arrived, and without the HasEvent check the
		// other handlers use; EventReward's own local limit still applies.
		current.EventReward(m_selEventItem.nEventNo, null, true);
	}
	
#endregion	// Event_ImageShare

#region Event_KakaoStoryLink

	void OnProcEventKakaoStoryLink()
	{
		if(m_selEventItem == null || m_selEventItem.strParams.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE")
			                                         ,null,"확인",string.Empty);
			return;
		}
		
		// strParams goes to the native call, and the reward check runs from the queued handler, as
		// in the link event.
		NativeManager.CallKakaoStory(m_selEventItem.strParams);
		HProcManager.RunOnMainThread(this.OnProcEventKakaoStoryLinkResult,7f,0,"none");
	}
	
	void OnProcEventKakaoStoryLinkResult()
	{
		if(m_appData.user.HasEvent(m_selEventItem.nEventNo) == false)
		{
			current.EventReward(m_selEventItem.nEventNo,(UIBuyGoldPopup.current != null) ? UIBuyGoldPopup.current.OnEventRewardedEnd : null, true);
		}
	}
	
#endregion	// Event_KakaoStoryLink

#region Event_PostFacebook

	void OnProcEventPostFacebook()
	{
		if(m_selEventItem == null || m_selEventItem.strParams.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE")
			                                         ,null,"확인",string.Empty);
			return;
		}

		string strData = m_selEventItem.strParams;
		// strParams is passed to FacebookFeedShare unchanged; the reward follows only when the
		// result's rc is 1 and the user does not yet have the event.
		SocialManager.share().FacebookFeedShare(strData, this.OnProcEventPostFacebookResult);
	}
	
	void OnProcEventPostFacebookResult(string a_strData, object a_obj)
	{
		int nRcode = HString.ParsingXml(a_strData,"rc",0,-1,string.Empty).ToAtoi();
		if(nRcode == 1)
		{
			if(m_appData.user.HasEvent(m_selEventItem.nEventNo) == false)
			{
				current.EventReward(m_selEventItem.nEventNo,(UIBuyGoldPopup.current != null) ? UIBuyGoldPopup.current.OnEventRewardedEnd : null, true);
			}
		}
	}
	
#endregion	// Event_PostFacebook

#region Event_PostTwiiter

	void OnProcEventPostTwitter()
	{
		if(m_selEventItem == null || m_selEventItem.strParams.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE")
			                                         ,null,"확인",string.Empty);
			return;
		}
		
		// Tweet parameters carry imgurl and text tags; they are copied into strExtra before
		// parsing, and the popup's result must have rc 1 to trigger the reward.
		m_selEventItem.strExtra = m_selEventItem.strParams;	// 동일한 파라미터 임.
		string strEventImageURL = HString.ParsingXml(m_selEventItem.strExtra,"imgurl",0,-1,string.Empty).ToString();
		string strTweetText = HString.ParsingXml(m_selEventItem.strExtra,"text",0,-1,string.Empty).ToString();
		SuperView.current.PushPostTwitterPopup(strTweetText, strEventImageURL, m_selEventItem, this.OnProcEventPostTwitterResult);
	}
	
	void OnProcEventPostTwitterResult(string a_strData, object a_obj)
	{
		int nRcode = HString.ParsingXml(a_strData,"rc",0,-1,string.Empty).ToAtoi();
		if(nRcode == 1)
		{
			if(m_appData.user.HasEvent(m_selEventItem.nEventNo) == false)
			{
				current.EventReward(m_selEventItem.nEventNo,(UIBuyGoldPopup.current != null) ? UIBuyGoldPopup.current.OnEventRewardedEnd : null, true);
			}
		}
	}

#endregion	// Event_PostTwitter

#region Event_MovieAd

	void OnProcEventMovieAd()
	{
		// Movie-ad events go through CallMovieAd with its popups on; no event reward is requested
		// here.
		current.CallMovieAd();
	}
	
#endregion	// Event_MovieAd

#endregion	// EVENT
}
