/*
 * Shows a dice result message over a background sprite chosen by HeroIndex. It scales m_objPanel
 * open and plays one of two voice clips for that hero when the animation ends. Then it scales the
 * panel shut and pops itself on back or escape. m_bButtonLock blocks the back button while either
 * animation runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPopupDiceResult : HPopup
{
	public static UIPopupDiceResult current = null;
	private DataManager.AppData m_appData;
	public Text m_textMessage;
	public Image m_imagePopupBG;
	public Sprite[] m_sprItems;
	public GameObject m_objPanel;
	public string Message;
	public int HeroIndex;
	private bool m_bButtonLock = false;

    void Awake()
    {
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

    // Use this for initialization
    void Start () {
		OnInit();
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}
	
	void OnInit() {
        this.UpdateView();
        this.OnShowAnimation();
    }

	void OnShowAnimation() {
		m_bButtonLock = true;
		HScaleAnimation animComponet = m_objPanel.GetComponent<HScaleAnimation>();
		if(animComponet != null) {
			animComponet.ScaleAnimation(0.1f, 0.1f, 1.0f, 0.1f, 0.0f, OnOpenPopup);
		} else {
			OnOpenPopup();
		}
	}

	void OnOpenPopup() {
		m_bButtonLock = false;
        // Random.Range with ints excludes the upper bound, so each hero has two clips. For
        // example, HeroIndex 3 plays clip 4 or 5.
        SoundManager.current.PlayDiceVoice((this.HeroIndex - 1) * 2 + Random.Range(0, 2));
        this.UpdateView();
	}

	void OnCloseAnimation() {
		m_bButtonLock = true;
		HScaleAnimation animComponet = m_objPanel.GetComponent<HScaleAnimation>();
		if(animComponet != null) {
			animComponet.ScaleAnimation(1.0f, 1.0f, 0.1f, 0.1f, 0.0f, OnClosePopup);
		} else {
			OnClosePopup();
		}
	}

	void OnClosePopup() {
		SuperView.current.PopPopup(current);
	}

	void UpdateView() {
        this.m_textMessage.text = this.Message;
        // HeroIndex is 1-based, so hero 1 uses m_sprItems[0].
        this.m_imagePopupBG.sprite = this.m_sprItems[this.HeroIndex - 1];
    }

    public override bool OnBtnEscape()
    {
		// Unlike OnBtnBack, escape skips the button lock and can start the close animation while
		// another animation is running.
		OnCloseAnimation();
		return false;
	}

	public void OnBtnBack()
    {
		if(m_bButtonLock)
			return;
		OnCloseAnimation();
	}
}
