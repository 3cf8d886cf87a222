using UnityEngine;

/// <summary>
/// Love-point popup.
/// </summary>
public class UILovePoint : HPopup
{
	void Awake() {
		InitCanvas();
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}
}
