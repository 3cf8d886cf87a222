/*
 * Shows a localized download message. Its OK button reports 0 through Callback before popping the
 * popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPopupDownload : HPopup
{
	public delegate void CallbackFuncInt(int a_nResult);
	public static UIPopupDownload current = null;
	public CallbackFuncInt Callback;
	public Text m_textMessage;

    void Awake()
    {
		current = this;
		InitCanvas();    
	}

    // Use this for initialization
    void Start ()
    {
		OnInit();
    }

	void OnDestroy() {
		if(current == this)
			current = null;
	}
	
	void OnInit() {
		m_textMessage.text = Language.GetString("DOWNLOAD_POPUP_MESSAGE");
    }

    public void OnBtnOK()
    {
		// The callback runs while the popup is still on the stack, and the pop follows it.
		if(Callback != null)
			Callback(0);
		SuperView.current.PopPopup(current);
    }
}
