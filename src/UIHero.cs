/*
 * Shows one hero's name and avatar, or nothing when no hero is set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hero profile: the name and avatar of the hero given to SetHero (0-based, -1 = none).
/// </summary>
public class UIHero : HView
{
	public static UIHero current = null;
	public Text m_textName;
	public PreviewActor m_actor;
	private int m_nHeroIndex = -1;

	void Awake() {
		current = this;
		InitCanvas();
	}

	void Start() {
		UpdateView();
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}

	/// <summary>
	/// Must be called before Start, because only Start runs UpdateView. A later call changes no
	/// text.
	/// </summary>
	public void SetHero(int a_nHeroIndex) {
		m_nHeroIndex = a_nHeroIndex;
	}

	void UpdateView() {
		m_actor.gameObject.SetActive(m_nHeroIndex >= 0);
		if(m_nHeroIndex < 0) {
			m_textName.text = string.Empty;
			return;
		}
		// The index is 0-based and the keys are 1-based: index 2 shows HERO_3_NAME and hero 3's
		// avatar with face 4.
		m_textName.text = Language.GetString("HERO_" + (m_nHeroIndex + 1) + "_NAME");
		m_actor.SetAvatar(m_nHeroIndex + 1, 4, true);
	}

	public void OnBtnBack() {
		SuperView.current.PopView(this);
	}
}
