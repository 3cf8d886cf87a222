/*
 * Terms-agreement popup in which a checkbox toggles m_nChecked between 0 and 1, and that value
 * drives both the check sprite and whether OK is enabled. OK stores IS_TERM_AGREE as true and
 * closes the popup only while the box is checked. The escape override returns false.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupTerm : HPopup
{
	public Button BtnOK;
	private int m_nChecked = 0;
	public HUSprite sprCheck;

	// Use this for initialization
	void Start ()
	{
		UpdateView();	
	}


	public void UpdateView()
	{
		sprCheck.SetSprite(m_nChecked);
		BtnOK.interactable = (m_nChecked == 0) ? false : true;

	}

	public void OnCheckBtn()
	{
		if( m_nChecked == 0 )
			m_nChecked = 1;
		else
			m_nChecked = 0;

		UpdateView();
	}

	public void OnOkBtn()
	{
		if( m_nChecked == 1 )
		{
			DataManager.SetBool("IS_TERM_AGREE", true);
			SuperView.current.PopPopup(this);
		}
	}


	public override bool OnBtnEscape()
	{
		return false;
	}

	public void OnBtnReadTerm()
	{
		Application.OpenURL("http://static.studio.example/magicschool/terms.php");
	}
	
	public void OnBtnReadPrivacy()
	{
		Application.OpenURL("http://static.studio.example/magicschool/privacy.php");
	}
}
