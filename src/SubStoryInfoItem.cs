using System;

/// <summary>
/// A side story: its resource number (20000 + hero, 20006 for the story of everyone) and its hero.
/// </summary>
public class SubStoryInfoItem : ResItem
{
	public int nHeroNo =			0;

	public SubStoryInfoItem()
	{
		strResType = "SubStoryInfoItem";
	}

	/// <summary>
	/// Row: resNo`heroNo
	/// </summary>
	public void FromDataString(string a_strData)
	{
		string[] oneDefData = a_strData.Split(new char[] { '`' });
		nResNo = HString.ToAtoi(oneDefData[0]);
		if (oneDefData.Length > 1)
			nHeroNo = HString.ToAtoi(oneDefData[1]);
	}
}
