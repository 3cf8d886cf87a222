/*
 * Options popup that shows and edits the player's settings: a push-notification toggle, three
 * volume sliders and the player name, plus logout, language choice and external links. Awake
 * caches the shared app data and registers the instance in the static current, and Start fills the
 * widgets from that data. The slider and button handlers write each change to the app data, to
 * persisted key-value storage and, for volumes, to the live audio. Logout runs through two chained
 * alerts: the first signs out of the account type on record, the second resets user and game data
 * and returns to the login view on the main thread.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

// Option
public class UIPopupOption : HPopup
{
	private DataManager.AppData m_appData;
	/// <summary>
	/// Static handle to the live popup; OnDestroy clears it only while it still points at this
	/// instance, so a newer popup's registration is not wiped.
	/// </summary>
	public static UIPopupOption current = null;	public delegate void CallbackFuncBool(bool a_bOK);	public CallbackFuncBool Callback;

	public Button[] Alrambtns;	public Sprite[] BtnImages;	public InputField NameField;
	public Text[] optionTexts;
	public Slider VoiceBar;	public Slider BGMBar;	public Slider FXBar;

	/// <summary>
	/// Account type read at logout time: 1 triggers Google sign-out and 2 Facebook sign-out, and
	/// any other value goes straight to the success alert.
	/// </summary>
	int m_nUserAcntTypeCur;	// logout
	void Awake()
	{
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	void Start()
	{
		OnInit();
	}

	void OnDestroy()
	{
		if( current == this )
			current = null;
	}

	void OnInit()
	{
		SetLocalize();
		UpdateView();
	}

	void OnPopupShow()
	{
		if( SuperView.current.GetCurPopup() == this )
		{
			SetActiveIncludeChildren(true);
		}
	}

	public void OnPopupClosed()
	{
		SuperView.current.PopPopup(current);
		// The typed name is written to game data and saved only here, so an edit persists only
		// when the popup closes through this handler.
		m_appData.game.strPlayerName = NameField.text;
		m_appData.game.SaveData();
	}

	// UpdateView
	void UpdateView()
	{
		// Both buttons read the same PUSH_ON flag, which counts as true when unset: on shows
		// sprites 0 and 3, off shows sprites 1 and 2.
		Alrambtns[0].image.sprite = (DataManager.GetBool("PUSH_ON", true) == true) ? BtnImages[0] : BtnImages[1];
		Alrambtns[1].image.sprite = (DataManager.GetBool("PUSH_ON", true) == true) ? BtnImages[3] : BtnImages[2];
		BGMBar.value = m_appData.option.BGMVolume;
		VoiceBar.value = m_appData.option.VoiceVolume;
		FXBar.value = m_appData.option.EffectVolume;
		NameField.text = m_appData.game.strPlayerName;
	}

	public void OnChangeName()
	{
		// Removes every single and double quote from the typed name; a name without quotes is left
		// as typed.
		if( NameField.text.Contains("'") || NameField.text.Contains("\"") )
		{
			NameField.text = NameField.text.Replace("'", string.Empty);
			NameField.text = NameField.text.Replace("\"", string.Empty);
			return;
		}
	}

	/// <summary>
	/// Each volume setter keeps three places in step: the in-memory option, the persisted float and
	/// the live audio source's volume.
	/// </summary>
	public void SetBGMVolume()
	{
		m_appData.option.BGMVolume = BGMBar.value;
		DataManager.SetFloat("BGM_VALUE", m_appData.option.BGMVolume);
		SoundManager.current.BGM.volume = BGMBar.value;
	}

	public void SetVoiceVolume()
	{
		m_appData.option.VoiceVolume = VoiceBar.value;
		DataManager.SetFloat("VOICE_VALUE", m_appData.option.VoiceVolume);
		SoundManager.current.Voice.volume = VoiceBar.value;
	}

	public void SetFXVolume()
	{
		m_appData.option.EffectVolume = FXBar.value;
		DataManager.SetFloat("EFFECT_VALUE", m_appData.option.EffectVolume);
		SoundManager.current.Effect.volume = FXBar.value;
	}

	public void SetAlram()
	{
		// Flips the stored flag, then passes the new value to the native layer and redraws both
		// buttons from it.
		if( DataManager.GetBool("PUSH_ON", true) == true )
			DataManager.SetBool("PUSH_ON", false);
		else
			DataManager.SetBool("PUSH_ON", true);
		NativeManager.CallSetPushEnable(DataManager.GetBool("PUSH_ON", true));
		UpdateView();
	}

	public void OnBtnCredit()
	{
		SuperView.current.PushCreditPopup();
	}

	public void OnBtnLogout()
	{
		SuperView.current.PushPopupAlert(Language.GetString("OPTION_POPUP_LOGOUT"), OnLogoutPopupResult, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));
	}

	void OnLogoutPopupResult(int a_nResult, object a_objArg)
	{
		// Result 0 is the first button passed to the alert, the OK label; Cancel does nothing.
		if( a_nResult == 0 ) {
			m_nUserAcntTypeCur = m_appData.user.nUserAcntType;

			if( m_nUserAcntTypeCur == 1 )
				NativeManager.CallGoogleLogout(null); // 구글 로그아웃
			else if( m_nUserAcntTypeCur == 2 )
				SocialManager.share().FacebookLogout();
			SuperView.current.PushPopupAlert(Language.GetString("LOGOUT_SUCCESS"), OnUserLogoutResult);
		}
	}

	void OnUserLogoutResult(int a_nResult, object a_objArg)
	{
		if( a_nResult == 0 ) {
			ResetAndPopToIntroView();
		}
	}

	void ResetAndPopToIntroView()
	{
		ResetUserData();
		// User and game data are reset first, then the return to the login view is queued on the
		// main thread.
		HProcManager.RunOnMainThread(SuperView.current.PopToLoginView);
	}

	void ResetUserData()
	{
		m_appData.user.ResetData();
		m_appData.ResetGameData();
	}

	void SetLocalize()
	{
		optionTexts[9].text = m_appData.game.strPlayerName;
		optionTexts[11].text = m_appData.user.nUserNo.ToString();
	}

	public void OnQABtn()
	{
		// Query carries the user number, escaped device ID, OS name, escaped OS info and escaped
		// app version.
		string url = "http://static.studio.example/magicschool/faq.php?id=" + m_appData.user.nUserNo + "&device=" + WWW.EscapeURL(m_appData.device.strDeviceID) + "&osType=" + (DataManager.bIsIOS ? "iOS" : "Android") + "&osVersion=" + WWW.EscapeURL(m_appData.device.strDeviceInfo) + "&gameVersion=" + WWW.EscapeURL(m_appData.appValue.strAppVer);
		Debug.Log("Open URL = " + url);
		Application.OpenURL(url);
	}
	
	public void OnTermBtn()
	{
		Application.OpenURL("http://static.studio.example/magicschool/privacy.php");
	}
	
	public void OnFXSample()
	{
	}
	
	public void OnVoiceSample()
	{
		SoundManager.current.PlayLobbyVoice(-1);
	}

	/// <summary>
	/// The index is persisted and set as the global language index; the share popups use the same
	/// index to pick per-language image names.
	/// </summary>
	public void SelectLanguage(int a_nLanguageIndex)
	{
		DataManager.SetInt("SELECTED_LANGUAGE", a_nLanguageIndex);
		Language.LANGUAGE_TYPE = a_nLanguageIndex;
		AppManager.current.UpdateLanguage();
	}
	

}
