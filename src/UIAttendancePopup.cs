using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attendance reward popup: the days of the cycle and today's reward, as the log-in reply gave
/// them (UserData.Attlist, today's reward last).
/// </summary>
public class UIAttendancePopup : HPopup
{
	public Text m_textDays;
	public Text m_textReward;
	private DataManager.AppData m_appData;

	void Awake() {
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

	void Start() {
		List<AttendanceItem> ltAtt = m_appData.user.Attlist;
		m_textDays.text = string.Empty;
		for(int i = 0; i < ltAtt.Count - 1; i++)
			m_textDays.text += ToText(ltAtt[i]) + "\n";
		m_textReward.text = ltAtt.Count > 0 ? ToText(ltAtt[ltAtt.Count - 1]) : string.Empty;
	}

	static string ToText(AttendanceItem a_item) {
		return a_item.Day + " " + a_item.ItemType + " " + a_item.Amount;
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}
}
