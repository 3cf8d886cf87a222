/*
 * Fetches two kinds of ads from the server URL held in app data and prepares their images.
 * GetFADData and GetQADData post a request and parse the reply's result nodes into FAdvertise
 * lists, filtered by a platform flag. A non-empty list goes by SendMessage to ReadyFad or
 * GetExitAd on the 2CatsManager object. ReadyFad picks one ad at random, downloads its sprite and
 * opens the popup once it loads; GetExitAd downloads every image into a parallel sprite array.
 * Each fetch keeps only the latest caller callback, which gets the last rc read, or -1 when there
 * is no connection or an exception occurs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static DataManager;

public class Common2catManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start; a fetch that runs before Start dereferences it inside its try block, so
    /// the caller's callback gets -1.
    /// </summary>
    private DataManager.AppData m_appData;

    /// <summary>
    /// When true, the request arguments and the raw response text are written to the log.
    /// </summary>
    public static bool DEBUG_MODE = true;
    public FAdvertise fad;
    /// <summary>
    /// Set only after the randomly chosen ad's image has downloaded; the popup is pushed right
    /// after.
    /// </summary>
    public Sprite m_fadFileSprite = null;

    public List<FAdvertise> qad;
    /// <summary>
    /// Indexed like qad; a slot stays null when its image download returns no sprite.
    /// </summary>
    public Sprite[] m_qadFileSprite = null;

    /// <summary>
    /// One slot per request kind: a new fetch replaces the callback of any fetch still waiting.
    /// </summary>
    private CallbackFuncResponse m_cbGetFADData;
    private CallbackFuncResponse m_cbGetQADData;
    public delegate void CallbackFuncResponse(int a_nRcode, string a_strResponse);

    void Start()
    {
        m_appData = DataManager.shared().appData;
    }

    void Update()
    {
    }

    public void GetStartFad()
    {
        GetFADData();
    }

    private void ReadyFad(List<FAdvertise> a_fad)
    {
        // Random.Range with int bounds excludes the upper bound, so for 3 ads the pick is index 0,
        // 1 or 2; callers only send non-empty lists.
        fad = a_fad[UnityEngine.Random.Range(0, a_fad.Count)];
        ResManager.shared().PrepareSprite(fad.ImgUrl, OnPostImageDownloadEnd);
    }

    void OnPostImageDownloadEnd(ResManager.LoadSpriteItem a_sprite, ResManager.LoadSpriteItem.LoadSpriteItemCallback a_cbInfo)
    {
        // A failed download leaves m_fadFileSprite unchanged and shows no popup.
        if (a_sprite.sprite != null)
        {
            m_fadFileSprite = a_sprite.sprite;
            SuperView.current.PushFADPopup();
        }
    }

    private void GetStartQad()
    {
        GetQADData();
    }

    private void GetExitAd(List<FAdvertise> a_fad)
    {
        qad = a_fad;
        // Sized before any download starts, so callbacks arriving in any order can store into
        // their own slot.
        m_qadFileSprite = new Sprite[qad.Count];

        for (int i = 0; i < qad.Count; i++)
        {
            int nIndex = i;
            // The index travels as the request's integer argument and comes back in
            // a_cbInfo.nIntArg, tying each sprite to its ad.
            ResManager.shared().PrepareSprite(qad[i].ImgUrl, OnQAdImageDownloadEnd, null, nIndex);
        }
    }

    void OnQAdImageDownloadEnd(ResManager.LoadSpriteItem a_sprite, ResManager.LoadSpriteItem.LoadSpriteItemCallback a_cbInfo)
    {
        if (a_sprite.sprite != null)
        {
            int nIndex = a_cbInfo.nIntArg;
            m_qadFileSprite[nIndex] = a_sprite.sprite;
        }
    }

    #region support common2c ad system

    public void GetFADData(CallbackFuncResponse a_bCB = null)
    {
        // Without a connection, the callback passed in gets -1 directly and is not stored, so any
        // earlier stored callback stays in place.
        if (!HUtil.IsConnectedInternet())
        {
            if (a_bCB != null)
            {
                a_bCB(-1, string.Empty);
            }
            return;
        }
        // Stored before the request, so both the response handler and the catch below report to
        // this caller.
        m_cbGetFADData = a_bCB;

        try
        {
            string apiUrl = m_appData.appValue.strRenleToApiHJURL;
            HURLRequest r = new HURLRequest(apiUrl);
            r.AddArgument("f", "GetFadData");
            // Request arguments are the function name, the platform tag IOS or AND, and the
            // localized APP_PACKAGE_NAME string.
            r.AddArgument("t", (DataManager.bIsIOS) ? "IOS" : "AND");
            r.AddArgument("pkgname", Language.GetString("APP_PACKAGE_NAME"));

            if (DEBUG_MODE)
            {
                Debug.Log("GetFADData => " + r.ToArgumentsString());
            }

            // The coroutine runs on AppManager.current, not on this component, and passes the
            // reply to GetGameFADResponse.
            AppManager.current.StartCoroutine(r.RequestPost(GetGameFADResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());

            if (m_cbGetFADData != null)
            {
                m_cbGetFADData(-1, string.Empty);
            }
        }
    }
     
    private void GetGameFADResponse(WWW a_response)
    {
        try
        {
            // The reply body is decoded as UTF-8 before the XML-style parsing.
            HString strRes = new HString(System.Text.Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
            {
                Debug.Log("GetGameFADResponse => " + strRes.ToString());
            }

            // Each result node is one ad record; only records whose rc is 1 are read further.
            List<HString> lsResults = strRes.ParsingXmlAllNodes("result", 0, -1);
            List<FAdvertise> lsFAD = new List<FAdvertise>();
            // Ends up holding the rc of the last result node, which is what the callback receives;
            // with no result nodes it stays 0.
            int nRc = 0;

            for (int i = 0; i < lsResults.Count; i++)
            {
                HString text = lsResults[i];
                
                nRc = text.ParsingXml("rc", 0, -1, string.Empty).ToAtoi(0);
                if (nRc == 1)
                {
                    string strNo = text.ParsingXml("no", 0, -1, string.Empty).ToString();
                    string strName = text.ParsingXml("name", 0, -1, string.Empty).ToString();
                    string strActAnd = text.ParsingXml("actAnd", 0, -1, string.Empty).ToString();
                    string strActIos = text.ParsingXml("actIos", 0, -1, string.Empty).ToString();
                    string strImgUrl = text.ParsingXml("imgUrl", 0, -1, string.Empty).ToString();
                    string strAndUrl = text.ParsingXml("andUrl", 0, -1, string.Empty).ToString();
                    string strIosUrl = text.ParsingXml("iosUrl", 0, -1, string.Empty).ToString();
                    string strReg = text.ParsingXml("reg", 0, -1, string.Empty).ToString();

                    if (DataManager.bIsIOS)
                    {
                        // An ad qualifies when its platform flag equals this app's package name or
                        // is 1. Any other non-numeric value makes int.Parse throw, which falls
                        // through to the -1 callback.
                        if (strActIos.CompareTo(Language.GetString("APP_PACKAGE_NAME")) == 0 || int.Parse(strActIos) == 1)
                        {
                            lsFAD.Add(new FAdvertise {
                                No = int.Parse(strNo),
                                ImgUrl = strImgUrl,
                                LinkUrl = strIosUrl
                            });
                        }
                    }
                    else
                    {
                        // Same rule as the iOS branch, using actAnd and the Android link.
                        if (strActAnd.CompareTo(Language.GetString("APP_PACKAGE_NAME")) == 0 || int.Parse(strActAnd) == 1)
                        {
                            lsFAD.Add(new FAdvertise {
                                No = int.Parse(strNo),
                                ImgUrl = strImgUrl,
                                LinkUrl = strAndUrl
                            });
                        }
                    }
                }
            }

            // SendMessage targets the object by name, so the list reaches ReadyFad only when a
            // GameObject named 2CatsManager exists; otherwise the ads are dropped but the callback
            // still runs.
            if (lsFAD.Count > 0 && GameObject.Find("2CatsManager"))
            {
                GameObject.Find("2CatsManager").SendMessage("ReadyFad", lsFAD);
            }

            if (m_cbGetFADData != null)
            {
                // The whole raw response text is passed along with rc.
                m_cbGetFADData(nRc, strRes.ToString());
            }
        }
        catch (Exception e)
        {
            // Any parse failure, including a non-numeric no or platform flag, ends here with -1
            // and no ads delivered.
            Debug.Log(e.ToString());

            if (m_cbGetFADData != null)
            {
                m_cbGetFADData(-1, string.Empty);
            }
        }
    }

    /// <summary>
    /// Same flow as GetFADData but for the exit ads: there is no package name argument, and results
    /// go to GetExitAd.
    /// </summary>
    public void GetQADData(CallbackFuncResponse a_bCB = null)
    {
        if (!HUtil.IsConnectedInternet())
        {
            if (a_bCB != null)
            {
                a_bCB(-1, string.Empty);
            }
            return;
        }
        m_cbGetQADData = a_bCB;

        try
        {
            string apiUrl = m_appData.appValue.strRenleToApiHJURL;
            HURLRequest r = new HURLRequest(apiUrl);
            r.AddArgument("f", "GetQadData");
            r.AddArgument("t", (DataManager.bIsIOS) ? "IOS" : "AND");

            if (DEBUG_MODE)
            {
                Debug.Log("GetQADData => " + r.ToArgumentsString());
            }

            AppManager.current.StartCoroutine(r.RequestPost(GetGameQADResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());

            if (m_cbGetQADData != null)
            {
                m_cbGetQADData(-1, string.Empty);
            }
        }
    }

    private void GetGameQADResponse(WWW a_response)
    {
        try
        {
            HString strRes = new HString(System.Text.Encoding.UTF8.GetString(a_response.bytes));
            if (DEBUG_MODE)
            {
                Debug.Log("GetGameQADResponse => " + strRes.ToString());
            }

            List<HString> lsResults = strRes.ParsingXmlAllNodes("result", 0, -1);
            List<FAdvertise> lsQAD = new List<FAdvertise>();
            int nRc = 0;

            for (int i = 0; i < lsResults.Count; i++)
            {
                HString text = lsResults[i];
                
                nRc = text.ParsingXml("rc", 0, -1, string.Empty).ToAtoi(0);
                if (nRc == 1)
                {
                    string strNo = text.ParsingXml("no", 0, -1, string.Empty).ToString();
                    string strName = text.ParsingXml("name", 0, -1, string.Empty).ToString();
                    string strActAnd = text.ParsingXml("actAnd", 0, -1, string.Empty).ToString();
                    string strActIos = text.ParsingXml("actIos", 0, -1, string.Empty).ToString();
                    string strImgUrl = text.ParsingXml("imgUrl", 0, -1, string.Empty).ToString();
                    string strAndUrl = text.ParsingXml("andUrl", 0, -1, string.Empty).ToString();
                    string strIosUrl = text.ParsingXml("iosUrl", 0, -1, string.Empty).ToString();
                    string strReg = text.ParsingXml("reg", 0, -1, string.Empty).ToString();

                    if (DataManager.bIsIOS)
                    {
                        // Unlike the first ad list, only a flag of exactly 1 qualifies, no
                        // package-name match is checked, and Name is kept.
                        if (int.Parse(strActIos) == 1)
                        {
                            lsQAD.Add(new FAdvertise
                            {
                                No = int.Parse(strNo),
                                ImgUrl = strImgUrl,
                                LinkUrl = strIosUrl,
                                Name = strName
                            });
                        }
                    }
                    else
                    {
                        if (int.Parse(strActAnd) == 1)
                        {
                            lsQAD.Add(new FAdvertise
                            {
                                No = int.Parse(strNo),
                                ImgUrl = strImgUrl,
                                LinkUrl = strAndUrl,
                                Name = strName
                            });
                        }
                    }
                }
            }

            // A non-empty list goes to GetExitAd on the 2CatsManager object, which replaces qad
            // and starts every image download again.
            if (lsQAD.Count > 0 && GameObject.Find("2CatsManager"))
            {
                GameObject.Find("2CatsManager").SendMessage("GetExitAd", lsQAD);
            }

            if (m_cbGetQADData != null)
            {
                m_cbGetQADData(nRc, strRes.ToString());
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());

            if (m_cbGetQADData != null)
            {
                m_cbGetQADData(-1, string.Empty);
            }
        }
    }
    #endregion
}
