using UnityEngine;

/// <summary>
/// Ending reward popup.
/// </summary>
public class UIEndingReward : HPopup
{
	void Awake() {
		InitCanvas();
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}
}
