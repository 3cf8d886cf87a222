/*
 * Review prompt popup. Awake registers it in the static current field, which is cleared on destroy
 * only while it still points here. OnBtnReview opens the Android or iOS store URL according to the
 * platform flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIReview : HPopup
{

	DataManager.AppData m_appData;

	void Awake()
	{
		m_appData = DataManager.shared().appData;

		current = this;
		InitCanvas();

		SetAvatar(m_appData.game.nHeroIndex);
	}

	void Start()
	{

		OnInit();

	}

	void OnInit()
	{

		UpdateView();

	}

	void OnDestroy()
	{
		if (current == this) {
			current = null;
		}
	}

	public void OnBtnClose ()
	{
		SuperView.current.PopPopup(this, true);
	}

	public void OnBtnReview ()
	{
		Application.OpenURL(DataManager.bIsAndroid ? m_appData.appValue.strMarketUrlAnd : m_appData.appValue.strMarketUrlIos);
	}

	private void UpdateView()
	{
		SetLocalrize();	
	}
	
	void SetLocalrize()
	{
	}

	void SetAvatar(int m_selectCharaNum){
	}

	public static UIReview current = null;

}
