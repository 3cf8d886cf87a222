/// <summary>
/// One line of a scene script, read from a StorydataItem row of the resource table:
/// heroNo`sceneNo`lineNum`talkType`dialogActor`dialogFace`actors`faces`select`devComment
/// (actors and faces comma separated, of the same count).
/// </summary>
public class StorydataItem
{
	public int nHeroNo = 0;
	public int nScene = 0;
	public int nLineNum = 0;
	public int nTalkType = 0;
	public int nDiologActor = 0;
	public int nDiologFace = 0;
	/// <summary>
	/// Both start as empty arrays, not null; FromDataString only ever replaces them with ToIntArray
	/// results.
	/// </summary>
	public int[] nActor = new int[0];
	public int[] nFace = new int[0];
	public string strSelect = string.Empty;
	public string strDevComment = string.Empty;

	/// <summary>
	/// Fields 0 to 5 are indexed without a length check, so a row with fewer than six
	/// backtick-separated fields throws; fields 6 to 9 fall back to empty.
	/// </summary>
	public void FromDataString(string a_strData) {
		string[] arrData = a_strData.Split('`');
		nHeroNo = HString.ToAtoi(arrData[0]);
		nScene = HString.ToAtoi(arrData[1]);
		nLineNum = HString.ToAtoi(arrData[2]);
		nTalkType = HString.ToAtoi(arrData[3]);
		nDiologActor = HString.ToAtoi(arrData[4]);
		nDiologFace = HString.ToAtoi(arrData[5]);
		nActor = ToIntArray(arrData.Length > 6 ? arrData[6] : string.Empty);
		nFace = ToIntArray(arrData.Length > 7 ? arrData[7] : string.Empty);
		strSelect = arrData.Length > 8 ? arrData[8] : string.Empty;
		strDevComment = arrData.Length > 9 ? arrData[9] : string.Empty;
	}

	static int[] ToIntArray(string a_strList) {
		// Without this check, Split on an empty string would return one empty element and give a
		// one-entry array. A field "3,7" gives [3, 7].
		if(a_strList.Length < 1)
			return new int[0];
		string[] arrList = a_strList.Split(',');
		int[] arrInt = new int[arrList.Length];
		for(int i = 0; i < arrList.Length; i++)
			arrInt[i] = HString.ToAtoi(arrList[i]);
		return arrInt;
	}
}
