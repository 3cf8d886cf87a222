using UnityEngine;

/// <summary>
/// Login view: logs a saved user in by itself, otherwise offers guest, Google and Facebook log-ins.
/// A successful log-in moves on to the update (download) view.
/// </summary>
public class UILogin : HView
{
	public static UILogin current = null;
	private DataManager.AppData m_appData;

	void Awake() {
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	void Start() {
		if(!DataManager.GetBool("IS_TERM_AGREE", false))
			SuperView.current.PushTermPopup();
		// A saved user (number and account id) is logged in without a button.
		if(m_appData.user.nUserNo > 0 && m_appData.user.strUserAcntID.Length > 0)
			AppManager.current.TryAutoLogin(OnLoginResult);
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}

	public void OnBtnGuestLogin() {
		AppManager.current.TryGuestLogin(OnLoginResult);
	}

	public void OnBtnGoogleLogin() {
		AppManager.current.TryGoogleLogin(OnLoginResult);
	}

	public void OnBtnFacebookLogin() {
		AppManager.current.TryFacebookLogin(OnLoginResult);
	}

	void OnLoginResult(bool a_bResult) {
		if(a_bResult) {
			SuperView.current.PushUpdateView();
			SuperView.current.PopView(this);
		} else {
			SuperView.current.PushPopupAlert(Language.GetString("CHECK_INTERNET"), null, "확인");
		}
	}
}
