/*
 * Tip popup that prepares a sprite for each name in m_strPageItems, adds it to the page view's
 * item list and then initializes paging. Awake registers the instance in the static current, which
 * OnDestroy clears only if it still points here.
 */
using UnityEngine;

public class UIPopupTip : HPopup 
{
	public delegate void CallbackFuncBool(bool a_bOK);
	public static UIPopupTip current = null;
	public CallbackFuncBool Callback;

	private DataManager.AppData m_appData;
	public HPageView m_pageView;
	public string[] m_strPageItems;
	// Awake
	void Awake()
	{
		m_appData = DataManager.shared().appData;
		current = this;
		
		InitCanvas();
	}

	// Start
	void Start()
	{
		OnInit();
	}

	void OnDestroy()
	{
		if( current == this )
			current = null;
	}

	void OnInit()
	{
		// The list is cleared first, so a repeated OnInit does not duplicate pages.
		m_pageView.ltItemList.Clear();
		for( int i = 0; i < m_strPageItems.Length; i++ )
		{
			ResManager.LoadSpriteItem spriteItem = ResManager.shared().PrepareSprite(m_strPageItems[i]);
			m_pageView.ltItemList.Add(spriteItem);
		}
		m_pageView.InitPageView();
	}
	
	void UpdateView()
	{
	}

	public void OnBtnBack()
	{
		SuperView.current.PopPopup(this);
	}
}// end class UIPopupTip
