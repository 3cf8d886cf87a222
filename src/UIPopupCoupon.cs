/*
 * Takes a coupon code and an extra info field, sends them to the server with CheckCoupon, and
 * shows an alert for the reply code. The user's gold is recorded just before the request, so the
 * reply handler can log how much gold the coupon added. A loading indicator covers the wait and is
 * hidden when the reply arrives.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AvocadoSDK_Unity;

public class UIPopupCoupon : HPopup
{
    public static UIPopupCoupon current = null;
	public InputField m_ifCouponCode;
	public InputField m_ifInfo01;
	public Text[] UGUITexts;
	private DataManager.AppData m_appData;
	/// <summary>
	/// Gold held just before the coupon request, used to work out the gold gained once the reply
	/// comes in.
	/// </summary>
	private int m_nBeforeGold = 0;

    void Awake()
    {
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	// Use this for initialization
	void Start () {
		OnInit();
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}
	
	void OnInit() {
		UGUITexts[0].text = Language.GetString("COUPON_NUMBER");
		UGUITexts[1].text = Language.GetString("COUPON_INFO_01");
	}

	public void OnBtnOK() {
        // An empty code only shows an alert, and no request is sent.
        if (m_ifCouponCode.text.Length < 1)
        {
            SuperView.current.PushPopupAlert(Language.GetString("COUPON_POPUP_TEXT_1"), null, "확인");
            return;
        }

        SuperView.current.ShowPopupLoading(true);
        // The snapshot must be taken before CheckCoupon so that OnCheckCouponResult can compare
        // gold before and after the reply.
        this.m_nBeforeGold = this.m_appData.user.nUserGold;
        this.m_appData.server.CheckCoupon(this.m_ifCouponCode.text, this.m_ifInfo01.text, new ServerData.CallbackFuncResponse(this.OnCheckCouponResult));
    }

	private void OnCheckCouponResult(int a_nRcode, string a_strData)
    {
        SuperView.current.HidePopupLoading();
        // Reply code 1 shows the server message from the "pm" element and closes the popup. Codes
        // 100 and 101 have their own texts, and any other code shows the generic text.
        if (a_nRcode == 1)
        {
            string strMessage = HString.ParsingXml(a_strData, "pm", 0, -1, "").ToString();
            SuperView.current.PushPopupAlert(strMessage, null, "확인");
            SuperView.current.PopPopup(current);
            // Example: gold was 100 before and is 150 now, so nPlusGold is 50 and sGold is
            // "100/+50/150". The first part equals m_nBeforeGold.
            int nPlusGold = this.m_appData.user.nUserGold - this.m_nBeforeGold;
            // A log entry is sent only when gold rose, and a zero or negative change sends
            // nothing.
            if (nPlusGold > 0)
            {
                string sGold = (this.m_appData.user.nUserGold - nPlusGold) + "/+" + nPlusGold + "/" + this.m_appData.user.nUserGold;
                AvocadoSDK_Unity_Plugin.SendALog(this.m_appData.user.nUserNo.ToString(), "7", new string[3]
                {
          "1",
          nPlusGold.ToString(),
          sGold
                });
            }
        }
        else if (a_nRcode == 100)
            SuperView.current.PushPopupAlert(Language.GetString("COUPON_POPUP_TEXT_100"), null, "확인");
        else if (a_nRcode == 101)
            SuperView.current.PushPopupAlert(Language.GetString("COUPON_POPUP_TEXT_101"), null, "확인");
        else
            SuperView.current.PushPopupAlert(Language.GetString("COUPON_POPUP_TEXT_102"), null, "확인");
    }

	public void OnBtnClose() {
		SuperView.current.PopPopup(current);
	}
}
