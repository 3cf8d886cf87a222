/*
 * Shows an ending illustration whose button overlay fades in after the popup opens. Tapping the
 * image toggles the overlay or cycles to the next image in a set. The Facebook, Twitter and Kakao
 * Story buttons look up an active share event for this illustration. If there is none, they show
 * an alert. Otherwise they store the event in m_curEventItem and post, and a successful result
 * grants that event's reward. m_bAnimating blocks image taps while any fade runs. The share button
 * is removed when the popup is opened over the album.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPopupEnding : HPopup
{
    public static UIPopupEnding current = null;
    public Image m_imgEnding;
    public IllustItem EndingResName;
    private DataManager.AppData m_appData;
    public GameObject Btns;
    private int nIllustCount = 0;
    public GameObject ShareBtn;
    private AppValues.EventItem m_curEventItem;
    private bool m_bAnimating;
    void Awake()
    {
        m_appData = DataManager.shared().appData;
        current = this;
        InitCanvas();
    }
    void Start()
    {
        OnInit();
        // The share button is destroyed when an object named "UIAlbum(Clone)" exists in the scene.
        if (GameObject.Find("UIAlbum(Clone)"))
        {
            Destroy(ShareBtn);
        }
        Btns.SetActive(true);
        // Image taps are ignored until OnFadeInEnd clears this flag after the first fade-in.
        m_bAnimating = true;
        Btns.GetComponent<HUAlphaAnimation>().ClearAnimation();
        Btns.GetComponent<HUAlphaAnimation>().AlphaAnimation(0f, 0f, 1f, 0.7f, 2f, OnFadeInEnd);
    }

    void OnDestroy()
    {
        if (current == this)
            current = null;
    }
    void OnInit()
    {
        UpdateView();
    }
    void UpdateView()
    {
        this.SetImage();
    }
    void SetImage()
    {
        ResManager.LoadSpriteItem loadSpriteItem = ResManager.shared().LoadSprite(EndingResName.strResName, 0);
        if (loadSpriteItem != null)
        {
            m_imgEnding.sprite = loadSpriteItem.sprite;
        }
    }

    public void OnFacebookBtn()
    {
        // The event is looked up by this illustration's nResNo and the Facebook event type. A
        // missing event or empty params stops here with an alert.
        AppValues.EventItem eventItem = m_appData.appValue.GetIllustShareEventItem(EndingResName.nResNo, AppValues.EventItem.EVENT_TYPE_POST_FACEBOOK);
        if (eventItem == null || eventItem.strParams.Length < 1)
        {
            SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인");
            return;
        }
        // The result callback only gets the response string, so the event to reward is kept here.
        // All three share buttons write this field, so the latest tap decides which event is
        // rewarded.
        m_curEventItem = eventItem;
        SocialManager.share().FacebookFeedShare(eventItem.strParams, OnPostFacebookResult);
    }

    void OnPostFacebookResult(string a_strData, object a_obj) {
		// Only an "rc" value of 1 grants the reward, and any other value is ignored.
		int nResult = HString.ParsingXml(a_strData, "rc", 0, -1, string.Empty).ToAtoi();
		if(nResult == 1) {
			AppManager.current.EventReward(m_curEventItem.nEventNo);
		}
	}

    public void OnTwitterBtn()
    {
        AppValues.EventItem illustShareEventItem = m_appData.appValue.GetIllustShareEventItem(EndingResName.nResNo, AppValues.EventItem.EVENT_TYPE_POST_TWITTER);
        if (illustShareEventItem == null || illustShareEventItem.strParams.Length < 1)
        {
            SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인");
            return;
        }
        m_curEventItem = illustShareEventItem;
        // The image URL and text for the post are both read from elements inside the event's
        // params.
        string strImgUrl = HString.ParsingXml(illustShareEventItem.strParams, "imgurl", 0, -1, string.Empty).ToString();
        string strText = HString.ParsingXml(illustShareEventItem.strParams, "text", 0, -1, string.Empty).ToString();
        SuperView.current.PushPostTwitterPopup(strText, strImgUrl, illustShareEventItem, OnPostTwitterResult);
    }

    void OnPostTwitterResult(string a_strData, object a_obj)
    {
        int nResult = HString.ParsingXml(a_strData, "rc", 0, -1, string.Empty).ToAtoi();
        if (nResult != 1)
            return;
        AppManager.current.EventReward(m_curEventItem.nEventNo);
    }

    public void OnKakaoStoryBtn()
    {
        AppValues.EventItem illustShareEventItem = m_appData.appValue.GetIllustShareEventItem(EndingResName.nResNo, AppValues.EventItem.EVENT_TYPE_POST_KAKAO_STORY);
        if (illustShareEventItem == null || illustShareEventItem.strParams.Length < 1)
        {
            SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인");
            return;
        }
        m_curEventItem = illustShareEventItem;
        NativeManager.CallKakaoStory(illustShareEventItem.strParams);

        // Kakao Story gives no result here, so the reward is granted after a fixed 7 second delay
        // regardless of the outcome, for the event of this tap.
        HProcManager.RunOnMainThread(OnKakaoStoryPostResult, illustShareEventItem, 7.0f);
    }

    void OnKakaoStoryPostResult(object a_objArg) {
		AppManager.current.EventReward(((AppValues.EventItem)a_objArg).nEventNo);
	}

    public void OnBtnBack()
    {
        SuperView.current.PopPopup(current);
    }

    public void OnIlustSwitch()
    {
        if (this.m_bAnimating)
            return;
        ResManager.LoadSpriteItem loadSpriteItem = null;
        // Split with a char array breaks on each of i, l, u, s and t, not on the word. For
        // example, "illust12" splits into six empty strings and "12", so index 6 holds the number.
        string[] strArray = EndingResName.strResName.Split("illust".ToCharArray());
        if (EndingResName.nIllustCount > 1)
        {
            // The offset wraps around. With nIllustCount 3 and base 12, taps load illust13,
            // illust14, then illust12.
            if (this.nIllustCount < this.EndingResName.nIllustCount - 1)
                ++this.nIllustCount;
            else
                this.nIllustCount = 0;
            loadSpriteItem = ResManager.shared().LoadSprite("illust" + (int.Parse(strArray[6]) + this.nIllustCount), 0);
        }
        // A single-image ending, or a sprite that fails to load, falls through to toggling the
        // button overlay.
        if (loadSpriteItem != null)
        {
            this.m_imgEnding.sprite = loadSpriteItem.sprite;
            this.Btns.SetActive(true);
        }
        else
            this.OnBtnIllust();
    }

    public void OnBtnIllust()
    {
        if (this.m_bAnimating)
            return;
        // The overlay's active state picks the direction: a visible overlay fades out, a hidden
        // one fades in.
        if (this.Btns.activeSelf)
            this.OnFadeOut();
        else
            this.OnFadeIn();
    }

    private void OnFadeIn()
    {
        // The overlay is activated before fading in, so the fade can be seen.
        this.Btns.SetActive(true);
        this.m_bAnimating = true;
        this.Btns.GetComponent<HUAlphaAnimation>().ClearAnimation();
        this.Btns.GetComponent<HUAlphaAnimation>().AlphaAnimation(0.0f, 0.0f, 1f, 0.3f, 0.0f, new HUAlphaAnimation.CallbackFunc(this.OnFadeInEnd));
    }

    private void OnFadeInEnd()
    {
        this.m_bAnimating = false;
    }

    private void OnFadeOut()
    {
        this.m_bAnimating = true;
        this.Btns.GetComponent<HUAlphaAnimation>().ClearAnimation();
        this.Btns.GetComponent<HUAlphaAnimation>().AlphaAnimation(0.0f, 1f, 0.0f, 0.3f, 0.0f, new HUAlphaAnimation.CallbackFunc(this.OnFadeOutEnd));
    }

    private void OnFadeOutEnd()
    {
        // The overlay is deactivated only once the fade-out finishes, so it stays visible while
        // fading.
        this.Btns.SetActive(false);
        this.m_bAnimating = false;
    }
}
