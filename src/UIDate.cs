using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Date screen: the user's gold, the selected hero, and a preview of the couple item while a
/// CoupleItem is held down.
/// </summary>
public class UIDate : HView
{
	public static UIDate current = null;
	public Text m_textGold;
	public PreviewActor m_actor;
	public GameObject m_objPreview;
	public CoupleItem m_coupleItem;
	private DataManager.AppData m_appData;

	void Awake() {
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	void Start() {
		if(m_appData.game.nHeroIndex > 0)
			m_actor.SetAvatar(m_appData.game.nHeroIndex, 4, true);
		m_objPreview.SetActive(false);
		UpdateView();
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}

	public void UpdateView() {
		m_textGold.text = HString.ToItoa(m_appData.user.nUserGold);
	}

	/// <summary>
	/// Sent by CoupleItem on "UIDate(Clone)" when it is pressed.
	/// </summary>
	public void PreviewItem() {
		m_objPreview.SetActive(true);
	}

	/// <summary>
	/// Sent by CoupleItem on "UIDate(Clone)" when it is released.
	/// </summary>
	public void UnPreviewItem() {
		m_objPreview.SetActive(false);
	}

	public void OnBtnBack() {
		SuperView.current.PushSelectHeroView();
		SuperView.current.PopView(this);
	}
}
