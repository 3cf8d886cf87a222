using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A string with the game's XML-like tag parsing (`<tag>text</tag>`) and tolerant number helpers.
/// </summary>
public class HString
{
	private string		m_strData =		string.Empty;

	public HString(string a_strData)
	{
		m_strData = a_strData ?? string.Empty;
	}

	public override string ToString()
	{
		return m_strData;
	}

	#region Xml
	/// <summary>
	/// Text between the first <tag> found in [start, end) and the next </tag> before end; end -1 means
	/// the end of the text. Returns a_strDefault when the tag is absent.
	/// </summary>
	public static HString ParsingXml(string a_strSrc, string a_strTag, int a_nStart, int a_nEnd, string a_strDefault)
	{
		int nNext;
		string strValue = FindNode(a_strSrc, a_strTag, a_nStart, a_nEnd, out nNext);
		return new HString(strValue ?? a_strDefault);
	}

	public static HString ParsingXml(string a_strSrc, string a_strTag)
	{
		return ParsingXml(a_strSrc, a_strTag, 0, -1, string.Empty);
	}

	public HString ParsingXml(string a_strTag, int a_nStart, int a_nEnd, string a_strDefault)
	{
		return ParsingXml(m_strData, a_strTag, a_nStart, a_nEnd, a_strDefault);
	}

	public HString ParsingXml(string a_strTag)
	{
		return ParsingXml(m_strData, a_strTag, 0, -1, string.Empty);
	}

	/// <summary>
	/// The text of every <tag>...</tag> in [start, end), in order.
	/// </summary>
	public static List<HString> ParsingXmlAllNodes(string a_strSrc, string a_strTag, int a_nStart, int a_nEnd)
	{
		List<HString> ltNodes = new List<HString>();
		int nPos = a_nStart;
		while(true)
		{
			int nNext;
			string strValue = FindNode(a_strSrc, a_strTag, nPos, a_nEnd, out nNext);
			if(strValue == null)
				break;
			ltNodes.Add(new HString(strValue));
			nPos = nNext;
		}
		return ltNodes;
	}

	public static List<HString> ParsingXmlAllNodes(string a_strSrc, string a_strTag)
	{
		return ParsingXmlAllNodes(a_strSrc, a_strTag, 0, -1);
	}

	public List<HString> ParsingXmlAllNodes(string a_strTag, int a_nStart, int a_nEnd)
	{
		return ParsingXmlAllNodes(m_strData, a_strTag, a_nStart, a_nEnd);
	}

	public List<HString> ParsingXmlAllNodes(string a_strTag)
	{
		return ParsingXmlAllNodes(m_strData, a_strTag, 0, -1);
	}

	/// <summary>
	/// Inner text of the first node, or null; a_nNext is the index just after its closing tag.
	/// </summary>
	private static string FindNode(string a_strSrc, string a_strTag, int a_nStart, int a_nEnd, out int a_nNext)
	{
		a_nNext = -1;
		if(a_strSrc == null || string.IsNullOrEmpty(a_strTag))
			return null;

		int nEnd = (a_nEnd < 0 || a_nEnd > a_strSrc.Length) ? a_strSrc.Length : a_nEnd;
		int nStart = a_nStart < 0 ? 0 : a_nStart;
		if(nStart >= nEnd)
			return null;

		string strOpen = "<" + a_strTag + ">";
		string strClose = "</" + a_strTag + ">";

		int nOpen = a_strSrc.IndexOf(strOpen, nStart, nEnd - nStart, StringComparison.Ordinal);
		if(nOpen < 0)
			return null;

		int nValueStart = nOpen + strOpen.Length;
		int nClose = a_strSrc.IndexOf(strClose, nValueStart, nEnd - nValueStart, StringComparison.Ordinal);
		if(nClose < 0)
			return null;

		a_nNext = nClose + strClose.Length;
		return a_strSrc.Substring(nValueStart, nClose - nValueStart);
	}
	#endregion

	#region Numbers
	public int ToAtoi()
	{
		return ToAtoi(m_strData, 0);
	}

	public int ToAtoi(int a_nDefault)
	{
		return ToAtoi(m_strData, a_nDefault);
	}

	public static int ToAtoi(string a_strData)
	{
		return ToAtoi(a_strData, 0);
	}

	/// <summary>
	/// Like C's atoi: leading spaces, an optional sign and the digits that follow ("12abc" gives 12).
	/// No digits, or a value out of range, gives a_nDefault.
	/// </summary>
	public static int ToAtoi(string a_strData, int a_nDefault)
	{
		long lValue = ToAtol(a_strData, a_nDefault);
		if(lValue < int.MinValue || lValue > int.MaxValue)
			return a_nDefault;
		return (int)lValue;
	}

	public static long ToAtol(string a_strData, long a_lDefault)
	{
		if(a_strData == null)
			return a_lDefault;

		string strData = a_strData.Trim();
		int nLen = 0;
		if(nLen < strData.Length && (strData[nLen] == '-' || strData[nLen] == '+'))
			nLen++;
		int nDigitStart = nLen;
		while(nLen < strData.Length && strData[nLen] >= '0' && strData[nLen] <= '9')
			nLen++;
		if(nLen == nDigitStart)
			return a_lDefault;

		long lValue;
		if(long.TryParse(strData.Substring(0, nLen), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out lValue))
			return lValue;
		return a_lDefault;
	}

	public static float ToAtof(string a_strData)
	{
		return ToAtof(a_strData, 0.0f);
	}

	public static float ToAtof(string a_strData, float a_fDefault)
	{
		if(a_strData == null)
			return a_fDefault;

		float fValue;
		if(float.TryParse(a_strData.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
			return fValue;
		return a_fDefault;
	}

	public static string ToItoa(int a_nValue)
	{
		return a_nValue.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Thousands separators: 1000 gives "1,000".
	/// </summary>
	public static string ToMoneyString(int a_nValue)
	{
		return a_nValue.ToString("#,0", CultureInfo.InvariantCulture);
	}
	#endregion
}
