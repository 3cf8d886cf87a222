using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The logged-in user: account, gold, owned items, received events, mission counts and pages.
/// Filled from the user block of server replies and kept in PlayerPrefs.
/// </summary>
public class UserData
{
	public int						nUserNo =			0;
	public int						nUserGold =			0;
	public int						nUserAcntType =		0;		// 0 guest, 1 Google, 2 Facebook
	public int						nUserGiftCount =	0;
	public int						nUserMSGNo =		0;		// messenger user number
	public int						saveVersion =		0;		// the server's save version of the game data

	public string					strUserAcntID =		string.Empty;
	public string					strUserLoginKey =	string.Empty;
	public string					strUserGiftItems =	string.Empty;

	public bool						bLogin =			false;	// logged in during this run
	public bool						bBannerOff =		false;

	public List<AttendanceItem>		Attlist =			new List<AttendanceItem>();

	private List<int>				m_ltItems =			new List<int>();
	private List<int>				m_ltTempItems =		new List<int>();	// granted here before the server confirms
	private List<int>				m_ltEvents =		new List<int>();
	private List<int>				m_ltPages =			new List<int>();
	private Dictionary<int, int>	m_dicMissions =		new Dictionary<int, int>();

	/// <summary>
	/// Reads the user fields that the reply carries; a tag that is absent keeps its value.
	/// Tags: uno, uid, uat, ulk, ugd (gold), uit (items), uev (events), ums (missions "no:count"),
	/// ups (pages), usv (save version); lists are backtick separated.
	/// </summary>
	public void FromUserDataString(string a_strData)
	{
		string strValue;
		if((strValue = ReadTag(a_strData, "uno")) != null)	nUserNo = HString.ToAtoi(strValue);
		if((strValue = ReadTag(a_strData, "uid")) != null)	strUserAcntID = strValue;
		if((strValue = ReadTag(a_strData, "uat")) != null)	nUserAcntType = HString.ToAtoi(strValue);
		if((strValue = ReadTag(a_strData, "ulk")) != null)	strUserLoginKey = strValue;
		if((strValue = ReadTag(a_strData, "ugd")) != null)	nUserGold = HString.ToAtoi(strValue);
		if((strValue = ReadTag(a_strData, "uit")) != null)	m_ltItems = ToIntList(strValue);
		if((strValue = ReadTag(a_strData, "uev")) != null)	m_ltEvents = ToIntList(strValue);
		if((strValue = ReadTag(a_strData, "ums")) != null)	m_dicMissions = ToMissions(strValue);
		if((strValue = ReadTag(a_strData, "ups")) != null)	m_ltPages = ToIntList(strValue);
		if((strValue = ReadTag(a_strData, "usv")) != null)	saveVersion = HString.ToAtoi(strValue);
	}

	private static string ReadTag(string a_strData, string a_strTag)
	{
		if(a_strData == null || a_strData.IndexOf("<" + a_strTag + ">", StringComparison.Ordinal) < 0 || a_strData.IndexOf("</" + a_strTag + ">", StringComparison.Ordinal) < 0)
			return null;
		return HString.ParsingXml(a_strData, a_strTag, 0, -1, string.Empty).ToString();
	}

	#region Items, events, pages, missions
	public bool HasItem(int a_nItemNo)
	{
		return m_ltItems.Contains(a_nItemNo) || m_ltTempItems.Contains(a_nItemNo);
	}

	/// <summary>
	/// Grants an item here before the server confirms it; a_bSave keeps it at once.
	/// </summary>
	public void AddTemporaryItem(int a_nItemNo, bool a_bSave)
	{
		if(!m_ltTempItems.Contains(a_nItemNo))
			m_ltTempItems.Add(a_nItemNo);
		if(a_bSave)
			SaveData();
	}

	/// <summary>
	/// Whether the event's reward was already received.
	/// </summary>
	public bool HasEvent(int a_nEventNo)
	{
		return m_ltEvents.Contains(a_nEventNo);
	}

	public bool HasPage(int a_nPageNo)
	{
		return m_ltPages.Contains(a_nPageNo);
	}

	/// <summary>
	/// True when the user owns every item of the package's list (item numbers separated by
	/// backticks or commas); an empty list owns nothing.
	/// </summary>
	public bool HasPackageItems(string a_strPkgItems)
	{
		List<int> ltItems = ToIntList((a_strPkgItems ?? string.Empty).Replace(',', '`'));
		if(ltItems.Count < 1)
			return false;
		for(int i = 0; i < ltItems.Count; i++)
		{
			if(!HasItem(ltItems[i]))
				return false;
		}
		return true;
	}

	public void PlusMissionCount(int a_nMissionNo)
	{
		m_dicMissions[a_nMissionNo] = GetMissionCount(a_nMissionNo) + 1;
		SaveData();
	}

