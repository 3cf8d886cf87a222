using System;

/// <summary>
/// One hero's progress: scene reached, love points, outfit and item flags.
/// Travels as the server fields "lp1".."lp5": scene`lovePoint`clothe`item0`item1...
/// </summary>
public class HeroInfo
{
	public int		nHeroNo =		0;		// 1-based
	public int		nScene =		1;		// 1..the hero's nLastScene
	public int		nLovePoint =	0;
	public int		nHeroclothe =	0;		// > 0 while wearing the outfit
	public int[]	nHeroItem =		new int[2];	// flags: 1 owned

	public HeroInfo(int a_nHeroNo)
	{
		nHeroNo = a_nHeroNo;
	}

	public string ToDataString()
	{
		return nScene + "`" + nLovePoint + "`" + nHeroclothe + "`" + string.Join("`", nHeroItem);
	}

	/// <summary>
	/// Reads what ToDataString wrote; missing fields keep their values.
	/// </summary>
	public void FromDataString(string a_strData)
	{
		if(string.IsNullOrEmpty(a_strData))
			return;

		string[] arrData = a_strData.Split('`');
		if(arrData.Length > 0)	nScene = HString.ToAtoi(arrData[0], nScene);
		if(arrData.Length > 1)	nLovePoint = HString.ToAtoi(arrData[1], nLovePoint);
		if(arrData.Length > 2)	nHeroclothe = HString.ToAtoi(arrData[2], nHeroclothe);
		for(int i = 0; i < nHeroItem.Length && i + 3 < arrData.Length; i++)
			nHeroItem[i] = HString.ToAtoi(arrData[i + 3], nHeroItem[i]);
	}
}
