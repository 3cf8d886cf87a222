/*
 * Holds one hero's episode text line, its type and its voice resource name, parsed from a
 * backtick-separated record.
 */
using System;
using UnityEngine;

public class EpisodeTextItem : ResItem
{
    public int nEpisodeTextItemNo =     0;
    public int nHeroNo =                0;    
    public int nType =                  0;
    public string strText =             string.Empty;
    public string strVoiceResName =     string.Empty;
    
    public EpisodeTextItem()
    {
        strResType = "EpisodeTextItem";
    }
    
    public void FromDataString(string a_strData)
    {
        string[] oneDefData = a_strData.Split(new char[] { '`' });
        // Records with fewer than six fields leave all values unchanged; field 4 is the text and
        // field 5 the voice resource name.
        if (oneDefData.Length >= 6)
        {
            nResNo = HString.ToAtoi(oneDefData[0]);
            nEpisodeTextItemNo = HString.ToAtoi(oneDefData[1]);
            nHeroNo = HString.ToAtoi(oneDefData[2]);
            nType = HString.ToAtoi(oneDefData[3]);
            strText = oneDefData[4];
            strVoiceResName = oneDefData[5];
        }
    }
}
