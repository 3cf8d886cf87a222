using UnityEngine;

/// <summary>
/// Love-point popup.
/// </summary>
public class UILovePoint : HPopup
{
	public static UILovePoint current = null;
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
