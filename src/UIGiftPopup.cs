/*
 * Lists the gifts that the server pushes into SetGiftList and lets the user receive one gift or
 * all of them. Each server request shows the loading popup, and its callback hides it. After a
 * receive, the user info is refreshed and the list is fetched again, so the text is rebuilt from
 * the server's new reply.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gift box (prefab named "UIPopupGift"): the gifts from the server, received one by one or all.
/// </summary>
public class UIGiftPopup : HPopup
{
	public static UIGiftPopup current = null;
	public Text m_textGiftList;
	private DataManager.AppData m_appData;
	private List<GiftItem> m_ltGiftItems = new List<GiftItem>();

	void Awake() {
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	void Start() {
		SuperView.current.ShowPopupLoading(true);
		m_appData.server.GetGiftList(OnServerResult);
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}

	void OnServerResult(int a_nRcode, string a_strData) {
		SuperView.current.HidePopupLoading();
	}

	/// <summary>
	/// Hides the receive's loading popup, then opens a new one for the re-fetch, which
	/// OnServerResult closes. The refreshed gifts come back through SetGiftList.
	/// </summary>
	void OnRecvResult(int a_nRcode, string a_strData) {
		SuperView.current.HidePopupLoading();
		AppManager.current.UpdateUserInfo();
		SuperView.current.ShowPopupLoading(true);
		m_appData.server.GetGiftList(OnServerResult);
	}

	/// <summary>
	/// Sent by ServerData on "UIPopupGift(Clone)" with the gifts now in the box.
	/// </summary>
	public void SetGiftList(List<GiftItem> a_ltGiftItems) {
		m_ltGiftItems = a_ltGiftItems;
		string strList = string.Empty;
		for(int i = 0; i < m_ltGiftItems.Count; i++)
			strList += m_ltGiftItems[i].strSender + " : " + m_ltGiftItems[i].strMessage + "\n";
		m_textGiftList.text = strList;
	}

	public void OnBtnRecv(int a_nIndex) {
		// Ignores a stale button index, such as index 3 while the current list holds 2 gifts.
		if(a_nIndex < 0 || a_nIndex >= m_ltGiftItems.Count)
			return;
		SuperView.current.ShowPopupLoading(true);
		m_appData.server.RecvGift(m_ltGiftItems[a_nIndex].GiftID, OnRecvResult);
	}

	public void OnBtnRecvAll() {
		SuperView.current.ShowPopupLoading(true);
		m_appData.server.RecvGiftAll(OnRecvResult);
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}
}
