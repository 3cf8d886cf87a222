using System.Collections;
using UnityEngine;

/// <summary>
/// First view: shows the logo for a moment, then moves on to the login view.
/// </summary>
public class UILogo : HView
{
	public static UILogo current = null;
	public float m_fShowTime = 1.0f;

	void Awake() {
		current = this;
		InitCanvas();
	}

	void Start() {
		StartCoroutine(OnShowLogo());
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}

	public override bool OnBtnEscape() {
		return false;
	}

	IEnumerator OnShowLogo() {
		yield return new WaitForSeconds(m_fShowTime);
		SuperView.current.PushLoginView();
		SuperView.current.PopView(this);
	}
}
