using UnityEngine;

/// <summary>
/// Mission list popup.
/// </summary>
public class UIMissionPopup : HPopup
{
	void Awake() {
		InitCanvas();
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}
}
