/*
 * Root screen controller that keeps a static current instance and pushes views and popups onto its
 * base class stacks, each built from a prefab field. On Awake it registers itself, computes the
 * screen scale and starts from the logo view. Every frame it spawns a touch particle at the input
 * position, disables itself while a movie ad plays, and otherwise sends the back key to
 * OnBtnEscape with a 0.2 second debounce. View and popup changes re-evaluate the banner ad, and a
 * language change refreshes every LanguageSelector under all stacked views and popups.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperView : HSuperView {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points to this instance; Update
	/// does nothing on any other instance.
	/// </summary>
	public static SuperView	current	= null;

	public UILogo					m_objViewLogo;
	public UILogin					m_objViewLogin;
	public UIUpdate					m_objViewUpdate;
	public UIAlbum					m_objViewAlbum;
	public UIGame					m_objViewGame;
	public UILobby					m_objViewLobby;
	public UILovePoint				m_objViewLovePoint;
	public UIMain					m_objViewMain;
	public UISelectHero				m_objViewSelectHero;
	public UIReview					m_objViewReview;
	public UIGacha					m_obgViewGacha;
	public UIDate					m_objViewDate;
	public UIHero					m_objViewHero;
	public UIPopupDownload			m_objViewPopupDownload;
	public UIPopupCoupon			m_objViewPopupCoupon;
	public UIBuyGoldPopup			m_objViewPopupBuyGold;
	public UIPopupEnding			m_objViewPopupEnding;
	public UIPopupOption			m_objViewPopupOption;
	public UIPackagePopup			m_objViewPopupPackage;
	public UIPromotionPopup			m_objViewPopupPromotion;
	public UISubStoryPopup          m_objViewpopupSubStory;
	public UIMissionPopup           m_objMission;
	public UIGiftPopup              m_objGift;
	public UIAttendancePopup        m_obgAttPopup;
	public UIEndingReward           m_objEnddingPopup;
    public UIPopupTerm              m_objViewTerm;
	public UIFADManager				m_objViewPopupFad;
	public UIQuitAdPopup			m_objViewPopupQad;
	public UIPopupPostTwitter		m_objViewPostTwitter;
	public UIPopupShareEventItem	m_objViewPopupShareEventItem;
	public UIPopupAlert2			m_objViewPopupAlert2;
    public UIPopupQuit				m_objViewPopupQuit;
    public UIPopupDev				m_objViewPopupDev;
	public UIPopupEvent				m_objViewPopupEvent;
	public UIPopupTip				m_objViewPopupTip;
	public UIPopupNotice			m_objViewPopupNotice;
	public UIPopupCredit			m_objViewPopupCredit;
	public UISNSPopup				m_objViewPopupSNS;


	public GameObject				m_objTouchParticle;
	public Transform				m_tranTouchParticleParent;

	private DataManager.AppData		m_appData;

	void		Awake() {
		m_appData = DataManager.shared().appData;

		current = this;

		// Called for its side effect of setting DataManager.fCanvasMatch before the first view is
		// built; the returned scale is discarded.
		GetScreenScale();

		StartFirstView();
	}

	void		OnDestroy() {
		if(current == this) {
			current = null;
		}
	}

	void		Update() {
		if(current != this)			return;

		// Each touch that begins this frame spawns a particle; a mouse click is checked only when
		// no touch is present.
		if(Input.touchCount > 0) {
			for(int i = 0; i < Input.touchCount; ++i) {
				if (Input.GetTouch(i).phase.Equals(TouchPhase.Began)) {
					OnTouchParticle(GetInputPos());
				}
			}
		} else if (Input.GetMouseButtonDown(0)) {
			OnTouchParticle(GetInputPos());
		}

		// While a movie ad plays this controller is deactivated and the back key is not handled
		// until it ends.
		if(IsShowOtherPopup()) {
			if(IsActive()) {
				SetActive(false);
			}
		} else {
			if(!IsActive()) {
				SetActive(true);
			}

			if(Input.GetKeyDown(KeyCode.Escape)) {
				// The debounce time is shared through HUtil: a press 0.15 s after the last
				// accepted one is ignored, one 0.25 s later is handled.
				float	fTime = Time.realtimeSinceStartup - HUtil.GetLastEscapedTime();
				if(fTime > 0.2f) {
					HUtil.SetLastEscapedTime(Time.realtimeSinceStartup);
					
					OnBtnEscape();
				}
			}
		}
	}

	/// <summary>
	/// Turns the mouse position into an offset from screen center in units of 100 pixels, scaled to
	/// the 450x800 reference; on 900x1600 a click at (900, 800) gives x = (900 - 450) / 100 * 0.5 =
	/// 2.25 and y = 0.
	/// </summary>
	public Vector2	GetInputPos() {
		Vector2		vtPos = Vector2.zero;
		
		Vector2		vtScreenScale = GetScreenScale();

		vtPos.x = (Input.mousePosition.x - Screen.width / 2f) / 100 * vtScreenScale.x;
		vtPos.y = (Input.mousePosition.y - Screen.height / 2f) / 100 * vtScreenScale.y;

		return vtPos;
	}

	/// <summary>
	/// Fits the 450x800 reference aspect to the screen: a screen narrower than that aspect has its
	/// width widened to match its height and fCanvasMatch set to 0, else its height is set from the
	/// width and fCanvasMatch set to 1, so both components come out equal. For 1080x2400 the
	/// width-fit is 450 * 2400 / 800 = 1350, wider than 1080, so scale is 450 / 1350 = 800 / 2400 ≈
	/// 0.333.
	/// </summary>
	public Vector2	GetScreenScale() {
		Vector2		vtScale = Vector3.zero;

		float		fWidth = (float)Screen.width;
		float		fHeight = (float)Screen.height;

		float		fWidthFitHeight = 450.0f * fHeight / 800.0f;
		float		fHeightFitWidth = fWidth * 800.0f / 450.0f;

		if(fWidthFitHeight > fWidth) {
			fWidth = fWidthFitHeight;

			DataManager.fCanvasMatch = 0.0f;
		} else {
			fHeight = fHeightFitWidth;

			DataManager.fCanvasMatch = 1.0f;
		}

		vtScale.x = 450.0f / fWidth;
		vtScale.y = 800.0f / fHeight;
		
		return vtScale;
	}
	/// <summary>
	/// Keeps the current width and sets the height to 800/450 of it in windowed mode; width 900
	/// gives height 1600.
	/// </summary>
	public void CheckResolution()
	{
		float fBaseResolutionWidth = 450.0f;
		float fRatio = Screen.width / fBaseResolutionWidth;

		Screen.SetResolution(Screen.width, (int) (800f * fRatio), false);
	}

	public void		OnPause() {
	}

	/// <summary>
	/// Refreshes the buttons of the top view when the app resumes; OnPause does nothing.
	/// </summary>
	public void		OnResume() {
		HView		viewCur = GetCurView();
		if(viewCur != null) {
			viewCur.RefreshButtons();
		}
	}

	/// <summary>
	/// Includes inactive children, so selectors on hidden objects also pick up the new language.
	/// </summary>
	public void		UpdateLanguage() {
		for(int i = 0; i < m_ltViews.Count; ++i) {
			HView		viewCur = m_ltViews[i];
			LanguageSelector[]	langs = viewCur.GetComponentsInChildren<LanguageSelector>(true);
			for(int j = 0; j < langs.Length; ++j) {
				langs[j].UpdateLanguage();
			}
		}

		for(int i = 0; i < m_ltPopups.Count; ++i) {
			HPopup		popupCur = m_ltPopups[i];
			LanguageSelector[]	langs = popupCur.GetComponentsInChildren<LanguageSelector>(true);
			for(int j = 0; j < langs.Length; ++j) {
				langs[j].UpdateLanguage();
			}
		}
	}

	/// <summary>
	/// Only the movie-ad state of AdManager counts here; without an AdManager this returns false.
	/// </summary>
	public bool		IsShowOtherPopup() {
		if(AdManager.current != null && AdManager.current.isShowingMovieAd == true) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// The back key closes the top popup first, then pops views while more than one remains, and on
	/// the last view opens the quit-ad popup when quit ads are held, else the quit popup. A popup or
	/// view can refuse by returning false.
	/// </summary>
	private void	OnBtnEscape() {
		if(GetPopupCount() > 0) {
			HView		viewCur = GetCurPopup();
			if(viewCur.OnBtnEscape()) {
				PopPopup();
			}
		} else if(GetViewCount() > 1) {
			HView		viewCur = GetCurView();
			if(viewCur.OnBtnEscape()) {
				PopView();
			}
		} else if(m_appData.appValue.bUseQuitPopup && GameObject.Find("2CatsManager").GetComponent<Common2catManager>().qad != null) {
			PushQADPopup();
		} else {
			PushQuitPopup();
		}
	}
	/// <summary>
	/// A result of 0 hands the back action to the native layer.
	/// </summary>
	private void	OnQuitPopupResult(int a_nResult, object a_objArg) {
		if(a_nResult == 0) {
			NativeManager.CallBackButtonInMain();
		}
	}

	/// <summary>
	/// The banner shows only when no popup is open, the top view is the main, lobby or game view,
	/// and the user has not turned banners off; every other state hides it. With no current view
	/// nothing changes.
	/// </summary>
	private void	OnCheckBanner() {
		HView	viewCur = GetCurView();
		HPopup	popupCur = GetCurPopup();

		if(viewCur == null) {
			return;
		}

		Debug.Log("Cur View = " + viewCur.ToString());

		if((viewCur == UIMain.current && popupCur == null) || 
			(viewCur == UILobby.current && popupCur == null) ||
			(viewCur == UIGame.current && popupCur == null))
		{
			if(m_appData.user.bBannerOff != true) {
				AdManager.current.ShowBanner();
			} else {
				AdManager.current.HideBanner();
			}
		} else {
			AdManager.current.HideBanner();
		}
	}

	/// <summary>
	/// Besides the banner check, asks the app manager to update user info on every view change.
	/// </summary>
	protected override void OnViewChanged(HView a_curView) {
		OnCheckBanner();

		AppManager.current.UpdateUserInfo();
	}

	protected override void OnPopupVisible(HView a_curView) {
		OnCheckBanner();
	}
	protected override void OnPopupInvisible(HView a_curView) {
		OnCheckBanner();
	}
    
	/// <summary>
	/// Unloads assets no longer referenced, then forces a garbage collection.
	/// </summary>
	protected override void OnCleanMemory() {
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Instantiates the particle prefab under its parent at the given position and moves every
	/// child particle renderer to the PopupUI sorting layer at order 32767, the highest sorting
	/// order, so it draws above other renderers there. Without a prefab it does nothing.
	/// </summary>
	void	OnTouchParticle(Vector3 a_vtPos) {
		if(m_objTouchParticle == null) {
			return;
		}

		GameObject	objParticle = Instantiate(m_objTouchParticle) as GameObject;
		objParticle.transform.SetParent(m_tranTouchParticleParent);
		objParticle.transform.position = a_vtPos;

		ParticleSystem[] aryParticleSystem = objParticle.GetComponentsInChildren<ParticleSystem>(true);
		if(aryParticleSystem != null) {
			for(int i = 0; i < aryParticleSystem.Length; ++i) {
				Renderer objRenderer = aryParticleSystem[i].GetComponent<Renderer>();
				objRenderer.sortingLayerName = "PopupUI";
				objRenderer.sortingOrder = 32767;
			}
		}

		objParticle.SetActive(true);
	}

	/// <summary>
	/// Clears all views, then starts again from the logo view.
	/// </summary>
	public void		StartFirstView() {
		PopViewAll();

		PushLogoView();
	}
	/// <summary>
	/// Clears popups before views and hides the loading and background overlays so the login view
	/// starts on an empty stack.
	/// </summary>
	public void		PopToLoginView() {
		PopPopupAll();

		PopViewAll();

		HidePopupLoading();
		HidePopupBG();

		PushLoginView();
	}

	public void		PushLogoView() {
		UILogo			view = Instantiate(m_objViewLogo) as UILogo;
		PushView(view);
	}
	public void		PushLoginView() {
		UILogin			view = Instantiate(m_objViewLogin) as UILogin;
		PushView(view);
	}
	public void		PushUpdateView() {
		UIUpdate		view = Instantiate(m_objViewUpdate) as UIUpdate;
		PushView(view);
	}
	public void		PushAlbumView() {
		UIAlbum			view = Instantiate(m_objViewAlbum) as UIAlbum;
		PushView(view);
	}
	/// <summary>
	/// Clears the resource cache now and builds the game view on the next frame on the main thread,
	/// passing the save data through as an object; a null value is passed on as is.
	/// </summary>
	public void		PushGameView(SaveDataItem a_gameData = null) {
		m_appData.resManager.ClearCache(false);
		
		HProcManager.RunNextFrameOnMainThread(OnPushGameView, a_gameData);
	}
	private void	OnPushGameView(object a_obj) {
		UIGame			view = Instantiate(m_objViewGame) as UIGame;
		view.gameData = (SaveDataItem) a_obj;
		PushView(view);
	}


	/// <summary>
	/// Makes sure a main view lies beneath the lobby, pushing one first when UIMain.current is
	/// null.
	/// </summary>
	public void		PushLobbyView() {
		if(UIMain.current == null) {
			PushMainView();
		}

		UILobby			view = Instantiate(m_objViewLobby) as UILobby;
		PushView(view);
	}
	public void		PushLovePointView() {
		UILovePoint		popup = Instantiate(m_objViewLovePoint) as UILovePoint;
		PushPopup(popup);
	}
	public void		PushMainView() {
		UIMain			view = Instantiate(m_objViewMain) as UIMain;
		PushView(view);
	}
	public void		PushSelectHeroView() {
		UISelectHero	view = Instantiate(m_objViewSelectHero) as UISelectHero;
		PushView(view);
	}
	public void		PushReviewView() {
		UIReview		popup = Instantiate(m_objViewReview) as UIReview;
		PushPopup(popup);
	}
	public void		PushGachaView() {
		UIGacha			view = Instantiate(m_obgViewGacha) as UIGacha;
		PushView(view);
	}
	public void		PushDateView() {
		UIDate			view = Instantiate(m_objViewDate) as UIDate;
		PushView(view);
	}
	/// <summary>
	/// The index is passed one lower, so the default 0 sends -1 to SetHero.
	/// </summary>
	public void		PushHeroView(int a_nStartHeroIndex = 0) {
		UIHero			view = Instantiate(m_objViewHero) as UIHero;
		view.SetHero(a_nStartHeroIndex - 1);
		PushView(view);
	}
	public void	PushDownloadPopup(UIPopupDownload.CallbackFuncInt a_cb) {
		UIPopupDownload		popup = Instantiate(m_objViewPopupDownload) as UIPopupDownload;
		popup.Callback = a_cb;
		PushPopup(popup);
	}
	public void	PushCouponPopup() {
		UIPopupCoupon		popup = Instantiate(m_objViewPopupCoupon) as UIPopupCoupon;
		PushPopup(popup);
	}
	public void	PushBuyGoldPopup() {
		UIBuyGoldPopup		popup = Instantiate(m_objViewPopupBuyGold) as UIBuyGoldPopup;
		PushPopup(popup);
	}
	public void	PushEndingPopup(IllustItem a_strResName) {
		UIPopupEnding		popup = Instantiate(m_objViewPopupEnding) as UIPopupEnding;
		popup.EndingResName = a_strResName;
		PushPopup(popup);
	}
	public void	PushOptionPopup() {
		UIPopupOption		popup = Instantiate(m_objViewPopupOption) as UIPopupOption;
		PushPopup(popup);
	}
	public void	PushPromotionPopup(int a_nPopupNo = -1) {
		UIPromotionPopup	popup = Instantiate(m_objViewPopupPromotion) as UIPromotionPopup;
		popup.PopupNo = a_nPopupNo;
		PushPopup(popup);
	}
	/// <summary>
	/// The tab is selected before the popup is pushed.
	/// </summary>
	public void	PushPackagePopup(int a_nTabIndex = 0) {
		UIPackagePopup		popup = Instantiate(m_objViewPopupPackage) as UIPackagePopup;
		popup.OnBtnTab(a_nTabIndex);
		PushPopup(popup);
	}
	/// <summary>
	/// Pushed with PushView, so it joins the view stack and the back key treats it as a view.
	/// </summary>
	public void    PushSubStoryPopup()
	{
		UISubStoryPopup popup = Instantiate(m_objViewpopupSubStory) as UISubStoryPopup;
		PushView(popup);
	}
    public void PushTermPopup()
    {
        UIPopupTerm popup = Instantiate(m_objViewTerm) as UIPopupTerm;
        PushPopup(popup);
    }
	public void	PushAttPopup()
	{
		UIAttendancePopup	popup = Instantiate(m_obgAttPopup) as UIAttendancePopup;
		PushPopup(popup);
	}
	public void PushEndingrewardPopup()
	{
		UIEndingReward popup = Instantiate(m_objEnddingPopup) as UIEndingReward;
		PushPopup(popup);
	}
	public void PushFADPopup() {
		UIFADManager		view = Instantiate(m_objViewPopupFad) as UIFADManager;
		PushPopup(view);
	}
	public void PushQADPopup() {
		UIQuitAdPopup		popup = Instantiate(m_objViewPopupQad) as UIQuitAdPopup;
		PushPopup(popup);
	}
	public void PushPostTwitterPopup(string a_strPostText, string a_strUploadImageUrl, object a_objArg, UIPopupPostTwitter.CallbackFuncResult a_cb) {
		UIPopupPostTwitter	popup = Instantiate(m_objViewPostTwitter) as UIPopupPostTwitter;
		popup.PostText = a_strPostText;
		popup.UploadImageURL = a_strUploadImageUrl;
		popup.ObjArg = a_objArg;
		popup.Callback = a_cb;
		PushPopup(popup);
	}
	/// <summary>
	/// The default OK text is fixed Korean text; the callers shown pass a localized label instead.
	/// </summary>
	public void	PushPopupAlert(string a_strMessage, UIPopupAlert2.CallbackFunc a_cb = null, string a_strTextOK = "확인", string a_strTextCancel = "", object a_objArg = null) {
		UIPopupAlert2		popup = null;
		popup = Instantiate(m_objViewPopupAlert2) as UIPopupAlert2;
		popup.AlertMessage = a_strMessage;
		popup.Callback = a_cb;
		popup.ButtonTextOK = a_strTextOK;
		popup.ButtonTextCancel = a_strTextCancel;
		popup.ObjArg = a_objArg;
		PushPopup(popup);
	}
	public void	PushQuitPopup() {
        UIPopupQuit		popup = Instantiate(m_objViewPopupQuit) as UIPopupQuit;
		PushPopup(popup);
	}
	/// <summary>
	/// Linear search of the dress shop items by resource number; with no match no popup appears.
	/// The share popup goes onto the view stack, not the popup stack.
	/// </summary>
	public void PushShareEventItemPopup(int a_nItemResNo) {
		ItemShopItem	dressShopItem = null;
		for(int i = 0; i < m_appData.resManager.DressShopItems.Length; ++i) {
			if(m_appData.resManager.DressShopItems[i].nResNo == a_nItemResNo) {
				dressShopItem = m_appData.resManager.DressShopItems[i];
				break;
			}
		}

		if(dressShopItem != null) {
			UIPopupShareEventItem	popup = Instantiate(m_objViewPopupShareEventItem) as UIPopupShareEventItem;
			popup.SelectedItem = dressShopItem;
			popup.UpdateAvatar();
			PushView(popup);
		}
	}
    public void PushDevPopup()
    {
        UIPopupDev popup = Instantiate(m_objViewPopupDev) as UIPopupDev;
        PushPopup(popup);
    }
	public void	PushEventPopup() {
		UIPopupEvent		popup = Instantiate(m_objViewPopupEvent) as UIPopupEvent;
		PushPopup(popup);
	}
	public void	PushTipPopup() {
		UIPopupTip			popup = Instantiate(m_objViewPopupTip) as UIPopupTip;
		PushPopup(popup);
	}
	public void	PushNoticePopup(int a_nNoticeNo) {
		UIPopupNotice		popup = Instantiate(m_objViewPopupNotice) as UIPopupNotice;
		popup.NoticeNo = a_nNoticeNo;
		PushPopup(popup);
	}
	public void	PushCreditPopup() {
		UIPopupCredit		popup = Instantiate(m_objViewPopupCredit) as UIPopupCredit;
		PushPopup(popup);
	}
	public void	PushSNSPopup() {
		UISNSPopup			popup = Instantiate(m_objViewPopupSNS) as UISNSPopup;
		PushPopup(popup);
	}


	public void PushMissionPopup()
	{
		UIMissionPopup popup = Instantiate(m_objMission) as UIMissionPopup;
		PushPopup(popup);
	}

	public void PushGiftPopup()
	{
		UIGiftPopup popup = Instantiate(m_objGift) as UIGiftPopup;
		PushPopup(popup);
	}
}
