/*
 * Shows the user's gold and sends each lobby button to the screen or popup that SuperView or
 * AppManager opens. The lobby itself keeps only the gold text and the carousel slot that was last
 * selected.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lobby over the main view: the user's gold, the carousel slot chosen in the child UIShop, and the
/// buttons that reach the other screens.
/// </summary>
public class UILobby : HView
{
	public static UILobby current = null;
	public Text m_textGold;
	public UIShop m_objShop;
	private DataManager.AppData m_appData;
	/// <summary>
	/// Stays at slot 1 until the shop's carousel reports another slot through SetItem; OnBtnHero
	/// passes this value on.
	/// </summary>
	private int m_nSelItem = 1;

	void Awake() {
		m_appData = DataManager.shared().appData;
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
	/// Public so that other code can refresh the gold after it changes; Start runs it once.
	/// </summary>
	public void UpdateView() {
		m_textGold.text = HString.ToItoa(m_appData.user.nUserGold);
	}

	/// <summary>
	/// The carousel slot 1..5 now in the centre.
	/// </summary>
	public void SetItem(int a_nSlot) {
		m_nSelItem = a_nSlot;
	}

	public void OnBtnSelectHero()	{ SuperView.current.PushSelectHeroView(); }
	public void OnBtnAlbum()		{ SuperView.current.PushAlbumView(); }
	public void OnBtnShop()			{ SuperView.current.PushBuyGoldPopup(); }
	public void OnBtnPackage()		{ SuperView.current.PushPackagePopup(0); }
	public void OnBtnGacha()		{ SuperView.current.PushGachaView(); }
	public void OnBtnDate()			{ SuperView.current.PushDateView(); }
	public void OnBtnHero()			{ SuperView.current.PushHeroView(m_nSelItem); }
	/// <summary>
	/// Needs a scene object named "Message View", which receives an "Open" message. If no such
	/// active object exists, GameObject.Find returns null and the call throws.
	/// </summary>
	public void OnBtnMessage()		{ GameObject.Find("Message View").SendMessage("Open"); }
	public void OnBtnLovePoint()	{ SuperView.current.PushLovePointView(); }
	public void OnBtnSubStory()		{ SuperView.current.PushSubStoryPopup(); }
	public void OnBtnOption()		{ SuperView.current.PushOptionPopup(); }
	public void OnBtnCoupon()		{ SuperView.current.PushCouponPopup(); }
	public void OnBtnGift()			{ SuperView.current.PushGiftPopup(); }
	public void OnBtnMission()		{ SuperView.current.PushMissionPopup(); }
	public void OnBtnAttendance()	{ SuperView.current.PushAttPopup(); }
	public void OnBtnPromotion()	{ SuperView.current.PushPromotionPopup(); }
	public void OnBtnEvent()		{ SuperView.current.PushEventPopup(); }
	public void OnBtnTip()			{ SuperView.current.PushTipPopup(); }
	public void OnBtnSNS()			{ SuperView.current.PushSNSPopup(); }
	public void OnBtnReview()		{ SuperView.current.PushReviewView(); }
	public void OnBtnDownload()		{ SuperView.current.PushDownloadPopup(null); }
	public void OnBtnDev()			{ SuperView.current.PushDevPopup(); }
	public void OnBtnEndingReward()	{ SuperView.current.PushEndingrewardPopup(); }
	/// <summary>
	/// The dice and the movie ad are started through AppManager rather than pushed through
	/// SuperView.
	/// </summary>
	public void OnBtnDice()			{ AppManager.current.CallDice(); }
	public void OnBtnMovieAd()		{ AppManager.current.CallMovieAd(); }
	/// <summary>
	/// Pops only the lobby view.
	/// </summary>
	public void OnBtnBack()			{ SuperView.current.PopView(this); }
}
