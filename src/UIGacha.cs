using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Page-piece gacha: lists the pages from the server, draws a piece and shows the piece drawn.
/// </summary>
public class UIGacha : HView
{
	public static UIGacha current = null;
	public Text m_textPageList;
	public Text m_textPickUp;
	private DataManager.AppData m_appData;
	private List<PageItem> m_ltPageItems = new List<PageItem>();
	private int m_nPickUp = 0;

	void Awake() {
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	void Start() {
		SuperView.current.ShowPopupLoading(true);
		m_appData.server.GetPageList(OnServerResult);
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}

	void OnServerResult(int a_nRcode, string a_strData) {
		SuperView.current.HidePopupLoading();
	}

	/// <summary>
	/// Sent by ServerData on "UIGacha(Clone)" with the pages of the gacha.
	/// </summary>
	public void SetPageList(List<PageItem> a_ltPageItems) {
		m_ltPageItems = a_ltPageItems;
		string strList = string.Empty;
		for(int i = 0; i < m_ltPageItems.Count; i++)
			strList += m_ltPageItems[i].Name + " : " + m_ltPageItems[i].Reward + "\n";
		m_textPageList.text = strList;
	}

	/// <summary>
	/// Sent by ServerData on "UIGacha(Clone)" with the piece drawn (0 when none).
	/// </summary>
	public void SetPickUp(int a_nPieceNo) {
		m_nPickUp = a_nPieceNo;
		m_textPickUp.text = HString.ToItoa(m_nPickUp);
	}

	public void OnBtnPickUp() {
		SuperView.current.ShowPopupLoading(true);
		m_appData.server.PickUpPage(OnServerResult);
	}

	/// <summary>
	/// a_nPageIndex counts the pieces in the order the server lists them (PIECE_COUNT a page).
	/// </summary>
	public void OnBtnSelectPage(int a_nPageIndex) {
		SuperView.current.ShowPopupLoading(true);
		m_appData.server.SelectPage(m_ltPageItems[a_nPageIndex / PageItem.PIECE_COUNT].Pages[a_nPageIndex % PageItem.PIECE_COUNT], OnServerResult);
	}

	public void OnBtnBack() {
		SuperView.current.PopView(this);
	}
}
