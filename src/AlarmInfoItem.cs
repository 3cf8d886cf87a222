/*
 * Holds one alarm definition parsed from a backtick-separated record, with its hero's name looked
 * up through the shared resource manager on each read.
 */
using System;
using UnityEngine;

public class AlarmInfoItem : ResItem
{
    public int nAlarmNo =           0;
    public int nHeroNo =            0;    
    public int nPrice =             0;
    public string strName =            string.Empty;
    public string strVoiceResName =    string.Empty;
    
    
    public AlarmInfoItem()
    {
        strResType = "AlarmInfoItem";
    }
    
    /// <summary>
    /// Reads the name from ResManager's hero table by nHeroNo on every access, so it reflects
    /// whatever that table holds at the time.
    /// </summary>
    public string strHeroName
    {
        get
        {
            return ResManager.shared().HeroInfoItems[nHeroNo].strName;
        }
    }
    
    public void FromDataString(string a_strData)
    {
        string[] oneDefData = a_strData.Split(new char[] { '`' });
        // Records with fewer than six fields leave every field at its prior value; fields past the
        // sixth are ignored.
        if (oneDefData.Length >= 6)
        {
            nResNo = HString.ToAtoi(oneDefData[0]);
            nAlarmNo = HString.ToAtoi(oneDefData[1]);
            nHeroNo = HString.ToAtoi(oneDefData[2]);
            strName = oneDefData[3];
            nPrice = HString.ToAtoi(oneDefData[4]);
            strVoiceResName = oneDefData[5];
        }
    }
}
