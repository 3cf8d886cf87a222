using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start-up cross-promotion ad popup: shows the ad that Common2catManager picked; a tap on it opens
/// the ad's link and closes the popup.
/// </summary>
public class UIFADManager : HPopup
{
	public Image			m_imgAd;
	private FAdvertise		m_fad;

	void Awake() {
		InitCanvas();
		Common2catManager	c2 = GameObject.Find("2CatsManager").GetComponent<Common2catManager>();
		m_fad = c2.fad;
		m_imgAd.sprite = c2.m_fadFileSprite;
	}

	public void OnBtnAd() {
		Application.OpenURL(m_fad.LinkUrl);
		OnBtnClose();
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}
}
