using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every screen that HSuperView stacks. It has no OnDestroy: Unity calls only the most
/// derived message method, and the screens declare their own.
/// </summary>
public class HView : MonoBehaviour
{
	/// <summary>
	/// Every canvas under the view draws through the main camera and matches width or height as
	/// SuperView.GetScreenScale decided (DataManager.fCanvasMatch: 0 width, 1 height).
	/// </summary>
	public void InitCanvas()
	{
		Canvas[] arrCanvas = GetComponentsInChildren<Canvas>(true);
		for(int i = 0; i < arrCanvas.Length; ++i)
		{
			arrCanvas[i].worldCamera = Camera.main;

			CanvasScaler scaler = arrCanvas[i].GetComponent<CanvasScaler>();
			if(scaler != null)
				scaler.matchWidthOrHeight = DataManager.fCanvasMatch;
		}
	}

	/// <summary>
	/// True lets the navigator pop this view or popup on the back key.
	/// </summary>
	public virtual bool OnBtnEscape()
	{
		return true;
	}

	/// <summary>
	/// Makes every HButton under the view rebuild its touch area on its next check (after resume
	/// the screen size or positions may have changed).
	/// </summary>
	public void RefreshButtons()
	{
		HButton[] arrButtons = GetComponentsInChildren<HButton>(true);
		for(int i = 0; i < arrButtons.Length; ++i)
			arrButtons[i].UpdateTouchRect();
	}

	/// <summary>
	/// Sets the active state of every direct child, and of the view itself unless a_bIncludeSelf is
	/// false.
	/// </summary>
	public void SetActiveIncludeChildren(bool a_bActive, bool a_bIncludeSelf = true)
	{
		for(int i = 0; i < transform.childCount; ++i)
			transform.GetChild(i).gameObject.SetActive(a_bActive);

		if(a_bIncludeSelf)
			gameObject.SetActive(a_bActive);
	}
}
