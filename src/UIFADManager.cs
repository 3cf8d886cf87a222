using UnityEngine;

/// <summary>
/// Start-up cross-promotion ad popup.
/// </summary>
public class UIFADManager : HPopup
{
	public static UIFADManager current = null;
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
