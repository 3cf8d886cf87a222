using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The story progress save: the selected hero, each hero's progress, the player's attraction,
/// name and outfit. Kept in PlayerPrefs ("GAME_DATA") in the server's own fields
/// (<cn>, <extra>, <lp1>..<lp5>) and, on request, reported with ServerData.ReportGameData.
/// </summary>
public class SaveDataItem
{
	private const int			HERO_COUNT =		5;
	/// <summary>Points that make 100% (attraction and love points alike).</summary>
	private const int			FULL_POINT =		100;

	public HeroInfo[]			HeroInfos =			new HeroInfo[HERO_COUNT];	// index hero-1
	public int					nHeroIndex =		0;							// 1-based, 0 for none
	public int[]				nPlayerItem =		new int[1];					// [0]: worn outfit item (30001..31005), 0 none
	public string				strPlayerName =		string.Empty;
	public bool					isReplay =			false;
	public SubStoryInfoItem		subStoryItem =		null;						// set: a side story is played with this data

	private int					m_nAttractionPoint =	0;

	public SaveDataItem()
	{
		for(int i = 0; i < HeroInfos.Length; i++)
			HeroInfos[i] = new HeroInfo(i + 1);
	}

	#region Points
	/// <summary>
	/// The player's attraction in points; a_bPercent gives it as a percentage of FULL_POINT (0..100).
	/// </summary>
	public int GetAtrractionPoint(bool a_bPercent = false)
	{
		return a_bPercent ? ToPercent(m_nAttractionPoint) : m_nAttractionPoint;
	}

	public void SetAtrractionPoint(int a_nPoint)
	{
		m_nAttractionPoint = a_nPoint;
	}

	/// <summary>
	/// Hero a_nHeroNo's (1-based) love points; a_bPercent gives them as a percentage of FULL_POINT
	/// (0..100), the scale of HeroInfoItem.nHappyEndPoint. 0 for a hero number out of range.
	/// </summary>
	public int GetLovePoint(int a_nHeroNo, bool a_bPercent = false)
	{
		if(a_nHeroNo < 1 || a_nHeroNo > HeroInfos.Length)
			return 0;
		int nPoint = HeroInfos[a_nHeroNo - 1].nLovePoint;
		return a_bPercent ? ToPercent(nPoint) : nPoint;
	}

	public void SetLovePoint(int a_nHeroNo, int a_nPoint)
	{
		if(a_nHeroNo < 1 || a_nHeroNo > HeroInfos.Length)
			return;
		HeroInfos[a_nHeroNo - 1].nLovePoint = a_nPoint;
	}

	private static int ToPercent(int a_nPoint)
	{
		int nPercent = a_nPoint * 100 / FULL_POINT;
		return nPercent < 0 ? 0 : (nPercent > 100 ? 100 : nPercent);
	}
	#endregion

	#region Data strings
	/// <summary>
	/// The "extra" blob: attraction`name`outfit items (comma separated); the name is URL-escaped so
	/// that it holds no separator or tag.
	/// </summary>
	public string ToDataString()
	{
		return m_nAttractionPoint + "`" + Uri.EscapeDataString(strPlayerName ?? string.Empty) + "`" + string.Join(",", nPlayerItem);
	}

	/// <summary>
	/// Reads what ToDataString wrote; missing fields keep their values.
	/// </summary>
	public void LoadFromDataString(string a_strData)
	{
		if(string.IsNullOrEmpty(a_strData))
			return;

		string[] arrData = a_strData.Split('`');
		if(arrData.Length > 0)	m_nAttractionPoint = HString.ToAtoi(arrData[0], m_nAttractionPoint);
		if(arrData.Length > 1)	strPlayerName = Uri.UnescapeDataString(arrData[1]);
		if(arrData.Length > 2 && arrData[2].Length > 0)
		{
			string[] arrItems = arrData[2].Split(',');
			int[] arrPlayerItem = new int[Math.Max(arrItems.Length, nPlayerItem.Length)];
			for(int i = 0; i < arrItems.Length; i++)
				arrPlayerItem[i] = HString.ToAtoi(arrItems[i], 0);
			nPlayerItem = arrPlayerItem;
		}
	}

	/// <summary>
	/// The whole save: the selected hero, the extra blob and each hero, in the server's field names.
	/// </summary>
	private string ToSaveString()
	{
		string strData = "<cn>" + nHeroIndex + "</cn><extra>" + ToDataString() + "</extra>";
		for(int i = 0; i < HeroInfos.Length; i++)
			strData += "<lp" + (i + 1) + ">" + HeroInfos[i].ToDataString() + "</lp" + (i + 1) + ">";
		return strData;
	}

	/// <summary>
	/// Reads what ToSaveString wrote.
	/// </summary>
	private void FromSaveString(string a_strData)
	{
		HString data = new HString(a_strData);
		nHeroIndex = data.ParsingXml("cn").ToAtoi(nHeroIndex);
		LoadFromDataString(data.ParsingXml("extra").ToString());
		for(int i = 0; i < HeroInfos.Length; i++)
			HeroInfos[i].FromDataString(data.ParsingXml("lp" + (i + 1)).ToString());
	}
	#endregion

	#region Save
	/// <summary>
	/// Keeps the save on this device and, when a_bReport is true, reports it to the server for the
	/// logged-in user. A side story's data (subStoryItem set) is not the save and is not kept.
	/// </summary>
	public void SaveData(bool a_bReport = true)
	{
		if(subStoryItem != null)
			return;

		DataManager.SetString("GAME_DATA", ToSaveString());

		if(a_bReport)
		{
			DataManager.AppData appData = DataManager.shared().appData;
			if(appData.user.nUserNo > 0)
				appData.server.ReportGameData(appData.user.nUserNo);
		}
	}

	/// <summary>
	/// Restores the save kept on this device, if any.
	/// </summary>
	public void LoadData()
	{
		string strData = DataManager.GetString("GAME_DATA", string.Empty);
		if(strData.Length > 0)
			FromSaveString(strData);
	}
	#endregion
}
