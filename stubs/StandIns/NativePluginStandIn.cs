// Stand-in for the phone's native plugin (com.common.appdata.AppDataManager), reached through AndroidJavaClass.CallStatic:
// it answers the way the phone would, with GameObject.Find("NativeManager").SendMessage(...) on the next frame.
// The store answers unpaid and the offer walls grant nothing unless a test's own call says otherwise.
// Also holds StandInPump, the hidden object whose Update delivers the queued answers of every service stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NativePluginStandIn
{
	// The phone's push setting (CallSetPushEnable changes it; Reset restores it).
	public static bool PushEnabled = true;
	/// <summary>When set, the next CallBuyItemIAB is paid (rc 0 with pid, orderid and ptoken); one purchase consumes it.</summary>
	public static bool NextPurchasePaid = false;

	/// <summary>Every call, "Method" or "Method arg", in order.</summary>
	public static List<string> Calls = new List<string>();

	public const string DEFAULT_GOOGLE_EMAIL = "tester@example.com";
	public const string DEFAULT_PUSH_KEY = "test-push-key";
	public const string DEFAULT_PUSH_UUID = "test-uuid-0001";

	const string TARGET_OBJECT = "NativeManager";
	// Google Play billing's "user cancelled" code: AppManager.OnReceiveIAB queues only 0 and 7777.
	const int IAB_RC_USER_CANCELED = 1;

	static int m_nOrderCount = 0;

	public static void CallStatic(string a_strClass, string a_strMethod, object[] a_args)
	{
		string strArg = (a_args != null && a_args.Length > 0 && a_args[0] != null) ? a_args[0].ToString() : null;
		string strCall = (strArg != null) ? a_strMethod + " " + strArg : a_strMethod;
		Calls.Add(strCall);
		Debug.Log("[native] " + strCall);

		switch (a_strMethod)
		{
		case "CallGoogleLogin":
			Send("OnGoogleLoginResult", "<rc>1</rc><email>" + DEFAULT_GOOGLE_EMAIL + "</email>");
			break;
		case "CallGoogleLogout":
			Send("OnGoogleLogoutResult", "<rc>1</rc>");
			break;
		case "CallGoogleWithdraw":
			Send("OnGoogleWithdrawResult", "<rc>1</rc>");
			break;
		case "CallGetPushInfo":
			Send("OnPushInfo", "<enable>" + (PushEnabled ? "Y" : "N") + "</enable><key>" + DEFAULT_PUSH_KEY + "</key><uuid>" + DEFAULT_PUSH_UUID + "</uuid>");
			break;
		case "CallSetPushEnable":
			PushEnabled = (strArg == "Y");
			break;
		case "CallBuyItemIAB":
			Send("OnProcessIABResult", BuyItem(strArg));
			break;
		case "CallNAS":
		case "CallAdPOPcorn":
		case "CallTapjoy":
		case "CallTNK":
			// The offer wall opens over the app and closes again: the app pauses and comes back to the front.
			EngineHost.Pause(true);
			EngineHost.Pause(false);
			break;
		case "CallBackButtonInMain":
			Application.Quit();
			break;
		}
	}

	/// <summary>The offer wall reports a reward: NativeManager.OnReceiveFreeCash gets a_strData as it is
	/// (AppManager queues it and hands it to the server's procFreecharge as "data").</summary>
	public static void GrantFreeCash(string a_strData)
	{
		Send("OnReceiveFreeCash", a_strData);
	}

	/// <summary>The app goes to the background or comes back: the plugin tells NativeManager, as on the phone.</summary>
	public static void AppPaused(bool a_bPause)
	{
		Send(a_bPause ? "OnPause" : "OnResume", string.Empty);
	}

	public static void Reset()
	{
		PushEnabled = true;
		NextPurchasePaid = false;
		Calls.Clear();
		m_nOrderCount = 0;
		StandInPump.Reset();
	}

	static string BuyItem(string a_strPID)
	{
		if (NextPurchasePaid == false)
			return "<rc>" + IAB_RC_USER_CANCELED + "</rc><pid>" + a_strPID + "</pid>";

		NextPurchasePaid = false;
		m_nOrderCount++;
		return "<rc>0</rc><pid>" + a_strPID + "</pid><orderid>GPA.TEST-" + m_nOrderCount + "</orderid><ptoken>test-ptoken-" + m_nOrderCount + "</ptoken>";
	}

	static void Send(string a_strMethod, string a_strArg)
	{
		StandInPump.Post(() =>
		{
			GameObject go = GameObject.Find(TARGET_OBJECT);
			if (go == null)
			{
				Debug.Log("[native] no object " + TARGET_OBJECT + " for " + a_strMethod);
				return;
			}
			go.SendMessage(a_strMethod, a_strArg);
		});
	}
}

/// <summary>
/// Hidden object that runs the service stand-ins' queued answers from its Update, one frame after they were posted
/// (answers posted while it runs wait for the next frame). Made on first use; Post may be called from any thread.
/// </summary>
public class StandInPump : MonoBehaviour
{
	static StandInPump m_pump = null;
	static readonly List<Action> m_ltQueue = new List<Action>();
	static readonly object m_lock = new object();

	public static void Post(Action a_action)
	{
		lock (m_lock)
		{
			m_ltQueue.Add(a_action);
		}

		if (m_pump == null)
		{
			GameObject go = new GameObject();
			go.name = "StandInPump";
			DontDestroyOnLoad(go);
			m_pump = go.AddComponent(typeof(StandInPump)) as StandInPump;
		}
	}

	/// <summary>Drops the answers not yet delivered.</summary>
	public static void Reset()
	{
		lock (m_lock)
		{
			m_ltQueue.Clear();
		}
	}

	void Update()
	{
		Action[] arr;
		lock (m_lock)
		{
			arr = m_ltQueue.ToArray();
			m_ltQueue.Clear();
		}

		// Each answer is its own message: one that throws is logged and the others still run.
		for (int i = 0; i < arr.Length; i++)
		{
			try
			{
				arr[i]();
			}
			catch (Exception e)
			{
				Debug.Log(e);
			}
		}
	}

	void OnDestroy()
	{
		if (m_pump == this)
			m_pump = null;
	}
}
