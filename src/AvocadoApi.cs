/*
 * Fetches pending gifts for a user from a gift service, forwards them to the game API as one
 * batched send, and then confirms the handled gift ids back to the gift service. Control runs
 * RequestGift, OnRequestGiftResponse, SendGift, OnSendGiftResponse, ReceiveGift and
 * OnReceiveGiftResponse in that order, each request started as a coroutine on AppManager.current.
 * m_ltGiftItemQueue carries the gifts across these steps and is cleared at the end. SetAppData
 * must be called first, because the response handlers compare against and update the user held in
 * m_appData.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AvocadoApi
{
    /// <summary>
    /// When true, each request's arguments and each raw response text are written to the Unity log.
    /// </summary>
    public static bool DEBUG_MODE =                 false;
    
    /// <summary>
    /// Receives a result code and the raw response text; -1 with an empty string signals no
    /// connection or a caught exception.
    /// </summary>
    public delegate void CallbackFuncResponse(int a_nRcode, string a_strResponse);
    /// <summary>
    /// Concatenated with the user number and MD5-hashed to form the secret_key argument of both
    /// gift-service requests.
    /// </summary>
    public string AUTH_KEY =                        "YOUR_AUTH_KEY";
    
    DataManager.AppData                             m_appData;
    /// <summary>
    /// Only one callback of each kind is kept, so a second RequestGift before the first reply
    /// arrives replaces the earlier callback.
    /// </summary>
    CallbackFuncResponse                            m_cbRequestGift =       null;
    CallbackFuncResponse                            m_cbReceiveGift =       null;
    
    /// <summary>
    /// One gift as queued between the gift-service reply and the batched send to the game API.
    /// </summary>
    private class SendGiftItem
    {
        public int nUserNo =                        0;
        public int nItemNo =                        0;
        public int nAmount =                        0;
        public int GID =                            0;
        public string strMessage =                  string.Empty;
    }
    List<SendGiftItem>                              m_ltGiftItemQueue =     new List<SendGiftItem>();
    
    /// <summary>
    /// Shape of the gift-service JSON reply; field names must match the JSON keys, since
    /// JsonUtility maps by field name.
    /// </summary>
    [Serializable]
    private class RequestGiftDataItem
    {
        public int                      GID =       0;
        public int                      Type =      0;
        public int                      Amount =    0;
        public string                   Msg =      null;
    }
    
    [Serializable]
    private class RequestGiftItem
    {
        public int                      STAT =      0;
        public int                      USER_ID =   0;
        public RequestGiftDataItem[]    DATA =     null;
    }

    [Serializable]
    private class ReceiveGiftItem
    {
        public int                      STAT =      0;
        public int                      USER_ID =   0;
    }
    

    public void SetAppData(DataManager.AppData a_appData)
    {
        m_appData = a_appData;
    }    

    /// <summary>
    /// Without an internet connection the callback gets -1 at once and no request is sent.
    /// </summary>
    public void RequestGift(int a_nUserNo, CallbackFuncResponse a_bCB = null)
    {
        if(HUtil.IsConnectedInternet() == false)
        {
            if(a_bCB != null)
                a_bCB(-1, string.Empty);
            return;
        }
        
        m_cbRequestGift = a_bCB;
        
        try
        {
            string strAuthCode = HUtil.MD5(AUTH_KEY + a_nUserNo);
            string strURL = "http://gift-api.example/app/gift_get.php";
            HURLRequest request = new HURLRequest(strURL);
            request.AddArgument("user_id", a_nUserNo.ToString());
            request.AddArgument("secret_key", strAuthCode);
            if(DEBUG_MODE) Debug.Log("RequestGift => " + request.ToArgumentsString());
            
            AppManager.current.StartCoroutine(request.RequestPost(OnRequestGiftResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            
            if(m_cbRequestGift != null)
                m_cbRequestGift(-1, string.Empty);
        }
    }
    /// <summary>
    /// Rebuilds the queue and starts SendGift only when STAT is 1, the user id matches the current
    /// user and at least one gift is listed; in every case that does not throw, the callback then
    /// receives STAT and the raw text.
    /// </summary>
    void OnRequestGiftResponse(WWW a_response)
    {
        try
        {
            HString strResult = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if(DEBUG_MODE) Debug.Log("OnRequestGiftResponse => " + strResult.ToString());
            
            RequestGiftItem item = JsonUtility.FromJson<RequestGiftItem>(strResult.ToString());
            Debug.Log("response count = " + item.DATA.Length);
            
            if(item.STAT == 1 && item.USER_ID == m_appData.user.nUserNo && item.DATA.Length > 0)
            {
                // The queue is replaced, not appended to, so only this reply's gifts are sent.
                m_ltGiftItemQueue.Clear();
                for(int i=0; i<item.DATA.Length; i++)
                {
                    SendGiftItem one =              new SendGiftItem();
                    one.nUserNo =                   item.USER_ID;
                    one.GID =                       item.DATA[i].GID;
                    one.nItemNo =                   item.DATA[i].Type;
                    one.nAmount =                   item.DATA[i].Amount;
                    one.strMessage =                item.DATA[i].Msg;
                    m_ltGiftItemQueue.Add(one);
                }
                
                SendGift();
            }

            if(m_cbRequestGift != null)
                m_cbRequestGift(item.STAT, strResult.ToString());
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            
            if(m_cbRequestGift != null)
                m_cbRequestGift(-1, string.Empty);
        }
    }
    
    /// <summary>
    /// a_strGids is sent as given; OnSendGiftResponse passes the queued gift ids joined by commas.
    /// </summary>
    public void ReceiveGift(int a_nUserNo, string a_strGids, CallbackFuncResponse a_bCB = null)
    {
        if(HUtil.IsConnectedInternet() == false)
        {
            if(a_bCB != null)
                a_bCB(-1, string.Empty);
            return;
        }
        
        m_cbReceiveGift = a_bCB;
        
        try
        {
            string strAuthCode = HUtil.MD5(AUTH_KEY + a_nUserNo);
            string strURL = "http://gift-api.example/app/gift_done.php";
            HURLRequest request = new HURLRequest(strURL);
            request.AddArgument("user_id", a_nUserNo.ToString());
            request.AddArgument("secret_key", strAuthCode);
            request.AddArgument("gid", a_strGids);
            if(DEBUG_MODE) Debug.Log("ReceiveGift => " + request.ToArgumentsString());
            
            AppManager.current.StartCoroutine(request.RequestPost(OnReceiveGiftResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            
            if(m_cbReceiveGift != null)
                m_cbReceiveGift(-1, string.Empty);
        }
    }
    void OnReceiveGiftResponse(WWW a_response)
    {
        try
        {
            HString strResult = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if(DEBUG_MODE) Debug.Log("OnReceiveGiftResponse => " + strResult.ToString());
            
            ReceiveGiftItem item = JsonUtility.FromJson<ReceiveGiftItem>(strResult.ToString());
            if(item.STAT == 1 && item.USER_ID == m_appData.user.nUserNo)
            {
                
            }
            
            // Clearing here ends the cycle, and it runs whether or not the confirmation matched
            // the user.
            m_ltGiftItemQueue.Clear();
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            
            if(m_cbReceiveGift != null)
                m_cbReceiveGift(-1, string.Empty);
        }
    }
 
    /// <summary>
    /// Joins each queued field into its own backtick-separated list with positions kept aligned, so
    /// the n-th item number, amount, message and gift id describe the same gift; two gifts of types
    /// 3 and 5 give the itno argument 3`5.
    /// </summary>
    void SendGift()
    {
        // Returns silently when offline, leaving the queue as it is.
        if(HUtil.IsConnectedInternet() == false)
            return;
        
        try
        {
            string strItems =           string.Empty;
            string strAmount =          string.Empty;
            string strMessage =         string.Empty;
            string strGIDs =            string.Empty;
            
            for(int i=0; i<m_ltGiftItemQueue.Count; i++)
            {
                SendGiftItem one = m_ltGiftItemQueue[i];
                if(i == 0)
                {
                    strItems =          one.nItemNo.ToString();
                    strAmount =         one.nAmount.ToString();
                    strMessage =        one.strMessage;
                    strGIDs =           one.GID.ToString();
                }
                else
                {
                    strItems +=         "`" + one.nItemNo.ToString();
                    strAmount +=        "`" + one.nAmount.ToString();
                    strMessage +=       "`" + one.strMessage;
                    strGIDs +=          "`" + one.GID.ToString();
                }
            }
            
            string strURL = m_appData.appValue.strGameApiURL;
            HURLRequest request = new HURLRequest(strURL);
            request.AddArgument("f", "sendGift");
            request.AddArgument("uno", m_appData.user.nUserNo);
            request.AddArgument("itno", strItems);
            request.AddArgument("amt", strAmount);
            request.AddArgument("msg", strMessage);
            request.AddArgument("gid", strGIDs);
            request.AddArgument("dvif", m_appData.device.strDeviceInfo);
            request.AddArgument("pt", DataManager.nSystemType);
            request.AddArgument("apiver", AppManager.ApiVer);
            if(DEBUG_MODE) Debug.Log("SendGift => " + request.ToArgumentsString());
            
            AppManager.current.StartCoroutine(request.RequestPost(OnSendGiftResponse));
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }
    /// <summary>
    /// Acts only when the XML rc tag is 1: it reloads the user from the reply, logs any drop in
    /// gold, saves the user, refreshes the gift list and count, and then confirms the queued gift
    /// ids through ReceiveGift.
    /// </summary>
    void OnSendGiftResponse(WWW a_response)
    {
        try
        {
            HString strResult = new HString(Encoding.UTF8.GetString(a_response.bytes));
            if(DEBUG_MODE) Debug.Log("OnSendGiftResponse => " + strResult.ToString());
            
            int nRc = strResult.ParsingXml("rc", 0, -1, string.Empty).ToAtoi();
            if(nRc == 1)
            {
                // Gold before the reload, kept to measure the change the reply applies.
                int nOldGold = m_appData.user.nUserGold;
                
                m_appData.user.FromUserDataString(strResult.ToString());
                
                int nDiffGold = m_appData.user.nUserGold - nOldGold;
                if(nDiffGold < 0)
                {
                    // Old gold, change and new gold joined by slashes; for gold dropping from 500
                    // to 300 the text is 500/-200/300, since subtracting the negative difference
                    // restores the old value.
                    string strExtra = (m_appData.user.nUserGold - nDiffGold) + "/" + nDiffGold + "/" + m_appData.user.nUserGold;

                    // Reports the loss through the SDK log call with the user number, a fixed
                    // category and a fixed label.
                    AvocadoSDK_Unity.AvocadoSDK_Unity_Plugin.SendALog(m_appData.user.nUserNo.ToString(), "3", new String[]{ "2", nDiffGold.ToString(), "선물 회수", strExtra});
                }
                
                m_appData.user.SaveData();

                // Keeps the raw gifts XML and counts its gift nodes to set nUserGiftCount.
                m_appData.user.strUserGiftItems = strResult.ParsingXml("gifts", 0, -1, string.Empty).ToString();
                List<HString> ltGiftDatas = HString.ParsingXmlAllNodes(m_appData.user.strUserGiftItems, "gift");
                m_appData.user.nUserGiftCount = ltGiftDatas.Count;
                
                string strGids = string.Empty;
                // Gift ids are joined with commas here, unlike the backticks used in SendGift.
                for(int i=0; i<m_ltGiftItemQueue.Count; i++)
                {
                    SendGiftItem one = m_ltGiftItemQueue[i];
                    if(i == 0)
                        strGids = one.GID.ToString();
                    else
                        strGids += "," + one.GID.ToString();
                }

                ReceiveGift(m_appData.user.nUserNo, strGids);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }
}
