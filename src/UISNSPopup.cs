/*
 * Social sharing popup whose balloon text is set to a localized string when Start runs OnInit; the
 * close button pops it from SuperView.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UISNSPopup : HPopup
{
	public Text BallunText;

	DataManager.AppData m_appData;

	public GameObject StandingObj;

	void Awake()
	{
		m_appData = DataManager.shared().appData;

		SetAvatar(m_appData.game.nHeroIndex);

		InitCanvas();

	}

	void Start()
	{

		OnInit();

	}

	void OnInit()
	{

		UpdateView();

	}

	public void OnBtnClose ()
	{
        SuperView.current.PopPopup(this, true);
	}

	private void UpdateView()
	{
		SetLocalrize();
	}

	public void OnFacebookBtn()
	{
	}

	public void OnTwitterBtn()
	{
	}

	void SetLocalrize()
	{
		BallunText.text = Language.GetString("REVIEW3_TEXT");
	}

	void SetAvatar(int m_selectCharaNum)
	{
	}
	
}
