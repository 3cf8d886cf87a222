using System;

/// <summary>
/// Facebook/Twitter wrapper: hands each request to the social service (SocialServiceStandIn here) and calls back with
/// its result XML: "<rc>1</rc>" on success (a login adds "<userid>"), "<rc>0</rc>" when refused.
/// </summary>
public class SocialManager
{
	public delegate void CallbackFuncResult(string a_strData, object a_obj);

	private static SocialManager m_instance = null;

	public static void Init()
	{
		share();
	}

	public static SocialManager share()
	{
		if (m_instance == null)
		{
			m_instance = new SocialManager();
			SocialServiceStandIn.InitFacebook();
		}

		return m_instance;
	}

	public void InitTwitter()
	{
		SocialServiceStandIn.InitTwitter();
	}

	public void FacebookLogin(CallbackFuncResult a_cb)
	{
		SocialServiceStandIn.FacebookLogin(ToResult(a_cb));
	}

	public void FacebookLogout()
	{
		SocialServiceStandIn.FacebookLogout();
	}

	/// <summary>a_strParams: &lt;url&gt;&lt;title&gt;&lt;capt&gt;&lt;desc&gt;&lt;imgurl&gt;.</summary>
	public void FacebookFeedShare(string a_strParams, CallbackFuncResult a_cb)
	{
		SocialServiceStandIn.FacebookFeedShare(a_strParams, ToResult(a_cb));
	}

	public void TwitterPostStatusUpdate(string a_strText, byte[] a_arrImage, CallbackFuncResult a_cb)
	{
		SocialServiceStandIn.TwitterPostStatusUpdate(a_strText, a_arrImage, ToResult(a_cb));
	}

	private static Action<string> ToResult(CallbackFuncResult a_cb)
	{
		if (a_cb == null)	return null;
		return (string a_strData) => a_cb(a_strData, null);
	}
}
