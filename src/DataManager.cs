using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The root of the app's data (shared().appData) and a small facade over PlayerPrefs.
/// </summary>
public class DataManager
{
	private static DataManager		m_instance =		null;

	public AppData					appData;

	public static bool				bIsAndroid =		Application.platform == RuntimePlatform.Android;
	public static bool				bIsIOS =			Application.platform == RuntimePlatform.IPhonePlayer;
	/// <summary>Platform code sent to the servers: 0 Android, 1 iOS, 2 other.</summary>
	public static int				nSystemType =		bIsAndroid ? 0 : (bIsIOS ? 1 : 2);
	/// <summary>CanvasScaler width/height match, set by SuperView.GetScreenScale.</summary>
	public static float				fCanvasMatch =		0.0f;

	private static AudioClip		m_clipButtonSound =	null;
	private static bool				m_bButtonSoundLoaded =	false;

	public static DataManager shared()
	{
		if(m_instance == null)
		{
			m_instance = new DataManager();
			m_instance.appData = new AppData();
			// Built after the singleton is set, so parts that reach DataManager.shared() while
			// being made find it instead of making a second one.
			m_instance.appData.Build();
		}
		return m_instance;
	}

	/// <summary>
	/// The app data: its parts are made once, and LoadData restores what was saved.
	/// </summary>
	public class AppData
	{
		public AppValues		appValue;
		public ServerData		server;
		public ResManager		resManager;
		public DBItem			dbItem;
		public UserData			user;
		public SaveDataItem		game;
		public OptionData		option;
		public DeviceData		device;
		public TmpData			tmp;

		internal void Build()
		{
			appValue = new AppValues();
			server = new ServerData();
			server.SetAppData(this);
			resManager = ResManager.shared();
			dbItem = new DBItem();
			user = new UserData();
			game = new SaveDataItem();
			option = new OptionData();
			device = new DeviceData();
			tmp = new TmpData();
		}

		/// <summary>
		/// Restores the saved user, game progress and options.
		/// </summary>
		public void LoadData()
		{
			user.LoadData();
			game.LoadData();
			option.LoadData();
		}

		/// <summary>
		/// Starts a fresh game save (after logout) and keeps it.
		/// </summary>
		public void ResetGameData()
		{
			game = new SaveDataItem();
			game.SaveData(false);
		}
	}

	#region PlayerPrefs
	public static string GetString(string a_strKey, string a_strDefault = "")
	{
		return PlayerPrefs.GetString(a_strKey, a_strDefault);
	}

	public static void SetString(string a_strKey, string a_strValue)
	{
		PlayerPrefs.SetString(a_strKey, a_strValue);
		PlayerPrefs.Save();
	}

	public static int GetInt(string a_strKey, int a_nDefault)
	{
		return PlayerPrefs.GetInt(a_strKey, a_nDefault);
	}

	public static void SetInt(string a_strKey, int a_nValue)
	{
		PlayerPrefs.SetInt(a_strKey, a_nValue);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Bools are kept as ints (1 true, 0 false).
	/// </summary>
	public static bool GetBool(string a_strKey, bool a_bDefault = false)
	{
		return PlayerPrefs.GetInt(a_strKey, a_bDefault ? 1 : 0) != 0;
	}

	public static void SetBool(string a_strKey, bool a_bValue)
	{
		PlayerPrefs.SetInt(a_strKey, a_bValue ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static void SetFloat(string a_strKey, float a_fValue)
	{
		PlayerPrefs.SetFloat(a_strKey, a_fValue);
		PlayerPrefs.Save();
	}
	#endregion

	/// <summary>
	/// The default click sound of buttons, loaded once from Resources/Sound/button.
	/// </summary>
	public static AudioClip GetDefaultButtonSound()
	{
		if(!m_bButtonSoundLoaded)
		{
			m_bButtonSoundLoaded = true;
			m_clipButtonSound = Resources.Load("Sound/button", typeof(AudioClip)) as AudioClip;
		}
		return m_clipButtonSound;
	}

	public static void ReportStatistics(string a_strName, int a_nInc = 1, string a_strType = "")
	{
		shared().appData.server.ReportStatistics(a_strName, a_nInc, a_strType);
	}

	public static void ReportRenletoStatistics(string a_strName, int a_nInc = 1, string a_strType = "")
	{
		shared().appData.server.ReportRenletoStatistics(a_strName, a_nInc, a_strType);
	}
}
