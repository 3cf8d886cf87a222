/*
 * Promotion popup that picks one promotion entry, closes itself when that entry no longer applies,
 * and runs the entry's action from the buy button. A non-negative PopupNo selects the matching
 * entry by number. A negative one picks at random among entries that are not disabled, point to a
 * known event and still have attempts left. Purchases go through in-app billing or a confirmed
 * gold purchase, links open directly, and the other actions share to social services and request
 * the event reward. Success stores a per-entry disable flag so that later random picks skip the
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPromotionPopup : HPopup
{
	private DataManager.AppData m_appData;
	public Image ImagePopup;
	/// <summary>
	/// The entry number to show; any negative value means pick a random eligible entry.
	/// </summary>
	public int PopupNo;
	

	PromotionPopupItem m_promotionPopupItem;
	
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
		if( PopupNo >= 0 ) {
			for( int i = 0; i < m_appData.resManager.PromotionPopupItems.Length; i++ )
			{
				// The first entry with a matching number wins; with no match the item stays null
				// and the popup closes below.
				if( m_appData.resManager.PromotionPopupItems[i].nPopupNo == PopupNo ) {
					m_promotionPopupItem = m_appData.resManager.PromotionPopupItems[i];
					break;
				}
			}
		}
		else
		{
			List<PromotionPopupItem> ltActivePromotionPopupItems = new List<PromotionPopupItem>();
			for( int i = 0; i < m_appData.resManager.PromotionPopupItems.Length; i++ )
			{
				PromotionPopupItem promotionPopupItem = m_appData.resManager.PromotionPopupItems[i];
				// An entry is skipped if it was disabled after a past success, has no positive
				// eno, names an unknown event or has used up its attempts.
				if( DataManager.GetBool("PROMOTION_POPUP_DISABLE_" + promotionPopupItem.nResNo) )
					continue;
				
				int nEventNo = HString.ParsingXml(promotionPopupItem.strExtra, "eno").ToAtoi(0);
				if( nEventNo < 1 )
					continue;
				AppValues.EventItem eventItem = m_appData.appValue.GetEventItem(nEventNo);
				if( eventItem == null )
					continue;
				// Key of the stored attempt count; limit type 2 adds today's date so the count
				// resets daily. Example: user 1001, type 2, event 7 gives
				// "EVENT_REWARD_STATUS_1001_2_7_20240101"-style keys (AppManager.EventReward counts them).
				string keyEventResultStatus = "EVENT_REWARD_STATUS_" + m_appData.user.nUserNo + "_" + eventItem.nLimitType + "_" + nEventNo; // 이벤트별 도전 횟수
				if( eventItem.nLimitType == 2 )
				{
					string reward_time = System.DateTime.Now.ToString("yyyyMMdd");
					keyEventResultStatus += "_" + reward_time;
				}
				// Attempts default to 0, so an event whose limit count is 0 or less is always
				// excluded.
				int nEventResultStatus = DataManager.GetInt(keyEventResultStatus, 0);
				if( nEventResultStatus >= eventItem.nLimitCount )
					continue;
				
				ltActivePromotionPopupItems.Add(promotionPopupItem);
			}
			
			if( ltActivePromotionPopupItems.Count > 0 )
			{
				// With int bounds, Random.Range excludes the maximum, so any index from 0 to
				// Count-1 can be picked.
				int index = UnityEngine.Random.Range(0, ltActivePromotionPopupItems.Count);
				m_promotionPopupItem = ltActivePromotionPopupItems[index];
			}
		}
		
		// The popup closes itself at once when no entry qualifies.
		if( m_promotionPopupItem == null ) {
			SuperView.current.PopPopup(this);
			return;
		}

		// Purchase entries close if the item is already owned; every other entry closes when its
		// event's attempt limit is reached.
		if( m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_GOLD ||
			m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_IAB )
		{
			if( m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_IAB ) {
				if( AppManager.current.HasIabItem(HString.ToItoa(m_promotionPopupItem.nItemResNo)) ) {
					SuperView.current.PopPopup(this);
					return;
				}
			}
			else if( m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_GOLD ) {
				if( m_appData.user.HasItem(m_promotionPopupItem.nItemResNo) ) {
					SuperView.current.PopPopup(this);
					return;
				}
			}
		}
		else
		{
			int nEventNo = HString.ParsingXml(m_promotionPopupItem.strExtra, "eno").ToAtoi(0);
			// When eno is missing or below 1, the item resource number is used instead; every
			// handler below repeats this fallback.
			if( nEventNo < 1 )
				nEventNo = m_promotionPopupItem.nItemResNo;
			AppValues.EventItem eventItem = m_appData.appValue.GetEventItem(nEventNo);
			if( eventItem != null )
			{
				string keyEventResultStatus = "EVENT_REWARD_STATUS_" + m_appData.user.nUserNo + "_" + eventItem.nLimitType + "_" + nEventNo; // 이벤트별 도전 횟수
				if( eventItem.nLimitType == 2 )
				{
					string reward_time = System.DateTime.Now.ToString("yyyyMMdd");
					keyEventResultStatus += "_" + reward_time;
				}
				int nEventResultStatus = DataManager.GetInt(keyEventResultStatus, 0);
				if( nEventResultStatus >= eventItem.nLimitCount ) {
					SuperView.current.PopPopup(this);
					return;
				}
			}
		}
	}
	
	public void OnBtnBuy()
	{
		// Only in-app billing shows the loading overlay here; a gold purchase shows it after the
		// confirmation.
		if( m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_IAB )
		{
			SuperView.current.ShowPopupLoading(true);
			AppManager.current.InAppBilling(HString.ToItoa(m_promotionPopupItem.nItemResNo), OnInAppBillingResult);
		}
		else if( m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_GOLD )
		{
			SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), OnBuyPopupResult
			                                 ,Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));
		}
		else if( m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.LINK_URL )
		{
			Application.OpenURL(m_promotionPopupItem.strExtra);
		}
		else
		{
			OnProcRewardItem();
		}
	}
	
	/// <summary>
	/// Index 0 is the first button, labelled OK; any other index cancels without buying.
	/// </summary>
	void OnBuyPopupResult(int a_nButtonIndex, object a_objArg)
	{
		if( a_nButtonIndex == 0 )
		{
			SuperView.current.ShowPopupLoading(true);
			AppManager.current.BuyItem(m_promotionPopupItem.nItemResNo, OnBuyItemResponse, false, false);
		}
	}
	
	void OnInAppBillingResult(int a_nResult)
	{
		SuperView.current.HidePopupLoading();
		// 1 means success, while 10 and -1 bring up the already-owned and not-for-sale alerts; any
		// other code only hides the overlay.
		if( a_nResult == 1 )
		{	// 인앱 결제 성공
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_" + m_promotionPopupItem.nResNo, true);
			SuperView.current.PopPopup(this);
		}
		else if( a_nResult == 10 ) {
			SuperView.current.PushPopupAlert(Language.GetString("ALREADY_HAVE_ITEM_POPUP_MESSAGE"), null, Language.GetString("POPUP_OK"));
		}
		else if( a_nResult == -1 ) {
			SuperView.current.PushPopupAlert(Language.GetString("NOT_SELL_ITEM_POPUP_MESSAGE"), null, Language.GetString("POPUP_OK"));
		}
	}
	
	void OnBuyItemResponse(int a_nRcode, string a_strData)
	{
		SuperView.current.HidePopupLoading();
		// Codes 1 and 102 both count as a successful purchase; any other code only hides the
		// overlay.
		if( a_nRcode == 1 || a_nRcode == 102 )
		{	// 구입 성공
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_" + m_promotionPopupItem.nResNo, true);
			SuperView.current.PopPopup(this);
			SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_SUCCESS"));
		}
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}

	void OnProcRewardItem()
	{
		int nEventNo = HString.ParsingXml(m_promotionPopupItem.strExtra, "eno").ToAtoi(0);
		if( nEventNo < 1 )
			nEventNo = m_promotionPopupItem.nItemResNo;
		AppValues.EventItem eventItem = m_appData.appValue.GetEventItem(nEventNo);
		// If the event is unknown, nothing happens and no alert is shown.
		if( eventItem == null ) return;
		
		string jsonParams = eventItem.strParams;
		switch( m_promotionPopupItem.action )
		{
		case PromotionPopupItem.PromotionPopupItemAction.EVENT_REWARD_GOLD_FACEBOOK:
		{
			SocialManager.share().FacebookFeedShare(jsonParams, OnPostFacebookResult);
		}
		break;
		case PromotionPopupItem.PromotionPopupItemAction.EVENT_REWARD_GOLD_TWITTER:
		{
			// Twitter reads its image URL and text from the event's extra data, not from its
			// params.
			string url = HString.ParsingXml(eventItem.strExtra, "imgurl").ToString();
			string message = HString.ParsingXml(eventItem.strExtra, "text").ToString();
			SuperView.current.PushPostTwitterPopup(message, url, eventItem, OnPostTwitterResult);
		}
		break;
		case PromotionPopupItem.PromotionPopupItemAction.EVENT_REWARD_GOLD_KAKAOLINK:
		{
			NativeManager.CallKakaoLink(jsonParams);
			// The Kakao paths get no result callback here; success runs after a fixed delay, 7
			// seconds for the link and 3 for the story.
			HProcManager.RunOnMainThread(OnEventRewardResponseSuccess, 7.0f);
		}
		break;
		case PromotionPopupItem.PromotionPopupItemAction.EVENT_REWARD_GOLD_KAKAOSTORY:
		{
			NativeManager.CallKakaoStory(jsonParams);
			HProcManager.RunOnMainThread(OnEventRewardResponseSuccess, 3.0f);
		}
		break;
		}
	}
	
	void OnPostFacebookResult(string a_strData, object a_obj)
	{
		// On rc 1 the Facebook and Twitter results store the disable flag and request the reward;
		// any other rc is ignored.
		int nEventNo = HString.ParsingXml(m_promotionPopupItem.strExtra, "eno").ToAtoi(0);
		if( nEventNo < 1 )
			nEventNo = m_promotionPopupItem.nItemResNo;
		int nRcode = HString.ParsingXml(a_strData, "rc").ToAtoi(0);
		if( nRcode == 1 )
		{	// 공유하기 성공
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_" + m_promotionPopupItem.nResNo, true);
			AppManager.current.EventReward(nEventNo, null, true);
		}
	}
	
	void OnPostTwitterResult(string a_strData, object a_obj)
	{
		int nRcode = HString.ParsingXml(a_strData, "rc").ToAtoi(0);
		if( nRcode == 1 )
		{	// 트윗하기 성공
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_" + m_promotionPopupItem.nResNo, true);
			int nEventNo = HString.ParsingXml(m_promotionPopupItem.strExtra, "eno").ToAtoi(0);
			if( nEventNo < 1 )
				nEventNo = m_promotionPopupItem.nItemResNo;
			AppManager.current.EventReward(nEventNo, null, true);
		}
	}

	void OnEventResult(string a_strData)
	{
		int nRcode = HString.ParsingXml(a_strData, "rc").ToAtoi(0);
		if( nRcode == 1 )
		{	// 초대하기 성공
			int nEventNo = HString.ParsingXml(m_promotionPopupItem.strExtra, "eno").ToAtoi(0);
			if( nEventNo < 1 )
				nEventNo = m_promotionPopupItem.nItemResNo;
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_" + m_promotionPopupItem.nResNo, true);
			AppManager.current.EventReward(nEventNo, null, true);
		}
	}
	
	void OnEventRewardResponseSuccess()
	{
		// Passes a synthetic rc of 1 so that the delayed Kakao paths reuse the success handling in
		// OnEventResult.
		OnEventResult("<rc>1</rc>");
	}
}
