using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mission list popup: the missions of AppValues.GetMissionItems, one line each with the user's
/// count against its maxcnt; a reached mission whose reward was not received yet asks for it.
/// </summary>
public class UIMissionPopup : HPopup
{
	public Text m_textMissions;
	private DataManager.AppData m_appData;
	private List<AppValues.EventItem> m_ltMissions;

	void Awake() {
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

	void Start() {
		UpdateView();
	}

	void UpdateView() {
		string[] ary = new string[] { "ko", "en", "tw", "jp" };
		m_ltMissions = m_appData.appValue.GetMissionItems();
		m_textMissions.text = string.Empty;
		for(int i = 0; i < m_ltMissions.Count; i++)
			m_textMissions.text += HString.ParsingXml(m_ltMissions[i].strName, ary[Language.LANGUAGE_TYPE]).ToString() + " " + m_appData.user.GetMissionCount(m_ltMissions[i].nEventNo) + "/" + MaxCount(m_ltMissions[i]) + "\n";
	}

	static int MaxCount(AppValues.EventItem a_item) {
		return HString.ToAtoi(a_item.GetParamXmlData("maxcnt"), 0);
	}

	/// <summary>
	/// The reward button of the mission on line a_nIndex.
	/// </summary>
	public void OnBtnReward(int a_nIndex) {
		AppValues.EventItem item = m_ltMissions[a_nIndex];
		if(m_appData.user.GetMissionCount(item.nEventNo) >= MaxCount(item) && !m_appData.user.HasEvent(item.nEventNo))
			AppManager.current.EventReward(item.nEventNo, OnRewardResult);
	}

	void OnRewardResult(int a_nRcode, string a_strData) {
		UpdateView();
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}
}
