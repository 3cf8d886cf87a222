/*
 * Bridges game code to the Android Java class com.common.appdata.AppDataManager. Static Call
 * methods queue a function name with an optional string argument, and each Update on the singleton
 * drains the whole queue in order and invokes the matching static Java method. Replies arrive as
 * calls to the On methods of this component. Those tied to a request reach their caller through a
 * static callback slot set when the request was queued. share creates the GameObject on first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using static DataManager;

public class NativeManager : MonoBehaviour
{
    /// <summary>
    /// Created by share; cleared in OnDestroy only when the destroyed component is this instance.
    /// </summary>
    private static NativeManager m_instance = null;
    private static GameObject m_container = null;

    /// <summary>
    /// When false, queued items are still dequeued, but nothing is sent to Java.
    /// </summary>
    public static bool CallExternFunc = true;

    #region variables

    /// <summary>
    /// Static queue shared by all callers, so requests can be added before the singleton exists;
    /// OnInit clears it when the component wakes, which drops anything enqueued before Init.
    /// </summary>
    private static List<NativeManagerItem> m_ltNativeItems = new List<NativeManagerItem>();
    /// <summary>
    /// Cached in OnInit; the On handlers that store device and app values write through it.
    /// </summary>
    private AppData m_appData;

    private bool m_bPaused = false;

    #endregion

    #region native classes

    public delegate void CallbackFunc();

    /// <summary>
    /// One queued request: the Java method name and an argument, where a null argument selects the
    /// no-argument Java call.
    /// </summary>
    public class NativeManagerItem
    {
        public string strFuncName = string.Empty;
        public string strParam;

        public NativeManagerItem(string a_strFuncName)
        {
            strFuncName = a_strFuncName;
            strParam = null;
        }
        public NativeManagerItem(string a_strFuncName, string a_strParam)
        {
            strFuncName = a_strFuncName;
            strParam = a_strParam;
        }
    }

    #endregion

    #region MonoBehaviour functions

    public static NativeManager Init()
    {
        return share();
    }

    public static NativeManager share()
    {
        if (m_instance == null)
        {
            // The container is named NativeManager, the same object name that CallYesNoAlert puts
            // in its argument for the reply.
            m_container = new GameObject();
            m_container.name = "NativeManager";
            // AddComponent runs Awake at once, so by the time share returns, OnInit has cleared
            // the queue and queued CallGameLoadComplete.
            m_instance = m_container.AddComponent(typeof(NativeManager)) as NativeManager;
        }

        return m_instance;
    }

    void Awake()
    {
        OnInit();
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        // Only the registered instance resets the statics, so destroying another copy of the
        // component leaves the singleton in place.
        if (m_instance == this)
        {
            m_instance = null;
            m_container = null;
        }
    }

    #endregion

    #region local functions

    void OnInit()
    {
        // Reads app data when the component wakes, inside Init.
        m_appData = DataManager.shared().appData;
        
        m_ltNativeItems.Clear();

        // Queued after the clear, so it is the first request the first Update sends.
        NativeManager.CallGameLoadComplete();
    }

    #endregion

    #region native action functions

    void Update()
    {
        if (m_ltNativeItems.Count < 1) return;

        // Drains every item queued so far in one frame, first in first out; items with an empty
        // function name are dropped.
        while(true)
        {
            if (m_ltNativeItems.Count < 1) break;

            NativeManagerItem item = m_ltNativeItems[0];
            m_ltNativeItems.RemoveAt(0);
            
            if (item.strFuncName.Length > 0)
            {
                if (item.strParam != null)
                {
                    NativeManager.CallNative(item.strFuncName, item.strParam);
                }
                else
                {
                    NativeManager.CallNative(item.strFuncName);
                }
            }
        }
    }

    #endregion

    #region extern native callback fucntions

    // NativeManager.`OnPushInfo`인증`푸시키`UUID
    public void OnPushInfo(string a_arg)
    {
        // The argument is parsed for enable, key and uuid tags, and push counts as enabled only
        // when enable is exactly Y; a null or empty argument is ignored.
        if (a_arg != null && a_arg.Length > 0)
        {
            bool bPushEnable =
                (HString.ParsingXml(a_arg, "enable", 0, -1, string.Empty).ToString().CompareTo("Y") == 0) ? true : false;
            string strPushKey = HString.ParsingXml(a_arg, "key", 0, -1, string.Empty).ToString();
            string strPushUUID = HString.ParsingXml(a_arg, "uuid", 0, -1, string.Empty).ToString();

            AppManager.current.OnPushInfo(bPushEnable, strPushKey, strPushUUID);
        }
    }

    public void OnHomeDirPath(string a_arg)
    {
        // Native replies for device paths, app version, disk space and rec code each overwrite the
        // matching field in the cached app data.
        m_appData.device.strHomeDirPath = a_arg;
    }
    public void OnCaptureDirPath(string a_arg)
    {
        m_appData.device.strCaptureDirPath = a_arg;
    }
    public void OnAppVersion(string a_arg)
    {
        m_appData.appValue.strAppVer = a_arg;
    }
    public void OnDiskFreeSpace(string a_arg)
    {
        m_appData.device.lDiskFreeSpace = a_arg.ToAtol();
    }

    #region IAB 기능
    /// <summary>
    /// IAB 메시지 처리용.
    /// </summary>
    /// <param name="a_arg"></param>
    public void OnProcessIABResult(string a_arg)
    {
        // The raw payload is wrapped in a root element before AppManager parses it; the IAB report
        // and free-cash replies use the same wrapping.
        AppManager.current.OnReceiveIAB("<root>" + a_arg + "</root>");
    }

    /// <summary>
    /// IAB 메시지 처리용.
    /// </summary>
    /// <param name="a_arg"></param>
    public void OnProcessIABReport(string a_arg)
    {
        AppManager.current.OnReceiveIABReport("<root>" + a_arg + "</root>");
    } 
    #endregion

    /// <summary>
    /// 무료 충전 기능
    /// </summary>
    /// <param name="a_strParam"></param>
    public void OnReceiveFreeCash(string a_strParam)
    {
        AppManager.current.OnReceiveFreeCash("<root>" + a_strParam + "</root>");
    }

    public void OnRecCode(string a_arg)
    {

        m_appData.device.strRecCode = a_arg;
    }

    public void OnPause(string a_arg)
    {
        // SuperView is told to pause only if it exists; m_bPaused records the state either way.
        if (SuperView.current != null)
        {
            SuperView.current.OnPause();
        }
        m_bPaused = true;
    }

    public void OnResume(string a_arg)
    {
        // Queues the store check first, which does nothing unless CHECK_CHEAT_APP is true, then
        // resumes the view before AppManager.
        NativeManager.CallCheckCheat();

        if (SuperView.current != null)
        {
            SuperView.current.OnResume();
        }

        if (AppManager.current != null)
        {
            AppManager.current.OnResume();
        }

        m_bPaused = false;
    }

    // NativeManager.`OnShowLoadingPopup`1
    public void OnShowLoadingPopup(string a_strParam)
    {
        // Only 1 shows the loading popup; any other value hides it.
        bool bShow = (a_strParam.CompareTo("1") == 0)? true : false;
        if (bShow)
        {
            SuperView.current.ShowPopupLoading(true);
        }
        else
        {
            SuperView.current.HidePopupLoading();
        }
    }

    // NativeManager.`OnReceiveYesNoAlert`2
    public void OnReceiveYesNoAlert(string a_strParam)
    {
        // 1 means yes and anything else means no; the callback is kept, so a later reply without a
        // new request calls it again.
        if (m_cbYesNoAlert != null)
        {
            bool bYes = (a_strParam.CompareTo("1") == 0) ? true : false;
            m_cbYesNoAlert(bYes);
        }

    }

    #region push callback

    public void OnReceivePush(string a_strParam)
    {
        // The push payload is handed to HProcManager.RunOnMainThread together with AppManager's
        // handler, not called directly.
        HProcManager.RunOnMainThread(new HProcManager.CallbackFuncArg(AppManager.current.OnReceivePush), a_strParam);
    }

    // NativeManager.`OnReceiveStartPush`
    public void OnReceiveStartPush()
    {
    }

    #endregion

    #region login callback

    // NativeManager.`OnKakaoLoginInfo`abf`bccc
    public void OnKakaoLoginInfo(string a_arg)
    {
        // Login, link, logout and withdraw replies are one-shot: the stored callback runs once and
        // is cleared, so a duplicate reply is ignored.
        if (m_cbKakaoLogin != null)
        {
            m_cbKakaoLogin(a_arg);
            m_cbKakaoLogin = null;
        }
    }

    // NativeManager.`OnTwitterLinkResult`RC¶우¶OK
    public void OnTwitterLinkResult(string a_arg)
    {
        if (m_cbTwitterLink != null)
        {
            m_cbTwitterLink(a_arg);
            m_cbTwitterLink = null;
        }
    }

    // NativeManager.`OnGoogleLoginResult`RC¶우¶OK
    public void OnGoogleLoginResult(string a_arg)
    {
        if (m_cbGoogleLogin != null)
        {
            m_cbGoogleLogin(a_arg);
            m_cbGoogleLogin = null;
        }
    }

    // NativeManager.`OnGoogleLogoutResult`RC¶우¶OK
    public void OnGoogleLogoutResult(string a_arg)
    {
        if (m_cbGoogleLogout != null)
        {
            m_cbGoogleLogout(a_arg);
            m_cbGoogleLogout = null;
        }
    }

    // NativeManager.`OnGoogleWithdrawResult`RC¶우¶OK
    public void OnGoogleWithdrawResult(string a_arg)
    {
        if (m_cbGoogleWithdraw != null)
        {
            m_cbGoogleWithdraw(a_arg);
            m_cbGoogleWithdraw = null;
        }
    }

    #endregion

    #region select image callback

    // NativeManager.`OnSelectImage`경우¶경로
    public void OnSelectImage(string a_arg)
    {
        // Only the p tag of the reply is passed on as the selected path; the callback stays set
        // after use.
        string strPath = HString.ParsingXml(a_arg, "p", 0, -1, string.Empty).ToString();

        if (m_cbSelectImage != null)
        {
            m_cbSelectImage(strPath);
        }
    }

    #endregion

    #endregion

    #region native request functions

    public static void CallGameLoadComplete()
    {
        // The Call methods only queue; nothing reaches Java until the next Update of an existing
        // NativeManager.
        m_ltNativeItems.Add(new NativeManagerItem("CallGameLoadComplete"));
    }

    public static void CallCheckCheat()
    {
        // Skipped entirely while CHECK_CHEAT_APP is false, its default.
        if (NativeManager.CHECK_CHEAT_APP == false) return;
        m_ltNativeItems.Add(new NativeManagerItem("CallCheckCheat"));
    }

    public static void CallSetPushEnable(bool a_bEnable)
    {
        // The boolean is sent as Y or N.
        m_ltNativeItems.Add(new NativeManagerItem("CallSetPushEnable", (a_bEnable) ? "Y" : "N"));
    }

    public static void CallCheckIabInventory()
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallCheckIabInventory"));
    }

    public static void CallCheckIapRestore()
    {
    }

    public static void CallCheckFreeChargeReward()
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallCheckFreeChargeReward"));
    }

    /// Login

    public static void CallUserLogin(string a_string)
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallUserLogin", a_string));
    }

    #region 광고 관련 funcs
    public static void CallAdPOPcorn()
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallAdPOPcorn"));
    }

    public static void CallTNK()
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallTNK"));
    }

    public static void CallNAS()
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallNAS"));
    }

    public static void CallTapjoy()
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallTapjoy"));
    } 
    #endregion

    public static void CallToast(string a_string)
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallToast", a_string));
    }

    public static void CallSimpleAlert(string a_string)
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallSimpleAlert", a_string));
    }

    /// <summary>
    /// One slot shared by all yes/no alerts: a second alert queued before the first answer replaces
    /// the first callback.
    /// </summary>
    private static CallbackFuncBool m_cbYesNoAlert = null;

    public delegate void CallbackFuncBool(bool a_bBool);

    public static void CallYesNoAlert(string a_string, string a_strYes, string a_strNo, CallbackFuncBool a_cb)
    {
        m_cbYesNoAlert = a_cb;
        // Backtick-separated fields are the reply object and method, the yes label, the no label,
        // then the message; yes OK, no Cancel and text Quit give
        // NativeManager`OnReceiveYesNoAlert`OK`Cancel`Quit.
        string strTemp = "NativeManager`OnReceiveYesNoAlert`" + a_strYes + "`" + a_strNo + "`" + a_string;
        m_ltNativeItems.Add(new NativeManagerItem("CallYesNoAlert", strTemp));
    }

    public static void CallBackButtonInMain()
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallBackButtonInMain"));
    }

    public static void CallKakaoLink(string a_strMessage, string a_strImageURL, int a_nImageWidth, int a_nImageHeight, string a_strExecuteParam = "", string a_strMarketParam = "")
    {
        // Values are concatenated into the tags as given, without escaping, and numbers use their
        // default string form; unlike the string overload, this one reports no statistics.
        string strParam = "<Root>";
        strParam += "<Message>" + a_strMessage + "</Message>";
        strParam += "<ImageURL>" + a_strImageURL + "</ImageURL>";
        strParam += "<ImageWidth>" + a_nImageWidth + "</ImageWidth>";
        strParam += "<ImageHeight>" + a_nImageHeight + "</ImageHeight>";
        strParam += "<ExecuteParam>" + a_strExecuteParam + "</ExecuteParam>";
        strParam += "<MarketParam>" + a_strMarketParam + "</MarketParam>";
        strParam += "</Root>";
        m_ltNativeItems.Add(new NativeManagerItem("CallKakaoLink", strParam));        
    }

    public static void CallKakaoLink(string a_strParams)
    {
        // The string overloads count the share in statistics, then pass the prebuilt argument
        // through unchanged.
        DataManager.ReportStatistics("KAKAO_LINK_TOTAL");
        m_ltNativeItems.Add(new NativeManagerItem("CallKakaoLink", a_strParams));
    }

    public static void CallKakaoStory(string a_strMessage, string a_strImageURL)
    {
        DataManager.ReportStatistics("KAKAO_STORY_TOTAL");
        string strParam = "<Root>";
        strParam += "<Message>" + a_strMessage + "</Message>";
        strParam += "<ImageURL>" + a_strImageURL + "</ImageURL>";
        strParam += "</Root>";
        m_ltNativeItems.Add(new NativeManagerItem("CallKakaoStory", strParam));
    }

    public static void CallKakaoStory(string a_strParams)
    {
        DataManager.ReportStatistics("KAKAO_STORY_TOTAL");
        m_ltNativeItems.Add(new NativeManagerItem("CallKakaoStory", a_strParams));
    }
	

    #region login related native functions

    public delegate void CallbackFuncString(string a_strParam);


    private static CallbackFuncString m_cbKakaoLogin = null;

    public static void CallKakaoLogin(CallbackFuncString a_cb)
    {
        // The callback slot is overwritten on every request, so only the latest caller gets the
        // reply.
        m_cbKakaoLogin = a_cb;
        m_ltNativeItems.Add(new NativeManagerItem("CallKakaoLogin"));
    }

    #region twitter
    private static CallbackFuncString m_cbTwitterLink = null;
    #endregion

    #region google
    /// <summary>
    /// Same single-slot rule as the Kakao login: Google login, logout and withdraw each have their
    /// own slot, cleared by their reply handler.
    /// </summary>
    private static CallbackFuncString m_cbGoogleLogin = null;

    public static void CallGoogleLogin(CallbackFuncString a_cb)
    {
        m_cbGoogleLogin = a_cb;
        m_ltNativeItems.Add(new NativeManagerItem("CallGoogleLogin"));
    }


    private static CallbackFuncString m_cbGoogleLogout = null;

    public static void CallGoogleLogout(CallbackFuncString a_cb)
    {
        m_cbGoogleLogout = a_cb;
        m_ltNativeItems.Add(new NativeManagerItem("CallGoogleLogout"));
    }


    private static CallbackFuncString m_cbGoogleWithdraw = null;

    public static void CallGoogleWithdraw(CallbackFuncString a_cb)
    {
        m_cbGoogleWithdraw = a_cb;
        m_ltNativeItems.Add(new NativeManagerItem("CallGoogleWithdraw"));
    }

    #endregion

    #endregion

   // CHECK_CHEAT_APP 를 true로 설정한 앱에 OnResume 될 때 스토어 공식앱 체크하는것.
   public static bool CHECK_CHEAT_APP = false;

   private static CallbackFuncString m_cbGetDeviceID = null;

    #region push
		
    public static void CallGetPushInfo()
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallGetPushInfo"));
    }

    #endregion


    #region iab function name set

    public static void CallBuyItemIAB(string a_strItemID)
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallBuyItemIAB", a_strItemID));
    }

    #endregion

    public static void CallMediaScanFile(string a_strScanPath)
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallMediaScanFile", a_strScanPath));
    }

    /// <summary>
    /// 클립보드에 텍스트를 저장하는 기능.(1.0.38)
    /// </summary>
    /// <param name="a_strText">"저장할 텍스트"</param>
    /// <param name="a_strLabel">"네이티브 라벨"</param>
    /// <param name="a_strToast">"토스트 메시지"</param>
    public static void CallSetClipboardText(string a_strText, string a_strLabel = "", string a_strToast = "")
    {
        // Example: text abc with the default label and toast gives
        // <root><Text>abc</Text><Label></Label><Toast></Toast></root>.
        string strArg = "<root><Text>" + a_strText + "</Text><Label>" + a_strLabel + "</Label><Toast>" + a_strToast + "</Toast></root>";

        m_ltNativeItems.Add(new NativeManagerItem("CallSetClipboardText", strArg));
    }

    #region callback for image select

    private static CallbackFuncString m_cbSelectImage = null;

    public static void CallSelectImage(CallbackFuncString a_cb, int a_nWidth=0, int a_nHeight=0, int a_nCropX=0, int a_nCropY=0, int a_nImageIndex = 0)
    {
        // A null callback returns before anything is stored or queued.
        if (a_cb == null) return;
        m_cbSelectImage = a_cb;

        // With width 300, height 200 and the other defaults this gives
        // <w>300</w><h>200</h><cx>0</cx><cy>0</cy><iidx>0</iidx>.
        string strParam = "<w>" + a_nWidth + "</w><h>" + a_nHeight + "</h><cx>" + a_nCropX + "</cx><cy>" + a_nCropY + "</cy><iidx>" + a_nImageIndex + "</iidx>";
        m_ltNativeItems.Add(new NativeManagerItem("CallSelectImage", strParam));
    }

    public static void CallImageView(string a_string)
    {
        // Not queued: the string is opened with Application.OpenURL at once, on every platform.
        Application.OpenURL(a_string);
    }

    public static void CallShareImage(string a_strImagePath)
    {
        string strParam = "<path>" + a_strImagePath + "</path>";
        m_ltNativeItems.Add(new NativeManagerItem("CallShareImage", strParam));
    }

    #endregion

    #endregion

    #region private functions

    static void CallNative(string a_strFuncName)
    {
        // Runs only on Android with CallExternFunc set; elsewhere the dequeued request is
        // discarded. A new AndroidJavaClass is created and disposed for every call.
        if (DataManager.bIsAndroid && CallExternFunc)
        {

            using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.common.appdata.AppDataManager"))
            {
                pluginClass.CallStatic(a_strFuncName);
            }
        }
    }

    static void CallNative(string a_strFuncName, string a_strArgument)
    {
        if (DataManager.bIsAndroid && CallExternFunc)
        {
            using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.common.appdata.AppDataManager"))
            {
                // The argument is passed as a single string to the static Java method of the same
                // name.
                pluginClass.CallStatic(a_strFuncName, a_strArgument);
            }
        }
    }

    #endregion
}
