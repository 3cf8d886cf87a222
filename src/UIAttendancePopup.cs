using UnityEngine;

/// <summary>
/// Attendance reward popup.
/// </summary>
public class UIAttendancePopup : HPopup
{
	void Awake() {
		InitCanvas();
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}
}
