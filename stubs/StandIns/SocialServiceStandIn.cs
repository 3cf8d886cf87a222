// Stand-in for the social services behind the game's SocialManager (the Facebook and Twitter SDKs: sign-in, feed share,
// status post). Each request is logged ("[social] ...") and kept in Requests; the answer XML comes on the next frame:
// <rc>1</rc> (with <userid> for a login), or <rc>0</rc> when Refuse is set.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SocialServiceStandIn
{
	public const string DEFAULT_USER_ID = "100000000000001";

	// Settings a test may change (Reset restores them).
	public static string UserId = DEFAULT_USER_ID;
	public static bool Refuse = false;

	/// <summary>Every request, "Name" or "Name arg", in order.</summary>
	public static List<string> Requests = new List<string>();

	public static void InitFacebook()
	{
		Log("InitFacebook");
	}

	public static void InitTwitter()
	{
		Log("InitTwitter");
	}

	public static void FacebookLogin(Action<string> a_cb)
	{
		Log("FacebookLogin");
		bool bRefuse = Refuse;
		string strUserId = UserId;
		Answer(a_cb, () =>
		{
			if (bRefuse)
				return "<rc>0</rc>";
			return "<rc>1</rc><userid>" + strUserId + "</userid>";
		});
	}

	public static void FacebookLogout()
	{
		Log("FacebookLogout");
	}

	public static void FacebookFeedShare(string a_strParams, Action<string> a_cb)
	{
		Log("FacebookFeedShare " + a_strParams);
		bool bRefuse = Refuse;
		Answer(a_cb, () => bRefuse ? "<rc>0</rc>" : "<rc>1</rc>");
	}

	public static void TwitterPostStatusUpdate(string a_strText, byte[] a_arrImage, Action<string> a_cb)
	{
		Log("TwitterPostStatusUpdate " + a_strText + " image=" + ((a_arrImage != null) ? a_arrImage.Length : 0));
		bool bRefuse = Refuse;
		Answer(a_cb, () => bRefuse ? "<rc>0</rc>" : "<rc>1</rc>");
	}

	public static void Reset()
	{
		UserId = DEFAULT_USER_ID;
		Refuse = false;
		Requests.Clear();
	}

	static void Log(string a_strRequest)
	{
		Requests.Add(a_strRequest);
		Debug.Log("[social] " + a_strRequest);
	}

	static void Answer(Action<string> a_cb, Func<string> a_answer)
	{
		StandInPump.Post(() =>
		{
			string strResult = a_answer();
			if (a_cb != null)
				a_cb(strResult);
		});
	}
}
