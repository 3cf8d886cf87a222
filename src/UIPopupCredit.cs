/*
 * Shows a credits screen whose title is set from the localized "CREDIT_TEXT" string. The back
 * button pops it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPopupCredit : HPopup
{
	public delegate void CallbackFuncBool(bool a_bOK);
	public static UIPopupCredit current = null;
	public CallbackFuncBool Callback;
	public Text m_textTitle;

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

	/// <summary>
	/// current is cleared only if it still points at this instance, so a newer popup that replaced
	/// it stays registered.
	/// </summary>
	void OnDestroy() {
		if(current == this)
			current = null;
	}
	
	void OnInit() {
		SetLocalize();
    }

	void UpdateView() {
	}

    public void OnBtnBack()
    {
		SuperView.current.PopPopup(current, true);
    }
    
	void SetLocalize() {
		m_textTitle.text = Language.GetString("CREDIT_TEXT");
	}
}
