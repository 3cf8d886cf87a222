/*
 * Tweet-compose popup that fills its text from PostText after share-string substitution, localizes
 * and downloads the attached image, and posts the text plus image bytes through the social
 * manager. The download callback keeps the file item and resizes the image on the main thread.
 * Posting is refused while an image URL is set but its bytes have not arrived yet. The post result
 * goes to Callback together with ObjArg, and the popup then closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupPostTwitter : HPopup
{	// Result
	public delegate void CallbackFuncResult(string a_strData, object a_obj);
	
	private DataManager.AppData m_appData;
	public Text m_textTwitterText;
	public Image m_imageUpload;

	public string UploadImageURL = string.Empty;
	public string PostText = string.Empty;

	public object ObjArg;
	public CallbackFuncResult Callback = null;
	
	HDownloadManager.HFileItem m_uploadFileItem = null;

	
	// Awake
	void Awake ()
	{
		m_appData = DataManager.shared().appData;

		InitCanvas ();
	}
	
	// Start
	void Start ()
	{
		OnInit();
	}

	void OnInit()
	{
		SocialManager.share().InitTwitter();
		PostText = m_appData.appValue.ConvertShareReplaceString(PostText);
		m_textTwitterText.text = PostText;

		// Index 0 is the unsuffixed base: any existing suffix is stripped first, then the current
		// language's suffix is added. For example, with language 1 both a.jpg and a_jp.jpg become
		// a_en.jpg.
		string[] strLanguage = { string.Empty, "_en", "_tw", "_jp" };
		for( int i = 1; i < strLanguage.Length; i++ )
			UploadImageURL = UploadImageURL.Replace(strLanguage[i] + ".jpg", ".jpg");
		UploadImageURL = UploadImageURL.Replace(".jpg", strLanguage[Language.LANGUAGE_TYPE] + ".jpg");
	
		if( UploadImageURL.Length > 0 )
			HDownloadManager.DownloadImageFromURL(UploadImageURL, m_imageUpload, OnPostImageDownloadEnd, 0, true);
	}
	
	
	void OnPostImageDownloadEnd(HDownloadManager.HFileItem a_fileItem)
	{
		if( a_fileItem == null || a_fileItem.bytes == null )
			return;
		
		m_uploadFileItem = a_fileItem;
		HProcManager.RunOnMainThread(OnPostImageDownloadEndProc);
	}
	
	void OnPostImageDownloadEndProc()
	{
		if( m_imageUpload != null )
			m_imageUpload.SetNativeSize();
	}
	
	// OnBtnClose
	public void OnBtnClose ()
	{
		SuperView.current.PopPopup(this);
	}

	public void OnBtnPostTwitter ()
	{
		if( UploadImageURL.Length > 0 && m_uploadFileItem == null )
		{
			SuperView.current.PushPopupAlert(Language.GetString("TWITTER_POST_POPUP_WAIT_MESSAGE"));
			return;
		}
		SocialManager.share().TwitterPostStatusUpdate(PostText, m_uploadFileItem == null ? null : m_uploadFileItem.bytes, OnPostTwitterResult);
	}
	
	void OnPostTwitterResult(string a_strData, object a_obj)
	{
		if( Callback != null )
			Callback(a_strData, ObjArg);
		SuperView.current.PopPopup(this);
	}
	
}// end class UIPopupPostTwitter