	public int GetMissionCount(int a_nMissionNo)
	{
		int nCount;
		if(m_dicMissions.TryGetValue(a_nMissionNo, out nCount))
			return nCount;
		return 0;
	}
	#endregion

	#region Save
	public void SaveData()
	{
		PlayerPrefs.SetInt("USER_NO", nUserNo);
		PlayerPrefs.SetInt("USER_GOLD", nUserGold);
		PlayerPrefs.SetInt("USER_ACNT_TYPE", nUserAcntType);
		PlayerPrefs.SetInt("USER_MSG_NO", nUserMSGNo);
		PlayerPrefs.SetInt("USER_SAVE_VERSION", saveVersion);
		PlayerPrefs.SetString("USER_ACNT_ID", strUserAcntID ?? string.Empty);
		PlayerPrefs.SetString("USER_LOGIN_KEY", strUserLoginKey ?? string.Empty);
		PlayerPrefs.SetString("USER_ITEMS", ToListString(m_ltItems));
		PlayerPrefs.SetString("USER_TEMP_ITEMS", ToListString(m_ltTempItems));
		PlayerPrefs.SetString("USER_EVENTS", ToListString(m_ltEvents));
		PlayerPrefs.SetString("USER_PAGES", ToListString(m_ltPages));
		PlayerPrefs.SetString("USER_MISSIONS", ToMissionsString(m_dicMissions));
		PlayerPrefs.Save();
	}

	public void LoadData()
	{
		nUserNo = PlayerPrefs.GetInt("USER_NO", 0);
		nUserGold = PlayerPrefs.GetInt("USER_GOLD", 0);
		nUserAcntType = PlayerPrefs.GetInt("USER_ACNT_TYPE", 0);
		nUserMSGNo = PlayerPrefs.GetInt("USER_MSG_NO", 0);
		saveVersion = PlayerPrefs.GetInt("USER_SAVE_VERSION", 0);
		strUserAcntID = PlayerPrefs.GetString("USER_ACNT_ID", string.Empty);
		strUserLoginKey = PlayerPrefs.GetString("USER_LOGIN_KEY", string.Empty);
		m_ltItems = ToIntList(PlayerPrefs.GetString("USER_ITEMS", string.Empty));
		m_ltTempItems = ToIntList(PlayerPrefs.GetString("USER_TEMP_ITEMS", string.Empty));
		m_ltEvents = ToIntList(PlayerPrefs.GetString("USER_EVENTS", string.Empty));
		m_ltPages = ToIntList(PlayerPrefs.GetString("USER_PAGES", string.Empty));
		m_dicMissions = ToMissions(PlayerPrefs.GetString("USER_MISSIONS", string.Empty));
	}

	/// <summary>
	/// Clears the user (logout) and keeps the cleared state.
	/// </summary>
	public void ResetData()
	{
		nUserNo = 0;
		nUserGold = 0;
		nUserAcntType = 0;
		nUserGiftCount = 0;
		nUserMSGNo = 0;
		saveVersion = 0;
		strUserAcntID = string.Empty;
		strUserLoginKey = string.Empty;
		strUserGiftItems = string.Empty;
		bLogin = false;
		bBannerOff = false;
		Attlist.Clear();
		m_ltItems.Clear();
		m_ltTempItems.Clear();
		m_ltEvents.Clear();
		m_ltPages.Clear();
		m_dicMissions.Clear();
		SaveData();
	}
	#endregion

	#region Lists
	private static List<int> ToIntList(string a_strData)
	{
		List<int> ltValues = new List<int>();
		string[] arrValues = (a_strData ?? string.Empty).Split('`');
		for(int i = 0; i < arrValues.Length; i++)
		{
			int nValue = HString.ToAtoi(arrValues[i], 0);
			if(nValue != 0 && !ltValues.Contains(nValue))
				ltValues.Add(nValue);
		}
		return ltValues;
	}

	private static string ToListString(List<int> a_ltValues)
	{
		return string.Join("`", a_ltValues);
	}

	private static Dictionary<int, int> ToMissions(string a_strData)
	{
		Dictionary<int, int> dicMissions = new Dictionary<int, int>();
		string[] arrValues = (a_strData ?? string.Empty).Split('`');
		for(int i = 0; i < arrValues.Length; i++)
		{
			string[] arrPair = arrValues[i].Split(':');
			if(arrPair.Length < 2)
				continue;
			int nMissionNo = HString.ToAtoi(arrPair[0], 0);
			if(nMissionNo != 0)
				dicMissions[nMissionNo] = HString.ToAtoi(arrPair[1], 0);
		}
		return dicMissions;
	}

	private static string ToMissionsString(Dictionary<int, int> a_dicMissions)
	{
		List<string> ltPairs = new List<string>();
		foreach(KeyValuePair<int, int> pair in a_dicMissions)
			ltPairs.Add(pair.Key + ":" + pair.Value);
		return string.Join("`", ltPairs);
	}
	#endregion
}
