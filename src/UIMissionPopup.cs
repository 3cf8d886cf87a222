using UnityEngine;

/// <summary>
/// Mission list popup.
/// </summary>
public class UIMissionPopup : HPopup
{
	public static UIMissionPopup current = null;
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
