using UnityEngine;

/// <summary>
/// Start-up cross-promotion ad popup.
/// </summary>
public class UIFADManager : HPopup
{
	void Awake() {
		InitCanvas();
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}
}
