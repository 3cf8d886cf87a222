using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using GameServer;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Test helper: every test starts from a clean process state, its own data folder, the server stand-in
// in process and the scene built by the start's set-up, as the program itself would run.
public static class TestGame
{
	public static ServerStandIn Server;
	static Dictionary<FieldInfo, object> s_dicInitialStatics;

	// Clears what a previous test left: the engine, the stand-ins' settings and the game's statics.
	public static void Fresh(bool a_bServer = true, bool a_bScene = true, string a_strFolder = null)
	{
		if (s_dicInitialStatics == null)
			s_dicInitialStatics = SnapshotStatics();
		if (Server != null) { Server.Stop(); Server = null; }
		EngineHost.DataFolder = a_strFolder ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(EngineHost.DataFolder);
		EngineHost.Reset();
		RestoreStatics();
		foreach (Type type in typeof(EngineHost).Assembly.GetTypes())
		{
			MethodInfo reset = type.GetMethod("Reset", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
			if (reset != null && type != typeof(EngineHost)) reset.Invoke(null, null);
		}
		if (a_bServer)
		{
			Server = ServerStandIn.Start(0);
			EngineHost.ServerUrl = Server.Url;
		}
		else
			EngineHost.ServerUrl = "http://127.0.0.1:1";
		if (a_bScene)
			SceneSetup.Build();
	}

	// A restart of the game on the same data folder and server.
	public static void Restart()
	{
		ServerStandIn server = Server;
		Server = null;
		string strFolder = EngineHost.DataFolder;
		EngineHost.Reset();
		RestoreStatics();
		EngineHost.DataFolder = strFolder;
		Server = server;
		EngineHost.ServerUrl = server.Url;
		SceneSetup.Build();
	}

	// The launch up to the login view and its guest (or Google) log-in button, on to the update view.
	public static void LogIn(bool a_bGoogle = false)
	{
		Assert(RunUntil(() => UILogin.current != null), "launch");
		if (a_bGoogle)
			UILogin.current.OnBtnGoogleLogin();
		else
			UILogin.current.OnBtnGuestLogin();
		Assert(RunUntil(() => UIUpdate.current != null), "log-in");
	}

	// Logged in, the update view's download run to the main view; its alert and the attendance popup closed.
	public static void StartLoggedIn(bool a_bGoogle = false)
	{
		Fresh();
		LogIn(a_bGoogle);
		// Long in game time: a frame waits only 5 ms for the server, and the machine may be busy.
		Assert(RunUntil(() => UIMain.current != null && UIUpdate.current == null, 120f), "update");
		RunFrames(3);
		SuperView.current.PopPopupAll();
	}

	// The message of the alert on top, or null when the top popup is not an alert.
	public static string Alert()
	{
		UIPopupAlert2 alert = SuperView.current.GetCurPopup() as UIPopupAlert2;
		return alert != null ? alert.AlertMessage : null;
	}

	// The navigator's loading overlay, its child "PopupLoading", is showing.
	public static bool Loading()
	{
		Transform tranLoading = SuperView.current.transform.Find("PopupLoading");
		return tranLoading != null && tranLoading.gameObject.activeInHierarchy;
	}

	static void Assert(bool a_bDone, string a_strWhat)
	{
		if (!a_bDone) throw new Exception("TestGame: " + a_strWhat + " did not finish");
	}

	public static bool RunUntil(Func<bool> a_funcDone, float a_fSeconds = 20f)
	{
		return EngineHost.RunUntil(a_funcDone, a_fSeconds);
	}

	public static void RunFrames(int a_nCount)
	{
		for (int i = 0; i < a_nCount; i++)
			EngineHost.RunFrame();
	}

	static IEnumerable<FieldInfo> GameStatics()
	{
		foreach (Type type in typeof(AppManager).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition) continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsLiteral && !field.IsInitOnly) yield return field;
		}
	}

	static Dictionary<FieldInfo, object> SnapshotStatics()
	{
		Dictionary<FieldInfo, object> dic = new Dictionary<FieldInfo, object>();
		foreach (FieldInfo field in GameStatics())
		{
			object value = field.GetValue(null);
			dic[field] = value is Array ? ((Array)value).Clone() : value;
		}
		return dic;
	}

	// Every static field goes back to its first value; collections start empty again.
	static void RestoreStatics()
	{
		foreach (KeyValuePair<FieldInfo, object> pair in s_dicInitialStatics)
		{
			object value = pair.Value;
			if (value is Array)
				value = ((Array)value).Clone();
			else if (value is ICollection)
				value = Activator.CreateInstance(value.GetType());
			pair.Key.SetValue(null, value);
		}
	}
}
