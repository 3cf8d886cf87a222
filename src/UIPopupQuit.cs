/*
 * Quit-confirmation popup whose buttons either claim the first event registered under QuitPopup
 * through the app manager or hand control to the native back-button handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopupQuit : HPopup
{
	private DataManager.AppData m_appData;
	AppValues.EventItem m_eventItem;
	
	// Awake
	void Awake ()
	{
		m_appData = DataManager.shared().appData;
		
		InitCanvas();
	}
	
	// Start
	void Start ()
	{
		OnInit();
	}
	
	void OnInit()
	{
		UpdateView();
	}
	
	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}
	
	
	void UpdateView()
	{
	}

	public void OnBtnKakaoLink()
	{
		List<AppValues.EventItem> ltEventItems = m_appData.appValue.GetEventItems("QuitPopup");
		// With no event registered, an inactive-event alert is shown and nothing is claimed.
		if( ltEventItems.Count < 1 )
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"));
			return;
		}
		m_eventItem = ltEventItems[0];	// 이벤트 수령
		AppManager.current.ProcEvent(m_eventItem);
	}

	public void OnBtnQuit()
	{
		NativeManager.CallBackButtonInMain();
	}

}// end class UIPopupQuit
