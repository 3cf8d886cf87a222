/*
 * Wraps the game's server calls as pairs of methods. A public starter checks connectivity, stores
 * the caller's callback in a field for that operation, builds an HURLRequest named by an "f"
 * argument with values taken from the shared DataManager.AppData, and runs RequestPost as a
 * coroutine on AppManager.current. A private handler then decodes the UTF-8 reply, reads a result
 * code from an XML-like element, merges any returned user or game data into AppData and saves it,
 * and calls the stored callback. SetAppData has to run first, because the starters read URLs and
 * user fields from m_appData. Startup runs InitRenleto and then AppLaunch, and a static flag makes
 * the launch logic run at most once per process. The message, gift and page handlers start
 * follow-up requests and push their results to scene objects through GameObject.Find and
 * SendMessage.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class ServerData
{
    /// <summary>
    /// Gates most of the request and response logging in this class. Some message, gift and page
    /// paths call Debug.Log directly and log whatever this flag holds.
    /// </summary>
    public static bool DEBUG_MODE = true;

    /// <summary>
    /// The main callback shape: the integer is the parsed result code, or -1 when the request could
    /// not be sent, the reply could not be handled, or the device was offline. The string is the
    /// raw reply text, or empty on those failures, so callers can parse extra fields themselves.
    /// </summary>
    public delegate void CallbackFuncResponse(int a_nRcode, string a_strResponse);
	public delegate void CallbackFuncBool(bool a_bResult);
	public delegate void CallbackFuncInt(int a_nResult);
    public delegate void CallbackFuncIntArr(int[] a_nResult);
    public delegate void CallbackFuncIntString(int a_nResult, string a_strData);
    /// <summary>
    /// Pairs a file name with its bytes for the multi-file FileUpload. Both are checked there: an
    /// empty name or null data rejects the whole batch before anything is sent.
    /// </summary>
    public class UploadFileItem
    {
        public string strFileName = string.Empty;
        public byte[] byteData = null;

        public UploadFileItem(string a_strFilename, byte[] a_byteData)
        {
            strFileName = a_strFilename;
            byteData = a_byteData;
        }
    };

    // ----- ----- ----- ----- ----- -----
    //
    // 멤버 변수
    //
    // ----- ----- ----- ----- ----- -----
	
    private DataManager.AppData m_appData = null;
	/// <summary>
	/// Created and given the same AppData by SetAppData, so it stays null until that call.
	/// </summary>
	public AvocadoApi avocadoApi = null;
	
	/// <summary>
	/// Each operation has exactly one callback slot. Starting the same operation again before its
	/// reply arrives replaces the slot, and the handler calls whatever is stored when the response
	/// comes in. A chained call such as GetMessage(null) also overwrites its slot with null.
	/// </summary>
	CallbackFuncBool	m_cbInitRenleto = null;

	/// <summary>
	/// Static, so it is shared by every ServerData instance and outlives any one of them. AppLaunch
	/// sets it before its network check, so even an offline or failed launch counts as done, and
	/// later InitRenleto or AppLaunch calls take the short path.
	/// </summary>
	static bool			m_bAppLaunched = false;
	CallbackFuncBool	m_cbAppLaunch = null;
	CallbackFuncResponse m_cbLogin = null;
	CallbackFuncResponse m_cbUpdateUserInfo = null;
	CallbackFuncResponse m_cbCheckCoupon = null;
	CallbackFuncResponse m_cbBuyItem = null;
	CallbackFuncResponse m_cbMovieAdReward = null;
	CallbackFuncResponse m_cbDiceReward = null;
	CallbackFuncResponse m_cbEventReward = null;
	CallbackFuncIntString m_cbProcIAB = null;
	CallbackFuncIntString m_cbProcFreeCharge = null;
	CallbackFuncInt		m_cbUpdatePushInfo = null;
	CallbackFuncIntString m_cbVerifyIAB = null;
    CallbackFuncResponse m_cbFileUpload = null;
    CallbackFuncResponse m_cbReportGameData = null;
    CallbackFuncResponse m_cbGetGameData = null;

    CallbackFuncResponse m_cbGetMessage         = null;
    CallbackFuncResponse m_cbSetNewMessages     = null;
    CallbackFuncResponse m_cbGetMSGInfo         = null;
    CallbackFuncResponse m_cbGetMSGAvatarInfo   = null;
    CallbackFuncResponse m_cbGetMSGUserInfo     = null;
	
	CallbackFuncResponse m_cbGetGiftList = null;
	CallbackFuncResponse m_cbRecvGift = null;
	CallbackFuncResponse m_cbRecvGiftAll = null;

	/// <summary>
	/// Filled by GetMSGAvatarInfoResponse with at most five entries. GetMessageResponse uses it to
	/// decide which conversations to store, so messages that arrive before the avatar list is
	/// loaded are not saved locally.
	/// </summary>
	List<MessageItem> Avatars = new List<MessageItem>();

	CallbackFuncResponse m_cbGetPageList    = null;
    CallbackFuncResponse m_cbPickUpPage     = null;
    CallbackFuncResponse m_cbSelectPage     = null;

    // ----- ----- ----- ----- ----- -----
    //
    // 함수
    //
    // ----- ----- ----- ----- ----- -----

    public ServerData()
    {

    }

    /// <summary>
    /// Must be called before any request method, since they read URLs, user numbers and device info
    /// from m_appData. It also creates a new avocadoApi bound to the same AppData, which replaces
    /// any earlier one.
    /// </summary>
    public void SetAppData(DataManager.AppData a_appData)
    {
        m_appData = a_appData;
		avocadoApi = new AvocadoApi();
		avocadoApi.SetAppData(a_appData);
    }

    /// <summary>
    /// 1. 설정값 로드
    /// 2. 앱 런치 (중복 호출하지 않도록 static 변수를 적용)
    /// </summary>
    public void InitRenleto(CallbackFuncBool a_cb)
    {
		// Stored before any branch because OnInitRenletoResponse reports through this field and
		// not through a_cb.
		m_cbInitRenleto = a_cb;
        // Launch already ran in this process: no fresh configuration is fetched. The code reuses
        // the game API URL already held in memory, or falls back to the values cached under
        // LastRenletoValues, and fails only when neither gives a non-empty URL.
        if (m_bAppLaunched)
        {
            if(m_appData.appValue.strGameApiURL.Length > 0)
            {
                AppLaunch(a_cb);
            }
			else
			{
				// LastRenletoValues holds the last AppValues string a successful config request
				// returned, so a restart can rebuild its URLs without the network.
				string strLastRenletoValues = DataManager.GetString ("LastRenletoValues", string.Empty);
				if (strLastRenletoValues.Length > 0) 
				{
					m_appData.appValue.FromRenletoDataString (strLastRenletoValues);
				}

                if (m_appData.appValue.strGameApiURL.Length > 0)
                {
                    AppLaunch(a_cb);
                }
                else
                {
					m_cbInitRenleto(false);
                }
            }
            return;
        }

        // Offline first start: the cached config is the only source. With no cache, or a cache
        // that holds no game API URL, the callback gets false at once. Otherwise AppLaunch is
        // reached, and because it is offline it reports false after recording the launch locally.
        if (!HUtil.IsConnectedInternet())
        {
			string strLastRenletoValues = DataManager.GetString ("LastRenletoValues", string.Empty);
			if (strLastRenletoValues.Length > 0) 
			{
				m_appData.appValue.FromRenletoDataString (strLastRenletoValues);

                if (m_appData.appValue.strGameApiURL.Length > 0)
                {
                    AppLaunch(a_cb);
                }
                else
                {
                    m_cbInitRenleto(false);
                }
            }
            else
            {
				m_cbInitRenleto(false);
            }
            return;
        }

        // Online first start: asks the common endpoint for this package's configuration. The
        // package name and API version select what comes back, and the reply is handled by
        // OnInitRenletoResponse.
        try
        {
			string strUrl = "https://api.backend.example/api/common/common_api.php";
			
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "getAppData");
			request.AddArgument("pn", Language.GetString ("APP_PACKAGE_NAME"));
			request.AddArgument("apiver", AppManager.ApiVer);

	        if (DEBUG_MODE) Debug.Log ("InitRenleto => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnInitRenletoResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }
    /// <summary>
    /// Handles the config reply. When rc is 1, the returned AppValues become both the live values
    /// and the new cache. For any other rc the cache, if present, is loaded instead. Either way,
    /// the launch goes ahead only when a game API URL results; otherwise false is reported.
    /// </summary>
    void OnInitRenletoResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnInitRenletoResponse => " + res.ToString());

            // ToAtoi on a missing or non-numeric rc element is taken as non-1 here, so the cache
            // fallback branch handles it.
            int nRcode = res.ParsingXml("rc").ToAtoi();
			if( nRcode == 1 )
			{
		        string strAppValues = res.ParsingXml("AppValues").ToString();
				m_appData.appValue.FromRenletoDataString (strAppValues);
				DataManager.SetString ("LastRenletoValues", strAppValues);

				// Unlike the earlier checks, this one tests for null, since FromRenletoDataString
				// may leave the URL unset when the reply has no such field.
				if (m_appData.appValue.strGameApiURL != null && m_appData.appValue.strGameApiURL.Length > 0)
				{
					AppLaunch(m_cbInitRenleto);
				}
				else
				{
					m_cbInitRenleto(false);
				}
			}
			else
			{
				// The server rejected the request, but a cached config from an earlier success
				// still lets the game start with the URLs it had last time.
				string strLastRenletoValues = DataManager.GetString ("LastRenletoValues", string.Empty);
				if (strLastRenletoValues.Length > 0) 
				{
					m_appData.appValue.FromRenletoDataString (strLastRenletoValues);
				}

                if (m_appData.appValue.strGameApiURL != null && m_appData.appValue.strGameApiURL.Length > 0)
                {
                    AppLaunch(m_cbInitRenleto);
                }
                else
                {
                    m_cbInitRenleto(false);
                }
			}
        }
        catch (Exception e)
        {
            // A malformed reply or a failure inside the parse reports false, and the cache is not
            // used on this path.
            Debug.Log(e);
            m_cbInitRenleto(false);
        }
    }

    /// <summary>
    /// Reports the launch to the game server and passes a_cb a bool, normally true when an asset
    /// bundle URL is known. It runs its real work once per process. Later calls only report whether
    /// strAssetbundleURL is non-empty, based on the values already loaded.
    /// </summary>
    private void AppLaunch(CallbackFuncBool a_cb)
    {
        m_cbAppLaunch = a_cb;

        // Short path for a repeat call: nothing is sent. The answer depends only on the asset
        // bundle URL loaded by the first launch.
        if (m_bAppLaunched)
        {
			if (m_appData.appValue.strAssetbundleURL.Length > 0) {
				m_cbAppLaunch (true);
			} else {
				m_cbAppLaunch (false);
			}
            return;
        }
        // Records the launch locally first, so launches made offline are still counted.
        // GetNotReportedLaunchData later returns whatever has not yet been sent.
        m_appData.dbItem.AppLaunch();
        m_bAppLaunched = true;

        // Offline launch: the flag is already set, so this process will not try again, and the
        // locally stored launch data waits for a later process.
        if (!HUtil.IsConnectedInternet())
        {
            m_cbAppLaunch(false);
            return;
        }

        try
        {
            // When nothing is pending the method returns here and does not call m_cbAppLaunch.
            string strLaunchData = m_appData.dbItem.GetNotReportedLaunchData();
            if (strLaunchData.Length < 1)
                return;

            // The year and month flags tell the server whether this is the first reported launch
            // in a new calendar year or month. They come from comparing today's "yyyy" and
            // "yyyyMM" strings with the values saved after the last successful report. On a first
            // install the saved values are empty, so both flags go out as "1". Within the same
            // month both are "0".
            bool bYearChanged = false;
            bool bMonthChanged = false;
            string strTodayYear  = DateTime.Now.ToString("yyyy");
            string strTodayMonth = DateTime.Now.ToString("yyyyMM");
            string strLaunchYear = DataManager.GetString("LAST_LAUNCH_YEAR", string.Empty);
            string strLaunchMonth = DataManager.GetString("LAST_LAUNCH_MONTH", string.Empty);
            if (strTodayYear.CompareTo(strLaunchYear) != 0)
                bYearChanged = true;
            if (strTodayMonth.CompareTo(strLaunchMonth) != 0)
                bMonthChanged = true;

            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "userAppLaunch");
            // Sent as the strings "1" and "0", not as booleans.
            request.AddArgument("fly", bYearChanged ? "1" : "0");
            request.AddArgument("flm", bMonthChanged ? "1" : "0");
            request.AddArgument("ld", strLaunchData);
			request.AddArgument("aver", m_appData.appValue.strAppVer);
			request.AddArgument("pt", DataManager.nSystemType);
			request.AddArgument("apiver", AppManager.ApiVer);

            if (DEBUG_MODE) Debug.Log("AppLaunch => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnAppLaunchResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }
    /// <summary>
    /// On rc 1 it loads the returned AppValues, saves today's year and month so later launches in
    /// the same period send 0 flags, and marks the pending launch data as reported. On any other rc
    /// nothing is marked, so the same data is sent again on the next process's launch. Both
    /// branches then report true only when an asset bundle URL is available.
    /// </summary>
    void OnAppLaunchResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnAppLaunchResponse => " + res.ToString());

            int nRcode = res.ParsingXml("rc").ToAtoi();
            if (nRcode == 1)
            {
                string strData = res.ParsingXml("AppValues").ToString();
                // This uses FromDataString, where the config reply used FromRenletoDataString: the
                // launch reply fills a different set of app values.
                m_appData.appValue.FromDataString(strData);

                // Saved only after the server accepted the report, so a failed report leaves the
                // old year and month in place and the flags are recomputed the same way next time.
                string strTodayYear  = DateTime.Now.ToString("yyyy");
                string strTodayMonth = DateTime.Now.ToString("yyyyMM");
                DataManager.SetString("LAST_LAUNCH_YEAR", strTodayYear);
                DataManager.SetString("LAST_LAUNCH_MONTH", strTodayMonth);
                m_appData.dbItem.ReportLaunchDataSuccess();
				if (m_appData.appValue.strAssetbundleURL != null && m_appData.appValue.strAssetbundleURL.Length > 0)
				{
					m_cbAppLaunch(true);
				}
				else
				{
					m_cbAppLaunch(false);
				}
            }
			else
			{
				// Server rejection still lets the game go on if the earlier config had an asset
				// bundle URL.
				if (m_appData.appValue.strAssetbundleURL != null && m_appData.appValue.strAssetbundleURL.Length > 0) {
					m_cbAppLaunch(true);
				}
				else
				{
					m_cbAppLaunch(false);
				}
			}
        }
        catch (Exception e)
        {
            Debug.Log(e);
            m_cbAppLaunch(false);
        }
    }

    /// <summary>
    /// Logs in with an account ID and account type. Offline, it calls back (-1, empty) at once and
    /// keeps no callback. The request carries app version, device ID and info, and platform type.
    /// On success the handler fills m_appData.user and notifies native code.
    /// </summary>
    public void Login(string a_strUserAcntID, int a_nUserAcntType, CallbackFuncResponse a_bCB = null)
    {
		if (!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		
		// Stored only after the offline check, so an offline call leaves any earlier pending login
		// callback in place.
		m_cbLogin = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "login");
            request.AddArgument("ui", a_strUserAcntID);
			request.AddArgument("uat", a_nUserAcntType);
			request.AddArgument("aver", m_appData.appValue.strAppVer);
            request.AddArgument("dvid", m_appData.device.strDeviceID);
            request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("pt", DataManager.nSystemType);	// PlatformType, 0:AOS, 1:iOS, 2:Windows
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE) Debug.Log ("Login => " + request.ToArgumentsString());
			AppManager.current.StartCoroutine(request.RequestPost(OnLoginResponse));
		}
		catch (Exception e)
		{
			Debug.Log (e);
			if (m_cbLogin != null)
				m_cbLogin (-1, string.Empty);
		}
	}
	/// <summary>
	/// Only rc 1 changes local state. For any rc the callback gets that code and the full reply
	/// text, so callers can tell rejection reasons apart.
	/// </summary>
	void OnLoginResponse(WWW a_response)
	{
		try
		{
			HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnLoginResponse => " + res.ToString());
            
			int nRcode = res.ParsingXml("rc").ToAtoi();
            if (nRcode == 1)
            {
                // Identity fields come first: user number, account ID and type, and the login key.
                // MovieAdReward, DiceReward and EventReward send that login key back later.
                m_appData.user.nUserNo = res.ParsingXml("uno").ToAtoi();
                m_appData.user.strUserAcntID = res.ParsingXml("uid").ToString();
                m_appData.user.nUserAcntType = res.ParsingXml("uat").ToAtoi();
                m_appData.user.strUserLoginKey = res.ParsingXml("ulk").ToString();
                m_appData.user.strUserGiftItems = res.ParsingXml("gifts").ToString();
                // The gift count is the number of gift nodes inside the gifts element. For
                // example, three gift entries give nUserGiftCount 3. GetGiftListResponse refreshes
                // it later.
                List<HString> vList = HString.ParsingXmlAllNodes(m_appData.user.strUserGiftItems, "gift");
                m_appData.user.nUserGiftCount = vList.Count;

                // Result 1 means attendance data is present. Any other value clears the list, so a
                // stale list from an earlier login is not shown.
                if (res.ParsingXml("Result").ToAtoi() == 1)
                {
                    HString AttInfo = res.ParsingXml("att");
    		        // Item nodes are collected from the whole reply text, not only from inside
    		        // att. Each one becomes an AttendanceItem built from its RewardData, DayNo,
    		        // RewardType and RewardExtra.
    		        List<HString> vAttItems = HString.ParsingXmlAllNodes(res.ToString(), "item");
                    List<AttendanceItem> list = new List<AttendanceItem>();
                    for (int i = 0; i < vAttItems.Count; i++)
                    {
                        list.Add(new AttendanceItem
                        {
                            Amount = vAttItems[i].ParsingXml("RewardData").ToString(),
                            Day = vAttItems[i].ParsingXml("DayNo").ToAtoi(),
                            ItemType = vAttItems[i].ParsingXml("RewardType").ToString(),
                            Extra = vAttItems[i].ParsingXml("RewardExtra").ToString()
                        });
                    }
                    // The AttRewardInfo entry is appended last, after the per-day items. Code that
                    // reads the list can therefore find it at the final index.
                    HString rewardItem = AttInfo.ParsingXml("AttRewardInfo");
                    list.Add(new AttendanceItem
                    {
                        Amount = rewardItem.ParsingXml("RewardData").ToString(),
                        Day = rewardItem.ParsingXml("DayNo").ToAtoi(),
                        ItemType = rewardItem.ParsingXml("RewardType").ToString(),
                        Extra = rewardItem.ParsingXml("RewardExtra").ToString()
                    });
                    m_appData.user.Attlist = list;
                }
				else
				{
					// Clear assumes Attlist already exists on the user object.
					m_appData.user.Attlist.Clear ();
				}
                m_appData.user.bLogin = true;

                // Applies the rest of the user fields from the same reply after the identity
                // fields. Any field that both set ends with the value this call gives it.
                m_appData.user.FromUserDataString(res.ToString());
                // The native login hook is called only for a positive user number, so a reply
                // without a usable uno does not register a user with native code.
                if (m_appData.user.nUserNo > 0)
                {
                    NativeManager.CallUserLogin(m_appData.user.nUserNo.ToString());
                }
                m_appData.user.SaveData();
            }

            // Reached for rc 1 and for failure codes alike. Only an exception changes the code
            // passed on, to -1.
            if (m_cbLogin != null)
                m_cbLogin(nRcode, res.ToString());
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbLogin != null)
                m_cbLogin(-1, string.Empty);
        }
    }

    /// <summary>
    /// 서버에 치명적인(?) 로그를 저장하는 로직
    /// </summary>
    public void WriteServerLog(string a_strLogData)
    { 
        // Sends a log line tagged with package name, platform, app version and user number. For
        // example, on Android with user number 42 the tag has ".And." before the app version and
        // ends with ".42". Nothing is called back, and offline calls are dropped.
        if (!HUtil.IsConnectedInternet())
            return;
        try
        {
            string strTag = Language.GetString("APP_PACKAGE_NAME") + "." + (DataManager.bIsIOS ? "iOS" : "And") + "." + m_appData.appValue.strAppVer + "." + m_appData.user.nUserNo;
            
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "writeLog");
            request.AddArgument("tag", strTag);
            request.AddArgument("text", a_strLogData);
			request.AddArgument("apiver", AppManager.ApiVer);


            if (DEBUG_MODE) Debug.Log("WriteServerLog => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnWriteServerLogResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }
    void OnWriteServerLogResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnWriteServerLogResponse => " + res.ToString());

            // The reply code is read but not acted on, so a failed log write has no visible
            // effect.
            int nRcode = res.ParsingXml("rc").ToAtoi();
            if (nRcode == 1)
            {
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Refreshes the signed-in user from the server by user number. Offline, it calls back (-1,
    /// empty) without storing the callback.
    /// </summary>
    public void UpdateUserInfo(CallbackFuncResponse a_bCB = null)
    {
		if (!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		
		m_cbUpdateUserInfo = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "getUserInfo");
            request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("apiver", AppManager.ApiVer);

            if (DEBUG_MODE) Debug.Log("UpdateUserInfo => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnUpdateUserInfoResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbUpdateUserInfo != null)
                m_cbUpdateUserInfo(-1, string.Empty);
        }
    }
    void OnUpdateUserInfoResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnUpdateUserInfoResponse => " + res.ToString());
            
            int nRcode = res.ParsingXml("rc").ToAtoi();
			// Only rc 1 overwrites and saves local user data. Any other code leaves the current
			// values as they are.
			if (nRcode == 1) 
			{
				m_appData.user.FromUserDataString (res.ToString());
				m_appData.user.SaveData();
			}
			
			if (m_cbUpdateUserInfo != null) 
			{
				m_cbUpdateUserInfo (nRcode, res.ToString());
			}
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbUpdateUserInfo != null)
                m_cbUpdateUserInfo(-1, string.Empty);
        }
    }

    /// <summary>
    /// Redeems a coupon code for the current user with a free-text memo and the platform type. Only
    /// rc 1 applies the returned user data. Other codes go to the callback as they are, so the
    /// caller can tell why a code was refused.
    /// </summary>
    public void CheckCoupon(string a_strCouponCode, string a_strMemo, CallbackFuncResponse a_bCB = null)
    {
		if (!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		
		m_cbCheckCoupon = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "checkCoupon");
            request.AddArgument("ccd", a_strCouponCode);
            request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("memo", a_strMemo);
			request.AddArgument("pt", DataManager.nSystemType);	// PlatformType, 0:AOS, 1:iOS, 2:Windows
			request.AddArgument("apiver", AppManager.ApiVer);

            if (DEBUG_MODE) Debug.Log("CheckCoupon => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnCheckCouponResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbCheckCoupon != null)
                m_cbCheckCoupon(-1, string.Empty);
        }
    }
    /// <summary>
    /// The reply to a successful redemption holds the updated user record, so FromUserDataString
    /// applies any reward before the callback runs.
    /// </summary>
    void OnCheckCouponResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnCheckCouponResponse => " + res.ToString());
            
            int nRcode = res.ParsingXml("rc").ToAtoi();
            if (nRcode == 1)
            {
                m_appData.user.FromUserDataString(res.ToString());
                m_appData.user.SaveData();
            }

			if (m_cbCheckCoupon != null) 
			{
				m_cbCheckCoupon (nRcode, res.ToString());
			}
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbCheckCoupon != null)
                m_cbCheckCoupon(-1, string.Empty);
        }
    }

    /// <summary>
    /// Asks the server to buy the shop item with number a_nShopItemNo for the current user. The
    /// server charges and grants, and the reply's user data is applied locally.
    /// </summary>
    public void BuyItem(int a_nShopItemNo, CallbackFuncResponse a_bCB = null)
    {
		if (!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		
		m_cbBuyItem = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "buyItem");
			request.AddArgument("sino", a_nShopItemNo);
			request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("pt", DataManager.nSystemType);	// PlatformType, 0:AOS, 1:iOS, 2:Windows
			request.AddArgument("apiver", AppManager.ApiVer);

            if (DEBUG_MODE) Debug.Log("BuyItem => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnBuyItemResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbBuyItem != null)
                m_cbBuyItem(-1, string.Empty);
        }
    }
    void OnBuyItemResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnBuyItemResponse => " + res.ToString());
            
            int nRcode = res.ParsingXml("rc").ToAtoi();
            // Both 1 and 102 carry user data to apply, so the local record is refreshed for either
            // code. The callback still gets the exact code, so the caller can treat them
            // differently.
            if (nRcode == 1 || nRcode == 102)
            {
				m_appData.user.FromUserDataString(res.ToString());
                m_appData.user.SaveData();
			}
            
			if (m_cbBuyItem != null) 
			{
				m_cbBuyItem (nRcode, res.ToString());
			}
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbBuyItem != null)
                m_cbBuyItem(-1, string.Empty);
        }
    }
    
    /// <summary>
    /// Claims the reward for watching a video ad. The request carries the user number, login key,
    /// device info and platform. The clicked flag is sent as 1 or 0.
    /// </summary>
    public void MovieAdReward(bool a_bClicked, CallbackFuncResponse a_bCB = null)
    {
		if (!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		
		m_cbMovieAdReward = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "movieAdReward");
			request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("ulk", m_appData.user.strUserLoginKey);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("pt", DataManager.nSystemType);	// PlatformType, 0:AOS, 1:iOS, 2:Windows
			request.AddArgument("clicked", a_bClicked ? 1 : 0);
			request.AddArgument("apiver", AppManager.ApiVer);

            if (DEBUG_MODE) Debug.Log("MovieAdReward => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnMovieAdRewardResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbMovieAdReward != null)
                m_cbMovieAdReward(-1, string.Empty);
        }
    }
    void OnMovieAdRewardResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnMovieAdRewardResponse => " + res.ToString());
            
            // On rc 1 the updated user record, with the reward applied, is saved before the
            // callback runs, so the UI can read m_appData right away.
            int nRcode = res.ParsingXml("rc").ToAtoi();
            if (nRcode == 1)
            {
				m_appData.user.FromUserDataString(res.ToString());
                m_appData.user.SaveData();
			}
            
			if (m_cbMovieAdReward != null) 
			{
				m_cbMovieAdReward (nRcode, res.ToString());
			}
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbMovieAdReward != null)
                m_cbMovieAdReward(-1, string.Empty);
        }
    }
    
    /// <summary>
    /// Claims the dice reward with the same identity arguments as the ad reward. The outcome is
    /// whatever user data the server returns.
    /// </summary>
    public void DiceReward(CallbackFuncResponse a_bCB = null)
    {
		if (!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB (-1, string.Empty);
			return;
		}
		
		m_cbDiceReward = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "diceReward");
            request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("ulk", m_appData.user.strUserLoginKey);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("pt", DataManager.nSystemType);	// PlatformType, 0:AOS, 1:iOS, 2:Windows
			request.AddArgument("apiver", AppManager.ApiVer);

            if (DEBUG_MODE) Debug.Log("DiceReward => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnDiceRewardResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbDiceReward != null)
                m_cbDiceReward(-1, string.Empty);
        }
    }
    void OnDiceRewardResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnDiceRewardResponse => " + res.ToString());
            
            int nRcode = res.ParsingXml("rc").ToAtoi();
            if (nRcode == 1)
            {
				m_appData.user.FromUserDataString(res.ToString());
                m_appData.user.SaveData();
			}
            
			if (m_cbDiceReward != null) 
			{
				m_cbDiceReward (nRcode, res.ToString());
			}
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbDiceReward != null)
                m_cbDiceReward(-1, string.Empty);
        }
    }
    
    /// <summary>
    /// Claims the reward for event number a_nEventNo. It follows the same pattern: identity
    /// arguments out, and the user record applied on rc 1.
    /// </summary>
    public void EventReward(int a_nEventNo, CallbackFuncResponse a_bCB = null)
    {
		if (!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB (-1, string.Empty);
			return;
		}
		
		m_cbEventReward = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "eventReward");
            request.AddArgument("evno", a_nEventNo);
            request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("ulk", m_appData.user.strUserLoginKey);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("pt", DataManager.nSystemType);	// PlatformType, 0:AOS, 1:iOS, 2:Windows
			request.AddArgument("apiver", AppManager.ApiVer);

            if (DEBUG_MODE) Debug.Log("EventReward => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnEventRewardResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
			if (m_cbEventReward != null) 
			{
				m_cbEventReward (-1, string.Empty);
			}
        }
    }
    void OnEventRewardResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnEventRewardResponse => " + res.ToString());
            
            int nRcode = res.ParsingXml("rc").ToAtoi();
            if (nRcode == 1)
            {
				m_appData.user.FromUserDataString(res.ToString());
                m_appData.user.SaveData();
			}
            
			if (m_cbEventReward != null) 
			{
				m_cbEventReward (nRcode, res.ToString());
			}
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbEventReward != null)
                m_cbEventReward(-1, string.Empty);
        }
    }
    
    /// <summary>
    /// Tells the server about a purchase, by product and order ID, without waiting for an outcome.
    /// There is no callback, and it returns silently when there is no coroutine host, no product
    /// ID, or no connection.
    /// </summary>
    public void ReportIAB(string a_strPID, string a_strOID)
    {
        // AppManager.current is checked because the coroutine that sends the request runs on it.
        if (AppManager.current == null || a_strPID == null || a_strPID.Length < 1 || !HUtil.IsConnectedInternet())
            return;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "reportIAB");
			request.AddArgument("uno", m_appData.user.nUserNo);
            request.AddArgument("pid", a_strPID);
            request.AddArgument("oid", a_strOID);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("st", DataManager.nSystemType);
			request.AddArgument("apiver", AppManager.ApiVer);

            if (DEBUG_MODE) Debug.Log("ReportIAB => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnReportIABResponse));
        }
        catch (Exception)
        {
        }
    }
    void OnReportIABResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnReportIABResponse => " + res.ToString());
        }
        catch (Exception)
        {
        }
    }
    
    /// <summary>
    /// Asks the server to grant a purchase identified by product and order ID. Failures before
    /// sending, and exceptions, call back with (-1, null), where other methods pass an empty
    /// string. Callers must allow for a null data argument.
    /// </summary>
    public void ProcIAB(string a_strPID, string a_strOID, CallbackFuncIntString a_bCB = null)
    {
        if (AppManager.current == null || a_strPID == null || a_strPID.Length < 1 || !HUtil.IsConnectedInternet())
        {
			if (a_bCB != null)
				a_bCB(-1, null);
			return;
		}
		
		m_cbProcIAB = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "procIAB");
			request.AddArgument("uno", m_appData.user.nUserNo);
            request.AddArgument("pid", a_strPID);
            request.AddArgument("oid", a_strOID);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("st", DataManager.nSystemType);
			request.AddArgument("apiver", AppManager.ApiVer);

            if (DEBUG_MODE) Debug.Log("ProcIAB => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnProcIABResponse));
        }
        catch (Exception)
        {
			if (m_cbProcIAB != null)
				m_cbProcIAB(-1, null);
        }
    }
    /// <summary>
    /// On rc 1 the granted goods come back as user data and are saved before the callback.
    /// </summary>
    void OnProcIABResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnProcIABResponse => " + res.ToString());
            
            int nRcode = res.ParsingXml("rc").ToAtoi();
            if (nRcode == 1)
            {
				m_appData.user.FromUserDataString(res.ToString());
                m_appData.user.SaveData();
			}
            
			if (m_cbProcIAB != null) 
			{
				m_cbProcIAB (nRcode, res.ToString());
			}
        }
        catch (Exception)
        {
			if (m_cbProcIAB != null)
				m_cbProcIAB(-1, null);
        }
    }

    /// <summary>
    /// Sends free-charge data (a_strData) for the current user. The data is forwarded as it is, and
    /// the server's result decides what is granted.
    /// </summary>
    public void ProcFreeCharge(string a_strData, CallbackFuncIntString a_bCB = null)
    {
		if (AppManager.current == null || !HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		
		m_cbProcFreeCharge = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "procFreecharge");
			request.AddArgument("uno", m_appData.user.nUserNo);
            request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("data", a_strData);
			request.AddArgument("st", DataManager.nSystemType);
			request.AddArgument("apiver", AppManager.ApiVer);

            if (DEBUG_MODE) Debug.Log("ProcFreeCharge => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnProcFreeChargeResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
			if (m_cbProcFreeCharge != null) {
				m_cbProcFreeCharge (-1, string.Empty);
			}
        }
    }
    /// <summary>
    /// This handler's callback differs from the others. On rc 1 it receives the agamt value as its
    /// integer and the "from" element as its string, not the rc and the raw reply. For example, a
    /// reply with rc 1, agamt 50 and from "x" calls back (50, "x"). Any other rc, or an exception,
    /// gives (-1, empty).
    /// </summary>
    void OnProcFreeChargeResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnProcFreeChargeResponse => " + res.ToString());
            
            int nRcode = -1;
			if (res != null) 
			{
				nRcode = res.ParsingXml ("rc").ToAtoi ();
				if (nRcode == 1) 
				{
					// The data element is read but not passed on. Only from and agamt reach the
					// callback.
					string strFromStr = res.ParsingXml ("from").ToString ();
                    string strDataStr = res.ParsingXml("data").ToString ();
					int nResultCode = res.ParsingXml ("agamt").ToAtoi ();

                    m_appData.user.FromUserDataString (res.ToString ());
                    m_appData.user.SaveData ();
					
					if (m_cbProcFreeCharge != null) {
						m_cbProcFreeCharge (nResultCode, strFromStr);
					}
				} 
				else 
				{
					if (m_cbProcFreeCharge != null)
						m_cbProcFreeCharge (-1, string.Empty);
				}
			}
			else
			{
				if (m_cbProcFreeCharge != null)
					m_cbProcFreeCharge(-1, string.Empty);
			}
        }
        catch (Exception e)
        {
            Debug.Log(e);
			if (m_cbProcFreeCharge != null) {
				m_cbProcFreeCharge (-1, string.Empty);
			}
        }
    }

	/// <summary>
	/// Registers or updates the push token for the given user number and device ID. These come from
	/// the arguments, not from m_appData. Only device info and the platform type are taken from
	/// local state. The callback receives just the result code.
	/// </summary>
	public void UpdatePushInfo(int a_nUserNo, string a_strDeviceID, string a_strPushToken, int a_nPushYn, CallbackFuncInt a_bCB = null)
	{
		if (AppManager.current == null || !HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1);
			return;
		}

		m_cbUpdatePushInfo = a_bCB;
		try
		{
			int nPlatformType = DataManager.nSystemType;
			string strUrl = m_appData.appValue.strGameApiURL;
			HURLRequest request = new HURLRequest(strUrl);
			request.AddArgument("f", "updatePushInfo");
			request.AddArgument("uno", a_nUserNo);
			request.AddArgument("dvid", a_strDeviceID);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("ptp", nPlatformType);
			request.AddArgument("ptkn", a_strPushToken);
			request.AddArgument("pyn", a_nPushYn);
			request.AddArgument("apiver", AppManager.ApiVer);

			if (DEBUG_MODE) Debug.Log("UpdatePushInfo => " + request.ToArgumentsString());
			AppManager.current.StartCoroutine(request.RequestPost(OnUpdatePushInfoResponse));
		}
		catch (Exception)
		{
			if (m_cbUpdatePushInfo != null)
				m_cbUpdatePushInfo(-1);
		}
	}
	/// <summary>
	/// Passes the rc straight to the callback. No local state changes, whatever the result.
	/// </summary>
	void OnUpdatePushInfoResponse(WWW a_response)
	{
		try
		{
			HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnUpdatePushInfoResponse => " + res.ToString());

			int nRcode = -1;
			if (res != null)
			{
				nRcode = res.ParsingXml("rc").ToAtoi ();
			}

			if (m_cbUpdatePushInfo != null)
			{
				m_cbUpdatePushInfo(nRcode);
			}
		}
		catch (Exception)
		{
			if (m_cbUpdatePushInfo != null)
				m_cbUpdatePushInfo(-1);
		}
	}

    /// <summary>
    /// Adds a_nIncCount to a named statistic on the game server, without waiting for the outcome.
    /// An empty or null name, no coroutine host, or no connection makes it return without sending.
    /// </summary>
    public void ReportStatistics(string a_strReportName, int a_nIncCount = 1, string a_strType = "")
    {
        if (AppManager.current == null || a_strReportName == null || a_strReportName.Length < 1 || !HUtil.IsConnectedInternet())
            return;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "reportStatistics");
            request.AddArgument("rn", a_strReportName);
            // An empty a_strType falls back to the platform type as text. For example, nSystemType
            // 1 with the default "" sends tp "1".
            request.AddArgument("tp", a_strType.Length > 0 ? a_strType : HString.ToItoa(DataManager.nSystemType));
            request.AddArgument("ia", a_nIncCount);
			request.AddArgument("apiver", AppManager.ApiVer);

            if (DEBUG_MODE) Debug.Log("ReportStatistics => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnReportStatisticsResponse));
        }
        catch (Exception)
        {
        }
    }
    void OnReportStatisticsResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnReportStatisticsResponse => " + res.ToString());
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Same increment as ReportStatistics, but sent to the fixed common endpoint instead of
    /// strGameApiURL, with the arguments named n and t instead of rn and tp.
    /// </summary>
    public void ReportRenletoStatistics(string a_strReportName, int a_nIncCount = 1, string a_strType = "")
    {
        if (AppManager.current == null || a_strReportName == null || a_strReportName.Length < 1 || !HUtil.IsConnectedInternet())
            return;
        try
        {
            // This endpoint is fixed in code, so the statistic is sent even before InitRenleto has
            // loaded the app values.
            string strUrl = "http://api.backend.example/api/common/common_api.php";
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "reportStatistics");
            request.AddArgument("n", a_strReportName);
            request.AddArgument("t", a_strType.Length > 0 ? a_strType : HString.ToItoa(DataManager.nSystemType));
            request.AddArgument("ia", a_nIncCount);
			request.AddArgument("apiver", AppManager.ApiVer);

            if (DEBUG_MODE) Debug.Log("ReportRenletoStatistics => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnReportRenletoStatisticsResponse));
        }
        catch (Exception)
        {
        }
    }
    void OnReportRenletoStatisticsResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnReportRenletoStatisticsResponse => " + res.ToString());
        }
        catch (Exception)
        {
        }
    }

	/// <summary>
	/// Holds the one field read from the verification reply. It must stay serializable with a
	/// public field named status, because JsonUtility only fills fields like that.
	/// </summary>
	[System.Serializable]
	class VerifyIABRet
	{
		public int status;
	}

	/// <summary>
	/// Checks an Android purchase token for a product against the fixed billing endpoint, sending
	/// the package name, product ID and token. a_strArgOrigin is not used. Its result comes back as
	/// the JSON status value through m_cbVerifyIAB, the same slot VerifyIAB uses.
	/// </summary>
	public void VerifyIABAvocado(string a_strPID, string a_strPurchaseToken, string a_strArgOrigin, CallbackFuncIntString a_cb)
	{
		if (AppManager.current == null || a_strPID == null || a_strPID.Length < 1 || !HUtil.IsConnectedInternet())
			return;
		
		try
		{
			m_cbVerifyIAB = a_cb;
			
			string strUrl = "https://billing.publisher.example/mobile/billing/aos/billing_aos_verify.php";
			
			HURLRequest request = new HURLRequest(strUrl);
			request.AddArgument("packageName", Language.GetString("APP_PACKAGE_NAME"));
			request.AddArgument("productId", a_strPID);
			request.AddArgument("purchaseToken", a_strPurchaseToken);
			
			if (DEBUG_MODE) Debug.Log("VerifyIAB => " + request.ToArgumentsString());
			AppManager.current.StartCoroutine(request.RequestPost(OnVerifyIABAvocadoResponse));
		}
		catch (Exception)
		{
			if (m_cbVerifyIAB != null)
				m_cbVerifyIAB(-1, string.Empty);
		}
	}
	/// <summary>
	/// The reply is JSON, not the XML-like format the other handlers read. It is parsed only when a
	/// callback is stored. The callback gets (status, raw text), or (-1, empty) if parsing throws.
	/// </summary>
	void OnVerifyIABAvocadoResponse(WWW a_response)
	{
		try
		{
			HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnVerifyIABResponse => " + res.ToString());
			
			if (m_cbVerifyIAB != null)
			{
				VerifyIABRet ret = JsonUtility.FromJson<VerifyIABRet> (res.ToString ());
				m_cbVerifyIAB(ret.status, res.ToString());
			}
		}
		catch (Exception)
		{
			if (m_cbVerifyIAB != null)
				m_cbVerifyIAB(-1, string.Empty);
		}
	}

	/// <summary>
	/// Verifies an Android purchase on the common endpoint. a_strArgOrigin must contain signature
	/// and data elements, and both are forwarded with the package name. It shares m_cbVerifyIAB
	/// with VerifyIABAvocado, so starting either one replaces the other's pending callback.
	/// </summary>
	public void VerifyIAB(string a_strArgOrigin, CallbackFuncIntString a_cb)
	{
		if (AppManager.current == null || !HUtil.IsConnectedInternet())
			return;
		
		try
		{
			m_cbVerifyIAB = a_cb;
			
			// If either element is missing, the value read here is whatever ParsingXml returns for
			// an absent node, and the server judges that value.
			string strDataSignature = HString.ParsingXml (a_strArgOrigin, "signature").ToString();
			string strData = HString.ParsingXml (a_strArgOrigin, "data").ToString();
            string strUrl = "https://api.backend.example/api/common/common_api.php";
			HURLRequest request = new HURLRequest(strUrl);
			request.AddArgument("f", "verify_android_iab");
			request.AddArgument("signature", strDataSignature);
			request.AddArgument("data", strData);
			request.AddArgument("pkgname", Language.GetString ("APP_PACKAGE_NAME"));
			request.AddArgument("apiver", AppManager.ApiVer);

			// Only the URL is logged here, not the argument string.
			if (DEBUG_MODE) Debug.Log("VerifyIAB => " + strUrl);
			AppManager.current.StartCoroutine(request.RequestPost(OnVerifyIABResponse));
		}
		catch (Exception)
		{
			if (m_cbVerifyIAB != null)
				m_cbVerifyIAB(-1, string.Empty);
		}
	}
    void OnVerifyIABResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnVerifyIABResponse => " + res.ToString());

			int nRcode = -1;
			if (res != null) 
			{
				nRcode = res.ParsingXml("rc").ToAtoi ();
			}

			// No null check on the callback at this point. A null slot throws, the catch skips its
			// own guarded call, and nothing is reported.
			m_cbVerifyIAB(nRcode, res.ToString());
        }
        catch (Exception)
        {
			if (m_cbVerifyIAB != null)
				m_cbVerifyIAB(-1, string.Empty);
        }
    }
    
    /// <summary>
    /// Single-file convenience overload that wraps the file in a one-item list. Its checks and
    /// return value are those of the list version.
    /// </summary>
    public HURLRequest FileUpload(string a_strFileName, byte[] a_byteImg, string a_strDirName, CallbackFuncResponse a_cb = null)
    {
        List<UploadFileItem> vFiles = new List<UploadFileItem>();
        vFiles.Add(new UploadFileItem(a_strFileName, a_byteImg));
        return FileUpload(vFiles, a_strDirName, a_cb);
    }
    /// <summary>
    /// Uploads one or more files into the server directory a_strDirName through strFileApiURL. It
    /// returns the running HURLRequest, or null when the checks fail or setting up the request
    /// throws. In both of those cases the callback is called with (-1, empty) first.
    /// </summary>
    public HURLRequest FileUpload(List<UploadFileItem> a_ltFiles, string a_strDirName, CallbackFuncResponse a_cb = null)
    {
        if (AppManager.current == null || !HUtil.IsConnectedInternet() || a_ltFiles.Count < 1)
        {
            if (a_cb != null)
                a_cb(-1, string.Empty);
            return null;
        }
        // Every file is checked before anything is queued, so one bad entry rejects the whole
        // batch.
        for (int i = 0; i < a_ltFiles.Count; i++)
        {
            if (a_ltFiles[i].strFileName.Length < 1 || a_ltFiles[i].byteData == null)
            {
                if (a_cb != null)
                    a_cb(-1, string.Empty);
                return null;
            }
        }

        // The platform type read just after this is not added to the request.
        m_cbFileUpload = a_cb;
        int nPlatformType = DataManager.nSystemType;
        string strUrl = m_appData.appValue.strFileApiURL;
        HURLRequest request = new HURLRequest(strUrl);
        try
        {
            request.AddArgument("f", "uploadFile");
            request.AddArgument("dn", a_strDirName);
            request.AddArgument("fc", a_ltFiles.Count);
			request.AddArgument("apiver", AppManager.ApiVer);

            for (int i = 0; i < a_ltFiles.Count; i++)
            {
                // Form field names are numbered from 1. For example, three files are sent as
                // file1, file2 and file3, and "fc" tells the server how many to expect.
                request.AddFile("file" + (i + 1), a_ltFiles[i].strFileName, a_ltFiles[i].byteData);
            }

            if (DEBUG_MODE) Debug.Log("FileUpload => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(OnFileUploadResponse));
        }
        catch (Exception)
        {
            if (m_cbFileUpload != null)
                m_cbFileUpload(-1, string.Empty);
            return null;
        }
        // Returned after the coroutine has started, so the caller gets a request that is already
        // in flight.
        return request;
    }
    /// <summary>
    /// Passes the rc and the reply through without touching local state. The callback decides what
    /// a successful upload means.
    /// </summary>
    void OnFileUploadResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("OnFileUploadResponse => " + res.ToString());

            int nRcode = res.ParsingXml("rc").ToAtoi();
            if (m_cbFileUpload != null)
                m_cbFileUpload(nRcode, res.ToString());
        }
        catch (Exception)
        {
            if (m_cbFileUpload != null)
                m_cbFileUpload(-1, string.Empty);
        }
    }

    /// <summary>
    /// Uploads the local save for the given user number to strGameApiHJURL. The request carries the
    /// selected hero index, five per-hero strings, the whole game data string as extra, and the
    /// local saveVersion, so the server can compare save versions.
    /// </summary>
    public void ReportGameData(int a_userNo, CallbackFuncResponse a_bCB = null)
    {
        if (!HUtil.IsConnectedInternet())
        {
            if (a_bCB != null)
                a_bCB(-1, string.Empty);
            return;
        }
        m_cbReportGameData = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiHJURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "ReportGameData");
            request.AddArgument("uno", a_userNo);
            
            // The extra string is taken before the per-hero fields are added, but all of them come
            // from the same m_appData.game state.
            string strExtra = m_appData.game.ToDataString();
            request.AddArgument("heronum", m_appData.game.nHeroIndex);
            // Indices 0 to 4 map to point1 through point5. HeroInfos needs at least five entries;
            // a shorter array throws and the callback gets -1.
            request.AddArgument("point1", m_appData.game.HeroInfos[0].ToDataString());
            request.AddArgument("point2", m_appData.game.HeroInfos[1].ToDataString());
            request.AddArgument("point3", m_appData.game.HeroInfos[2].ToDataString());
            request.AddArgument("point4", m_appData.game.HeroInfos[3].ToDataString());
            request.AddArgument("point5", m_appData.game.HeroInfos[4].ToDataString());
            request.AddArgument("extra", strExtra);
            request.AddArgument("version", m_appData.user.saveVersion);
            request.AddArgument("pt", DataManager.nSystemType);
            request.AddArgument("apiver", AppManager.ApiVer);
            if (DEBUG_MODE) Debug.Log("ReportGameData => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(ReportGameDataResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbReportGameData != null)
                m_cbReportGameData(-1, string.Empty);
        }
    }
    void ReportGameDataResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("ReportGameDataResponse => " + res.ToString());
            int nRcode = res.ParsingXml("rc").ToAtoi();
            // 1 and 102 both return a user record that is applied and saved. Other codes leave
            // local data alone.
            if (nRcode == 1 || nRcode == 102)
            {
                m_appData.user.FromUserDataString(res.ToString());
                m_appData.user.SaveData();
            }
            Debug.Log("nRcode : " + nRcode);
            if (m_cbReportGameData != null)
                m_cbReportGameData(nRcode, res.ToString());
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbReportGameData != null)
                m_cbReportGameData(-1, string.Empty);
        }
    }
    
    /// <summary>
    /// Fetches the server copy of the save for the given user number. The handler decides whether
    /// to overwrite the local save.
    /// </summary>
    public void GetGameData(int a_userNo, CallbackFuncResponse a_bCB = null)
    {
        if (!HUtil.IsConnectedInternet())
        {
            if (a_bCB != null)
                a_bCB(-1, string.Empty);
            return;
        }
        m_cbGetGameData = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiHJURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "GetGameData");
            request.AddArgument("uno", a_userNo);
			request.AddArgument("pt", DataManager.nSystemType);
			request.AddArgument("apiver", AppManager.ApiVer);
            
            if (DEBUG_MODE) Debug.Log("GetGameData => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(GetGameDataResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbGetGameData != null)
                m_cbGetGameData(-1, string.Empty);
        }
    }
    /// <summary>
    /// On rc 1 user data is always applied. The game save is replaced only when the server's
    /// version is newer. For example, local 3 and server 5 loads the server save and sets
    /// saveVersion to 5, while local 5 and server 5 keeps the local save.
    /// </summary>
    void GetGameDataResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("GetGameDataResponse => " + res.ToString());
            int nRcode = res.ParsingXml("rc").ToAtoi();
            if (nRcode == 1)
            {
                m_appData.user.FromUserDataString(res.ToString());

                int nSvrVer = res.ParsingXml("version").ToAtoi();
                // Strictly greater, so an equal version never overwrites local progress.
                if (m_appData.user.saveVersion < nSvrVer)
                {
                    m_appData.user.saveVersion = nSvrVer;
                    string strData = res.ParsingXml("extra").ToString();
                    m_appData.game.LoadFromDataString(strData);

                    SaveDataItem data = m_appData.game;

                    data.nHeroIndex = res.ParsingXml("cn").ToAtoi();

                    // Hero slots are read from lp1 up to lpN, where N is the local HeroInfos
                    // length. The hero index comes from cn; the upload names these heronum and
                    // point1 through point5.
                    for (int i = 0; i < data.HeroInfos.Length; i++)
                    {
                        string strHeroData = res.ParsingXml("lp" + (i + 1)).ToString();
                        data.HeroInfos[i].FromDataString(strHeroData);
                    }

                    // The user record is saved first, with the new saveVersion, and then the game
                    // data. SaveData(false) is called with its flag false.
                    m_appData.user.SaveData();
                    data.SaveData(false);
                }
            }
            if (m_cbGetGameData != null)
                m_cbGetGameData(nRcode, res.ToString());
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbGetGameData != null)
                m_cbGetGameData(-1, string.Empty);
        }
	}

    /// <summary>
    /// Asks the message server for messages to the user's messaging number, starting after the last
    /// message number stored under MSG_ver, where 0 means from the start. nUserMSGNo must already
    /// be set by GetMSGUserInfo for the query to match the user.
    /// </summary>
    public void GetMessage(CallbackFuncResponse a_bCB = null)
    {
        if (!HUtil.IsConnectedInternet())
        {
            if (a_bCB != null)
                a_bCB(-1, string.Empty);
            return;
        }
        m_cbGetMessage = a_bCB;
        try
        {
			string strUrl = m_appData.appValue.strMSGApiURL;
            HURLRequest request = new HURLRequest(strUrl);
			request.AddArgument("f", "getMessages");
			request.AddArgument("appNo", Language.GetString ("MSG_APP_NUMBER"));
            request.AddArgument("recvUserNo", m_appData.user.nUserMSGNo);
			request.AddArgument("lastDispatchMsgNo", DataManager.GetInt("MSG_ver", 0));
			request.AddArgument("apiver", AppManager.ApiVer);
            Debug.Log("GetMessage => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(GetMessageResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbGetMessage != null)
                m_cbGetMessage(-1, string.Empty);
        }
    }
    /// <summary>
    /// Files each returned message under the conversation it belongs to, advances MSG_ver, and
    /// tells the "Message View" object to redraw. Avatars must already be loaded, because both the
    /// storing and the version update loop over it.
    /// </summary>
    void GetMessageResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
                Debug.Log("GetMessageResponse => " + res.ToString());
			
			int nRcode = res.ParsingXml ("rc").ToAtoi ();
			
			// Message nodes come from the whole reply text, in the order the server sends them.
			List<HString> vList = HString.ParsingXmlAllNodes (res.ToString (), "message");

			List<MessageItem> list = new List<MessageItem>();
			for( int j = 0; j < vList.Count; j++ )
			{
				HString node = vList[j];
				int senderNo = node.ParsingXml("SendUserNo").ToAtoi();
				int receiveNo = node.ParsingXml ("RecvUserNo").ToAtoi ();
				// The conversation key is the other party. If the current user sent the message,
				// the receiver is used; otherwise the sender is. For example, with nUserMSGNo 7, a
				// message from 7 to 12 and one from 12 to 7 are both filed under 12.
				int endId = (senderNo == m_appData.user.nUserMSGNo ? receiveNo : senderNo);

				// Each matching avatar gets the message appended to the string stored under "MSG_"
				// plus its number, wrapped in a message element, so the stored value grows as a
				// list of messages.
				for( int k = 0; k < Avatars.Count; k++ )
				{
					if( endId == Avatars[k].msgsEnder )
					{
						string beforeMessages = DataManager.GetString ("MSG_" + endId, string.Empty);

						DataManager.SetString ("MSG_" + endId , beforeMessages + "<message>" + node.ToString() + "</message>" );
					}

					// MSG_ver is written when the inner loop reaches the last avatar, so after the
					// outer loop it holds the MessageNo of the last message processed. With an
					// empty Avatars list it is never updated.
					if( k == Avatars.Count-1 )
					{
						DataManager.SetInt("MSG_ver", node.ParsingXml("MessageNo").ToAtoi() );
					}
				}

			}

			// Updates the view only if a GameObject named "Message View" is active in the scene.
			// SendMessage passes the avatar list to that object's ShowList method.
			if (GameObject.Find ("Message View")) 
			{
				GameObject.Find ("Message View").SendMessage ("ShowList", Avatars);
			}

			if (m_cbGetMessage != null)
				m_cbGetMessage(nRcode, res.ToString());
        }
        catch (Exception e)
        {
			Debug.Log (e);
            if (m_cbGetMessage != null)
                m_cbGetMessage(-1, string.Empty);
        }
    }

	/// <summary>
	/// Sends a_message from the user's messaging number to its recipient index, with its type and
	/// body. The app number string is parsed to int here, so a non-numeric value throws and calls
	/// back -1.
	/// </summary>
	public void SetNewMessages(KaTalkMessage a_message, CallbackFuncResponse a_bCB = null)
	{
		if (!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		m_cbSetNewMessages = a_bCB;
		try
		{
			string strUrl = m_appData.appValue.strMSGApiURL;
			HURLRequest request = new HURLRequest(strUrl);
			request.AddArgument("f", "sendMessage");
			request.AddArgument("appNo", int.Parse(Language.GetString ("MSG_APP_NUMBER")));
			request.AddArgument("sendUserNo", m_appData.user.nUserMSGNo);
			request.AddArgument("recvUserNo", a_message.RecIndex);
			request.AddArgument("type", a_message.messageType );
			request.AddArgument("data", a_message.message );
			request.AddArgument("apiver", AppManager.ApiVer);
			
			Debug.Log("SetNewMessages => " + request.ToArgumentsString());
			AppManager.current.StartCoroutine(request.RequestPost(SetNewMessagesResponse));
		}
		catch (Exception e)
		{
			Debug.Log(e);
			if (m_cbSetNewMessages != null)
				m_cbSetNewMessages(-1, string.Empty);
		}
	}
	void SetNewMessagesResponse(WWW a_response)
	{
		try
		{
			HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
			Debug.Log("SetNewMessagesResponse => " + res.ToString());
			
			int nRcode = res.ParsingXml("rc").ToAtoi();
			
			// Called before the rc is checked, so messages are refreshed even after a failed send.
			// Passing null replaces any callback stored by an earlier GetMessage call.
			GetMessage( null );
			
			if (nRcode == 1 || nRcode == 102)
			{
				Debug.Log("SetNewMessagesResponse");
			}
			Debug.Log("nRcode : " + nRcode);
			if (m_cbSetNewMessages != null)
				m_cbSetNewMessages(nRcode, res.ToString());
		}
		catch (Exception e)
		{
			Debug.Log(e);
			if (m_cbSetNewMessages != null)
				m_cbSetNewMessages(-1, string.Empty);
		}
	}

	/// <summary>
	/// Asks the message server for this app's info by package name. The reply goes to the callback
	/// unchanged.
	/// </summary>
	public void GetMSGInfo(CallbackFuncResponse a_bCB = null)
	{
		if (!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		m_cbGetMSGInfo = a_bCB;
		try
		{
			string strUrl = m_appData.appValue.strMSGApiURL;
			HURLRequest request = new HURLRequest(strUrl);
			request.AddArgument("f", "getAppInfo");
			request.AddArgument("pkgname", Language.GetString ("APP_PACKAGE_NAME"));
            request.AddArgument("apiver", AppManager.ApiVer);
            if (DEBUG_MODE) Debug.Log("GetMSGInfo => " + request.ToArgumentsString());
			AppManager.current.StartCoroutine(request.RequestPost(GetMSGInfoResponse));
		}
		catch (Exception e)
		{
			Debug.Log(e);
			if (m_cbGetMSGInfo != null)
				m_cbGetMSGInfo(-1, string.Empty);
		}
	}
	/// <summary>
	/// The rc check only adds a log line. The callback gets the code and text in every case.
	/// </summary>
	void GetMSGInfoResponse(WWW a_response)
	{
		try
		{
			HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
			
			Debug.Log("GetMSGInfoResponse => " + res.ToString());
			
			int nRcode = res.ParsingXml("rc").ToAtoi();

			if (nRcode == 1 || nRcode == 102)
			{
				Debug.Log("GetMSGInfoResponse");
			}
			Debug.Log("nRcode : " + nRcode);
			if (m_cbGetMSGInfo != null)
				m_cbGetMSGInfo(nRcode, res.ToString());
		}
		catch (Exception e)
		{
			Debug.Log(e);
			if (m_cbGetMSGInfo != null)
				m_cbGetMSGInfo(-1, string.Empty);
		}
	}

	/// <summary>
	/// Loads the avatar list for this app. Its handler rebuilds Avatars and then starts GetMessage,
	/// so calling this method is how the message list gets loaded.
	/// </summary>
	public void GetMSGAvatarInfo(CallbackFuncResponse a_bCB = null)
	{
		if (!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		m_cbGetMSGAvatarInfo = a_bCB;
		try
		{
			string strUrl = m_appData.appValue.strMSGApiURL;
			HURLRequest request = new HURLRequest(strUrl);
			request.AddArgument("f", "getAvatarList");
			request.AddArgument("appNo", int.Parse(Language.GetString ("MSG_APP_NUMBER")));
			request.AddArgument("apiver", AppManager.ApiVer);
            if(DEBUG_MODE) Debug.Log("GetMSGAvatarInfo => " + request.ToArgumentsString());
			AppManager.current.StartCoroutine(request.RequestPost(GetMSGAvatarInfoResponse));
		}
		catch (Exception e)
		{
			Debug.Log(e);
			if (m_cbGetMSGAvatarInfo != null)
				m_cbGetMSGAvatarInfo(-1, string.Empty);
		}
	}
	/// <summary>
	/// Replaces Avatars with the new list, then asks for messages. This order matters, because
	/// GetMessageResponse needs the avatars to file messages.
	/// </summary>
	void GetMSGAvatarInfoResponse(WWW a_response)
	{
		try
		{
			HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
			
			Debug.Log("GetMSGAvatarInfoResponse => " + res.ToString());
			
			int nRcode = res.ParsingXml("rc").ToAtoi();

			List<HString> vList = HString.ParsingXmlAllNodes (res.ToString(), "avatar" );

			// A new list object, not a cleared one, so a list already handed to the view through
			// ShowList keeps its old contents.
			Avatars = new List<MessageItem>();
			// At most the first five avatar nodes are kept. Further nodes are ignored.
			for( int j = 0; j < 5 && j < vList.Count; j++ )
			{
				HString node = vList[j];
				MessageItem item = new MessageItem ();
				item.msgsEnder = node.ParsingXml("AvatarNo").ToAtoi();
				item.msgName = node.ParsingXml("Name").ToString();
				item.msgCond = node.ParsingXml("cond").ToString();
				item.msgVer = node.ParsingXml("ver").ToAtoi();
				// Active of 0 gives false, and any other number gives true.
				item.isActive = (node.ParsingXml("Active").ToAtoi() == 0 ? false : true); 
				item.msgComment = node.ParsingXml("Comment").ToString();
				item.msgIconUrl = node.ParsingXml("ProfileUrl").ToString();
				item.messages = new List<KaTalkMessage> ();

				Avatars.Add( item );
			}


			// Called whatever the rc, with a null callback, so any callback from an earlier
			// GetMessage call is replaced.
			GetMessage( null );

			if (nRcode == 1 || nRcode == 102)
			{
				Debug.Log("GetMSGAvatarInfoResponse");
			}
			Debug.Log("nRcode : " + nRcode);
			if (m_cbGetMSGAvatarInfo != null)
				m_cbGetMSGAvatarInfo(nRcode, res.ToString());
		}
		catch (Exception e)
		{
			Debug.Log(e);
			if (m_cbGetMSGAvatarInfo != null)
				m_cbGetMSGAvatarInfo(-1, string.Empty);
		}
	}

	/// <summary>
	/// Finds the messaging-system user linked to this app user number. The handler stores it as
	/// nUserMSGNo, which GetMessage and SetNewMessages send.
	/// </summary>
	public void GetMSGUserInfo(CallbackFuncResponse a_bCB = null)
	{
		if (!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		m_cbGetMSGUserInfo = a_bCB;
		try
		{
			string strUrl = m_appData.appValue.strMSGApiURL;
			HURLRequest request = new HURLRequest(strUrl);
			request.AddArgument("f", "getUserInfo");
			request.AddArgument("appNo", int.Parse(Language.GetString ("MSG_APP_NUMBER")));
			request.AddArgument("appUserNo", m_appData.user.nUserNo );
			request.AddArgument("apiver", AppManager.ApiVer);
            if(DEBUG_MODE) Debug.Log("GetMSGUserInfo => " + request.ToArgumentsString());
			AppManager.current.StartCoroutine(request.RequestPost(GetMSGUserInfoResponse));
		}
		catch (Exception e)
		{
			Debug.Log(e);
			if (m_cbGetMSGUserInfo != null)
				m_cbGetMSGUserInfo(-1, string.Empty);
		}
	}
	void GetMSGUserInfoResponse(WWW a_response)
	{
		try
		{
			HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
			
			Debug.Log("GetMSGUserInfoResponse => " + res.ToString());
			
			int nRcode = res.ParsingXml("rc").ToAtoi();

			if (nRcode == 1 || nRcode == 102)
			{
				Debug.Log("GetMSGUserInfoResponse");
				// Saved at once, so the messaging number stays available on later starts.
				m_appData.user.nUserMSGNo = res.ParsingXml("UserNo").ToAtoi();
				m_appData.user.SaveData();
			}
			Debug.Log("nRcode : " + nRcode);
			if (m_cbGetMSGUserInfo != null)
				m_cbGetMSGUserInfo(nRcode, res.ToString());
		}
		catch (Exception e)
		{
			Debug.Log(e);
			if (m_cbGetMSGUserInfo != null)
				m_cbGetMSGUserInfo(-1, string.Empty);
		}
	}

	/// <summary>
	/// Requests the current user's gift list. The handler updates the gift count and pushes the
	/// parsed list to the gift popup if it is open.
	/// </summary>
	public void GetGiftList(CallbackFuncResponse a_bCB = null)
	{
		if (!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		m_cbGetGiftList = a_bCB;
		try
		{
			string strUrl = m_appData.appValue.strGameApiURL;
			HURLRequest request = new HURLRequest(strUrl);
			request.AddArgument("f", "getUserGiftList");
			request.AddArgument("UserNo", m_appData.user.nUserNo );
			request.AddArgument("apiver", AppManager.ApiVer);
            if(DEBUG_MODE) Debug.Log("GetGiftList => " + request.ToArgumentsString());
			AppManager.current.StartCoroutine(request.RequestPost(GetGiftListResponse));
		}
		catch (Exception e)
		{
			Debug.Log(e);
			if (m_cbGetGiftList != null)
				m_cbGetGiftList(-1, string.Empty);
		}
	}
	/// <summary>
	/// A GiftItem is built for each gift node, whatever the rc. A failure reply with no gift nodes
	/// therefore gives an empty list and a count of 0.
	/// </summary>
	void GetGiftListResponse(WWW a_response)
	{
		try
		{
			HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
			
			Debug.Log("GetGiftListResponse => " + res.ToString());
			
			int nRcode = res.ParsingXml("rc").ToAtoi();

			List<HString> vList = HString.ParsingXmlAllNodes (res.ToString(), "gift" );

			List<GiftItem> list = new List<GiftItem>();
			for( int j = 0; j < vList.Count; j++ )
			{
				HString node = vList[j];
				GiftItem item = new GiftItem ();
				item.GiftID = node.ParsingXml("UserGiftNo").ToAtoi();
				item.EndTime = node.ParsingXml("EndDt").ToString();
				item.strMessage = node.ParsingXml("Message").ToString();
				item.RewardData = node.ParsingXml("RewardData").ToString();
				item.RewardExtra = node.ParsingXml("RewardExtra").ToString();
				item.RewardNo = node.ParsingXml("RewardNo").ToAtoi();
				item.RewardType = node.ParsingXml("RewardType").ToString();
				item.strSender = node.ParsingXml("Sender").ToString();
				list.Add (item);
			}
			
			// Replaces the count set at login, so badges that read nUserGiftCount match the list
			// just fetched.
			m_appData.user.nUserGiftCount = vList.Count;

			// The popup is found by its instantiated name, so the list reaches it only while a
			// "UIPopupGift(Clone)" object exists. Its SetGiftList method receives the list.
			if (GameObject.Find ("UIPopupGift(Clone)")) 
			{
				GameObject.Find ("UIPopupGift(Clone)").SendMessage ("SetGiftList", list);
			}

			if (m_cbGetGiftList != null)
				m_cbGetGiftList(nRcode, res.ToString());
		}
		catch (Exception e)
		{
			Debug.Log(e);
			if (m_cbGetGiftList != null)
				m_cbGetGiftList(-1, string.Empty);
		}
	}

	/// <summary>
	/// Claims the gift with number a_giftId for the current user. On success the handler applies
	/// the user data, logs any gold gained, and fetches the gift list again.
	/// </summary>
	public void RecvGift(int a_giftId, CallbackFuncResponse a_bCB = null)
	{
		if (!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		m_cbRecvGift = a_bCB;
		try
		{
			string strUrl = m_appData.appValue.strGameApiURL;
			HURLRequest request = new HURLRequest(strUrl);
			request.AddArgument("f", "recvGift");
			request.AddArgument("UserNo", m_appData.user.nUserNo );
			request.AddArgument("UserGiftNo", a_giftId );
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
            request.AddArgument("pt", DataManager.nSystemType);
			request.AddArgument("apiver", AppManager.ApiVer);
            if(DEBUG_MODE) Debug.Log("RecvGift => " + request.ToArgumentsString());
			AppManager.current.StartCoroutine(request.RequestPost(RecvGiftResponse));
		}
		catch (Exception e)
		{
			Debug.Log(e);
			if (m_cbRecvGift != null)
				m_cbRecvGift(-1, string.Empty);
		}
	}
	void RecvGiftResponse(WWW a_response)
	{
		try
		{
			HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
			
			Debug.Log("RecvGiftResponse => " + res.ToString());
			
			// This reply reports its outcome in a Result element, not rc. Both 1 and 102 are
			// treated as success.
			int nRcode = res.ParsingXml("Result").ToAtoi();

			if (nRcode == 1 || nRcode == 102)
			{
				Debug.Log("RecvGiftResponse");
				List<string> title = new List<string>();
				if (res.ParsingXml("IsRandomBox").ToAtoi() == 1) 
				{
					string name = res.ParsingXml ("RewardName").ToString ();

					string newStr = name.Replace ("\r", string.Empty).Replace ("\n", string.Empty);
				} 
				// Gold is saved before the update so the gain can be worked out. Only the UserData
				// element is applied, not the whole reply.
				int nowGold = m_appData.user.nUserGold;
				m_appData.user.FromUserDataString(res.ParsingXml("UserData").ToString());
				int diffGold = m_appData.user.nUserGold - nowGold;
				if (diffGold > 0) 
				{
					// The text is old, gain and new gold. For example, 100 gold before and 150
					// after gives diffGold 50 and "100/+50/150". A zero or negative change sends
					// nothing.
					string message = (m_appData.user.nUserGold - diffGold) + "/+" + diffGold + "/" + m_appData.user.nUserGold;
					AvocadoSDK_Unity.AvocadoSDK_Unity_Plugin.SendALog (m_appData.user.nUserNo.ToString (), "3", new string[]{"2", diffGold.ToString (), "선물 수령", message});
				}

				// Refreshes the list with a null callback, so a pending GetGiftList callback is
				// replaced and the popup gets the new list through SendMessage.
				GetGiftList( null );
			}
			if (m_cbRecvGift != null)
				m_cbRecvGift(nRcode, res.ToString());
		}
		catch (Exception e)
		{
			Debug.Log(e);
			if (m_cbRecvGift != null)
				m_cbRecvGift(-1, string.Empty);
		}
	}
    /// <summary>
    /// Claims all pending gifts for the current user at once, sending device info and platform. The
    /// handler works as RecvGift's does.
    /// </summary>
    public void RecvGiftAll(CallbackFuncResponse a_bCB = null)
    {
        if (!HUtil.IsConnectedInternet())
        {
            if (a_bCB != null)
                a_bCB(-1, string.Empty);
            return;
        }
        m_cbRecvGiftAll = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "recvGiftAll");
            request.AddArgument("dvif", m_appData.device.strDeviceInfo);
            request.AddArgument("pt", DataManager.nSystemType);
            request.AddArgument("UserNo", m_appData.user.nUserNo);
			request.AddArgument("apiver", AppManager.ApiVer);
            if (DEBUG_MODE) Debug.Log("RecvGiftAll => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(RecvGiftAllResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbRecvGiftAll != null) m_cbRecvGiftAll(-1, string.Empty);
        }
    }
    void RecvGiftAllResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            Debug.Log("RecvGiftAllResponse => " + res.ToString());
            // Like RecvGift, the outcome is read from Result, and 1 and 102 both count as success.
            int nRcode = res.ParsingXml("Result").ToAtoi();
            if (nRcode == 1 || nRcode == 102)
            {
                Debug.Log("RecvGiftAllResponse");
				int nowGold = m_appData.user.nUserGold;
                m_appData.user.FromUserDataString(res.ParsingXml("UserData").ToString());

				// The gold gained over the whole batch is logged as one entry. For example, 200
				// before and 450 after is logged as "200/+250/450".
				int diffGold = m_appData.user.nUserGold - nowGold;
				if (diffGold > 0) 
				{
					string message = (m_appData.user.nUserGold - diffGold) + "/+" + diffGold + "/" + m_appData.user.nUserGold;
					AvocadoSDK_Unity.AvocadoSDK_Unity_Plugin.SendALog (m_appData.user.nUserNo.ToString (), "3", new string[]{"2", diffGold.ToString (), "선물 수령", message});
				}
                GetGiftList(null);
            }
            if (m_cbRecvGiftAll != null)
                m_cbRecvGiftAll(nRcode, res.ToString());
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbRecvGiftAll != null)
                m_cbRecvGiftAll(-1, string.Empty);
        }
    }

    /// <summary>
    /// Requests the page collection definitions. The handler parses them into PageItem objects for
    /// the gacha UI.
    /// </summary>
    public void GetPageList(CallbackFuncResponse a_bCB = null)
    {
        if (!HUtil.IsConnectedInternet())
        {
            if (a_bCB != null)
                a_bCB(-1, string.Empty);
            return;
        }
        m_cbGetPageList = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "getPageList");
			request.AddArgument("apiver", AppManager.ApiVer);
            if (DEBUG_MODE) Debug.Log("GetPageList => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(GetPageListResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbGetPageList != null)
                m_cbGetPageList(-1, string.Empty);
        }
    }
    /// <summary>
    /// Pages are parsed whatever the rc. rc 1 or 2 only adds a log line, and the callback always
    /// gets the raw code.
    /// </summary>
    void GetPageListResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            Debug.Log("GetPageListResponse => " + res.ToString());
            int nRcode = res.ParsingXml("rc").ToAtoi();
            if (nRcode == 1 || nRcode == 2)
            {
                Debug.Log("GetPageListResponse");
            }
            List<HString> pageitem = HString.ParsingXmlAllNodes(res.ToString(), "pageitem");
            List<PageItem> pageList = new List<PageItem>();
            for (int i = 0; i < pageitem.Count; i++)
            {
                PageItem page = new PageItem();
                page.Desc = pageitem[i].ParsingXml("Contents").ToString();
                page.Name = pageitem[i].ParsingXml("Title").ToString();
                page.Reward = pageitem[i].ParsingXml("RewardStr").ToString();
                List<HString> item = HString.ParsingXmlAllNodes(pageitem[i].ToString(), "pieceItem");
                for (int j = 0; j < item.Count; j++)
                {
                    // Piece numbers go into Pages by position. This relies on PageItem giving
                    // Pages room for every pieceItem; a write past its end throws, and the
                    // callback gets -1 instead.
                    page.Pages[j] = item[j].ParsingXml("PagePieceNo").ToAtoi();
                }
                pageList.Add(page);
            }
            // Sent only while a "UIGacha(Clone)" object exists. Its SetPageList method receives
            // the parsed list.
            if (GameObject.Find("UIGacha(Clone)"))
            {
                GameObject.Find("UIGacha(Clone)").SendMessage("SetPageList", pageList);
            }

            if (m_cbGetPageList != null)
                m_cbGetPageList(nRcode, res.ToString());
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbGetPageList != null)
                m_cbGetPageList(-1, string.Empty);
        }
    }

    /// <summary>
    /// Draws a random page piece for the current user, sending device info and platform. Results,
    /// including the picked piece, go to the gacha UI.
    /// </summary>
    public void PickUpPage(CallbackFuncResponse a_bCB = null)
    {
        if (!HUtil.IsConnectedInternet())
        {
            if (a_bCB != null)
                a_bCB(-1, string.Empty);
            return;
        }
        m_cbPickUpPage = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "gamblePiece");
            request.AddArgument("dvif", m_appData.device.strDeviceInfo);
            request.AddArgument("pt", DataManager.nSystemType);
            request.AddArgument("UserNo", m_appData.user.nUserNo);
			request.AddArgument("apiver", AppManager.ApiVer);
            if (DEBUG_MODE) Debug.Log("PickUpPage => " + request.ToArgumentsString());
            AppManager.current.StartCoroutine(request.RequestPost(PickUpPageResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbPickUpPage != null)
                m_cbPickUpPage(-1, string.Empty);
        }
    }
    void PickUpPageResponse(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            Debug.Log("PickUpPageResponse => " + res.ToString());
            int nRcode = res.ParsingXml("rc").ToAtoi();
            // 1 and 2 both count as a draw: the mission counter is raised and the UserInfo element
            // is applied. Only rc 1 reads a picked piece number. With rc 2, SetPickUp gets 0.
            if (nRcode == 1 || nRcode == 2 )
            {
                Debug.Log("PickUpPageResponse");
                // Raised before user data is applied, so the user record that comes back can
                // overwrite this count if it carries the same field.
                m_appData.user.PlusMissionCount(15006);
                m_appData.user.FromUserDataString(res.ParsingXml("UserInfo").ToString());
                int pickup = 0;
                if (nRcode == 1)
                {
                        
                    HString userInfo = res.ParsingXml("UserInfo");
                    // The ups value is a backtick-separated list and the last entry is taken as
                    // the new piece. For example, "3`7`12" gives pickup 12. A non-numeric last
                    // entry throws, and the callback gets -1.
                    pickup = int.Parse(userInfo.ParsingXml("ups").ToString().Split('`')[userInfo.ParsingXml("ups").ToString().Split('`').Length - 1]);
                }
                if (GameObject.Find("UIGacha(Clone)"))
                {
                    GameObject.Find("UIGacha(Clone)").SendMessage("SetPickUp", pickup);
                }
                
            }
            else if(nRcode == 100)
            {
                // rc 100 shows a generic server error popup, and rc 101 asks for more tickets.
                // Both still go on to the callback below.
                SuperView.current.PushPopupAlert("Server Error", null, "확인", string.Empty, null);
            }
            else if(nRcode == 101)
            {
                SuperView.current.PushPopupAlert(Language.GetString("NEED_MORE_TICKET"), null, "확인", string.Empty, null);
            }
            if (m_cbPickUpPage != null)
                m_cbPickUpPage(nRcode, res.ToString());
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbPickUpPage != null)
                m_cbPickUpPage(-1, string.Empty);
        }
    }

    /// <summary>
    /// Chooses page piece a_num for the current user. On success the handler applies user data and
    /// reloads the page list.
    /// </summary>
    public void SelectPage(int a_num, CallbackFuncResponse a_bCB = null)
    {
        if (!HUtil.IsConnectedInternet())
        {
            if (a_bCB != null)
                a_bCB(-1, string.Empty);
            return;
        }
        m_cbSelectPage = a_bCB;
        try
        {
            string strUrl = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strUrl);
            request.AddArgument("f", "selectPiece");
            request.AddArgument("PagePieceNo", a_num);
            request.AddArgument("UserNo", m_appData.user.nUserNo);
			request.AddArgument("apiver", AppManager.ApiVer);
            if (DEBUG_MODE) Debug.Log("SelectPage => " + request.ToArgumentsString());
            // The reply goes to PickUpSelectPage, which shares the popup handling for rc 100 and
            // 101 with PickUpPageResponse.
            AppManager.current.StartCoroutine(request.RequestPost(PickUpSelectPage));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbSelectPage != null)
                m_cbSelectPage(-1, string.Empty);
        }
    }
    /// <summary>
    /// Only rc 1 applies the UserInfo element and calls GetPageList, so the gacha UI shows the new
    /// selection. The null callback there replaces any pending GetPageList callback.
    /// </summary>
    void PickUpSelectPage(WWW a_response)
    {
        try
        {
            HString res = new HString(Encoding.UTF8.GetString(a_response.bytes));
            Debug.Log("PickUpSelectPage => " + res.ToString());
            int nRcode = res.ParsingXml("rc").ToAtoi();
            if (nRcode == 1)
            {
                Debug.Log("PickUpSelectPage");
                m_appData.user.FromUserDataString(res.ParsingXml("UserInfo").ToString());
                GetPageList(null);
            }
            else if(nRcode == 100)
            {
                SuperView.current.PushPopupAlert("Server Error", null, "확인", string.Empty, null);
            }
            else if(nRcode == 101)
            {
                SuperView.current.PushPopupAlert(Language.GetString("NEED_MORE_TICKET"), null, "확인", string.Empty, null);
            }
            if (m_cbSelectPage != null)
                m_cbSelectPage(nRcode, res.ToString());
        }
        catch (Exception e)
        {
            Debug.Log(e);
            if (m_cbSelectPage != null)
                m_cbSelectPage(-1, string.Empty);
        }
    }
}
