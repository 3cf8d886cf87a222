using UnityEngine;

/// <summary>
/// Attendance reward popup.
/// </summary>
public class UIAttendancePopup : HPopup
{
	public static UIAttendancePopup current = null;
	private DataManager.AppData m_appData;

	void Awake() {
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}
}
