/*
 * Share popup for a selected item. UpdateAvatar reads the item's event resource numbers, poses one
 * or two preview actors and derives the share image's file name from the item and the hero's
 * outfit. Each share button looks up its event, puts the image address into the event parameters
 * and posts to Facebook, Twitter or Kakao Story, or opens a link. Facebook and Twitter grant the
 * reward only on rc 1, while the link and Kakao Story paths grant it at once and show the success
 * alert after seven seconds. UpdateAvatar must run before any share button, because it sets both
 * the event IDs and the file name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIPopupShareEventItem : HPopup
{
	private DataManager.AppData m_appData;
	public GameObject[] Actors;
	public Text TextItemInfo;
	public ItemShopItem SelectedItem;
	public GameObject[] HideObjects;
	public Image BG;

	AppValues.EventItem m_curEventItem;
	string m_strShareFilename = string.Empty;
	/// <summary>
	/// These are defaults until UpdateAvatar overwrites the first three from the item data; the
	/// link ID is kept as declared.
	/// </summary>
	int POST_TWITTER_EVENT_RES_ID = 3025;
	int POST_FACEBOOK_EVENT_RES_ID = 3023;
	int POST_KAKAO_STORY_EVENT_RES_ID = 3026;
	int LINK_FACEBOOK_EVENT_RES_ID = 3024;
	
	// Awake
	void Awake ()
	{
		m_appData = DataManager.shared().appData;
		
		InitCanvas();
		BG.sprite = ResManager.shared().LoadSprite("item_buy_bg").sprite;
	}
	
	// Start
	void Start ()
	{
		OnInit();
	}
	
	/// <summary>
	/// On escape this override returns false and takes no other action.
	/// </summary>
	public override bool OnBtnEscape()
	{
		return false;
	}
	
	void OnInit()
	{
		UpdateView();
	}
	
	public void OnBtnClose()
	{
		SuperView.current.PopView(this);
	}

	void UpdateView() {
	}
	
	
	public void UpdateAvatar()
	{
		// EventResNo must hold at least three comma-separated IDs, in Twitter, Facebook, Kakao
		// Story order, because the indexing below reads entries 0 to 2.
		string strEventInfo = HString.ParsingXml(SelectedItem.strExtra, "EventResNo", 0, -1, string.Empty).ToString();
		string[] strEvent = strEventInfo.Split(',');
		POST_TWITTER_EVENT_RES_ID = HString.ToAtoi(strEvent[0]);
		POST_FACEBOOK_EVENT_RES_ID = HString.ToAtoi(strEvent[1]);
		POST_KAKAO_STORY_EVENT_RES_ID = HString.ToAtoi(strEvent[2]);

		// Items in this resource range show a second actor with avatar 0 on the right and the hero
		// on the left; any other item shows only the hero, centred.
		if( SelectedItem.nResNo >= 31001 && SelectedItem.nResNo <= 31005 )
		{
			Actors[0].SetActive(true);
			Actors[0].GetComponent<PreviewActor>().SetAvatar(0, 4, true);
			Actors[1].GetComponent<PreviewActor>().SetAvatar(SelectedItem.nHeroNo, 4, true);
			Actors[0].transform.position = new Vector3(0.8f, -0.22f, 0.0f);
			Actors[1].transform.position = new Vector3(-0.9f, -0.22f, 0.0f);
		}
		else
		{
			Actors[0].SetActive(false);
			Actors[1].GetComponent<PreviewActor>().SetAvatar(SelectedItem.nHeroNo, 4, true);
			Actors[1].transform.position = new Vector3(0.0f, -0.22f, 0.0f);
		}
		OnUpdateShareFileName();
	}
	
	void OnUpdateShareFileName()
	{
		TextItemInfo.text = SelectedItem.strName;
		
		if( SelectedItem.nHeroNo == 0 )
		{
			m_strShareFilename = SelectedItem.nResNo + ".jpg";
		}
		else
		{
			int nHeroIdx = 0;
			// Four flag characters form the name. For example, resource 31002 with an outfit and
			// only the first hero item gives 31002_1110.jpg, while hero 0 gives just the resource
			// number plus .jpg.
			char[] strTemp = new char[5] { '0', '0', '0', '0', '0' };
			
			// Hero numbers are 1-based, so the HeroInfos index is one less.
			nHeroIdx = SelectedItem.nHeroNo - 1;
			if( SelectedItem.nResNo >= 31001 && SelectedItem.nResNo <= 31005 )
				strTemp[0] = '1';
			if( m_appData.game.HeroInfos[nHeroIdx].nHeroclothe > 0 )
				strTemp[1] = '1';
			if( m_appData.game.HeroInfos[nHeroIdx].nHeroItem[0] == 1 )
				strTemp[2] = '1';
			if(  m_appData.game.HeroInfos[nHeroIdx].nHeroItem[1] == 1 )
				strTemp[3] = '1';
			
			m_strShareFilename = SelectedItem.nResNo + "_" + strTemp[0] + strTemp[1] + strTemp[2] + strTemp[3] + ".jpg";
		}
		Debug.Log("m_strShareFilename = " + m_strShareFilename);
	}
	
	public void OnBtnPostFacebook()
	{
		AppValues.EventItem eventItem = m_appData.appValue.GetEventItem(POST_FACEBOOK_EVENT_RES_ID);
		if( eventItem == null || eventItem.strParams.Length < 1 )
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"));
			return;
		}
		m_curEventItem = eventItem;
		string jsonParams = eventItem.strParams;
		// The image address is the CDN root, then the shared-item folder, then the file name
		// computed in OnUpdateShareFileName.
		jsonParams = jsonParams.Replace("[IMAGE_URL]", m_appData.appValue.strAppCDNUrl + "/res/img/shareitem/" + m_strShareFilename);
		
		SocialManager.share().FacebookFeedShare(jsonParams, OnPostFacebookResult);
	}
	
	void OnPostFacebookResult(string a_strData, object a_obj)
	{
		int nRcode = HString.ParsingXml(a_strData, "rc").ToAtoi(0);
		if( nRcode == 1 )
		{	// 공유하기 성공
			// Uses m_curEventItem, which OnBtnPostFacebook set before sharing.
			AppManager.current.EventReward(m_curEventItem.nEventNo);
			SuperView.current.PushPopupAlert(Language.GetString("LAUNCHING_EVENT_MESSAGE"));
		}
	}
	
	public void OnBtnPostTwitter()
	{
		AppValues.EventItem eventItem = m_appData.appValue.GetEventItem(POST_TWITTER_EVENT_RES_ID);
		if( eventItem == null || eventItem.strParams.Length < 1 )
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"));
			return;
		}
		m_curEventItem = eventItem;
		string jsonParams = eventItem.strParams;
		jsonParams = jsonParams.Replace("[IMAGE_URL]", m_appData.appValue.strAppCDNUrl + "/res/img/shareitem/" + m_strShareFilename);
		// The Twitter popup receives the image URL and text parsed out of the already substituted
		// parameters.
		string url = HString.ParsingXml(jsonParams, "imgurl").ToString();
		string message = HString.ParsingXml(jsonParams, "text").ToString();
		
		SuperView.current.PushPostTwitterPopup(message, url, eventItem, OnPostTwitterResult);
	}
	
	void OnPostTwitterResult(string a_strData, object a_obj)
	{
		int nRcode = HString.ParsingXml(a_strData, "rc").ToAtoi(0);
		if( nRcode == 1 )
		{	// 트윗하기 성공
			AppManager.current.EventReward(m_curEventItem.nEventNo);
			SuperView.current.PushPopupAlert(Language.GetString("LAUNCHING_EVENT_MESSAGE"));
		}
	}
	
	public void OnBtnFacebookLink()
	{
		AppValues.EventItem eventItem = m_appData.appValue.GetEventItem(LINK_FACEBOOK_EVENT_RES_ID);
		if( eventItem == null || eventItem.strParams.Length < 1 )
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"));
			return;
		}
		Application.OpenURL(eventItem.strParams);
		// Unlike the other paths, the reward request uses the resource ID itself and is sent right
		// after the link opens.
		AppManager.current.EventReward(LINK_FACEBOOK_EVENT_RES_ID);
		HProcManager.RunOnMainThread(OnFacebookLinkResult, 7.0f);
	}
	
	void OnFacebookLinkResult()
	{
		SuperView.current.PushPopupAlert(Language.GetString("LAUNCHING_EVENT_MESSAGE"));
	}
	
	public void OnBtnKakaoStoryPost()
	{
		AppValues.EventItem eventItem = m_appData.appValue.GetEventItem(POST_KAKAO_STORY_EVENT_RES_ID);
		if( eventItem == null || eventItem.strParams.Length < 1 )
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"));
			return;
		}
		m_curEventItem = eventItem;
		
		string[] strLanguageName = { "ko", "en", "tw", "jp" };
		string jsonParams = eventItem.strParams;
		// Kakao Story images sit in a per-language folder; for example, language 1 puts en/ before
		// the file name.
		jsonParams = jsonParams.Replace("[IMAGE_URL]", m_appData.appValue.strAppCDNUrl + "/res/img/shareitem/" + strLanguageName[Language.LANGUAGE_TYPE] + "/" + m_strShareFilename);
		
		NativeManager.CallKakaoStory(jsonParams);
		AppManager.current.EventReward(eventItem.nEventNo);
		HProcManager.RunOnMainThread(OnKakaoStoryPostResult, 7.0f);
	}

	void OnKakaoStoryPostResult()
	{
		SuperView.current.PushPopupAlert(Language.GetString("LAUNCHING_EVENT_MESSAGE"));
	}
}// end class UIPopupShareEventItem
