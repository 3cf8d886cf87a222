/*
 * Shows a message popup with a one-button or two-button layout, chosen by whether ButtonTextCancel
 * is empty, and reports which button closed it. Start fills the view and scales m_objPanel open,
 * with buttons locked until that ends. Each button stores a result code and scales the panel shut.
 * The popup is then popped and Callback gets the code with ObjArg.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPopupAlert2 : HPopup
{
	/// <summary>
	/// Receives the result code: 0 for OK, 1 for Cancel, and -1 for close or the escape key, along
	/// with the caller's ObjArg.
	/// </summary>
	public delegate void CallbackFunc(int a_nButtonIndex, object a_objArg);
	public Text m_textMessage;
	public Text m_textOK;
	public Text m_textCancel;
	public Text m_textOne;
	/// <summary>
	/// Index 0 is the layout shown when ButtonTextCancel is empty, index 1 the layout shown when it
	/// has text, so this array needs at least two entries.
	/// </summary>
	public GameObject[] m_objType;
	public string ButtonTextOK = "확인";
	public string ButtonTextCancel = string.Empty;
	public string AlertMessage = string.Empty;
	public CallbackFunc Callback;
	public object ObjArg;
	private DataManager.AppData m_appData;
	public static bool DEBUG_MODE = false;
	public GameObject m_objPanel = null;
	/// <summary>
	/// True while the open or close scale animation runs, so a tap during either animation is
	/// ignored instead of starting a second close.
	/// </summary>
	private bool m_bButtonLock = false;
	private int m_nResultArg = 0;

    void Awake()
    {
		m_appData = DataManager.shared().appData;
		InitCanvas();    
	}

    // Use this for initialization
    void Start ()
    {
		OnInit();
    }

	void OnInit() {
		UpdateView();
		OnShowAnimation();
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
		UpdateView();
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
		// The popup is popped before Callback runs, so the callback can push another popup on top
		// without this one still being on the stack.
		SuperView.current.PopPopup(this);
		if(Callback != null)
			Callback(m_nResultArg, ObjArg);
	}

	void UpdateView() {
		m_textMessage.text = AlertMessage;

		// For example, ButtonTextCancel "" shows m_objType[0] only, while any non-empty cancel
		// text shows m_objType[1] only.
		if(ButtonTextCancel.Length > 0) {
			m_objType[0].SetActive(false);
			m_objType[1].SetActive(true);
		} else {
			m_objType[0].SetActive(true);
			m_objType[1].SetActive(false);
		}
	}

	public override bool OnBtnEscape() {
		OnBtnClose();
		// Escape goes through OnBtnClose, so it obeys the button lock and reports -1.
		return false;
	}

	public void OnBtnClose()
    {
		if(m_bButtonLock)
			return;

		m_nResultArg = -1;
		OnCloseAnimation();

	}

    public void OnBtnOK()
    {
		if(m_bButtonLock)
			return;

		m_nResultArg = 0;
		OnCloseAnimation();
    }

    public void OnBtnCancel()
    {
		if(m_bButtonLock)
			return;

		m_nResultArg = 1;
		OnCloseAnimation();
	}
}
