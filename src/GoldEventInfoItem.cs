/*
 * Holds one gold-reward event definition, parsed by position from a backtick-separated record of
 * seven fields.
 */
using System;
using UnityEngine;

public class GoldEventInfoItem : ResItem
{
    public int nEventNo =           0;    
    public int nRewardGold =        0;
    public int nEventType =         0;
    public int nLimitCount =        0;
    public string strName =         string.Empty;
    public string strExtra =        string.Empty;

    public GoldEventInfoItem()
    {
        strResType = "GoldEventInfoItem";
    }
    
    public void FromDataString(string a_strData)
    {
        string[] oneDefData = a_strData.Split(new char[] { '`' });
        if (oneDefData.Length > 0)
        {
            nResNo = HString.ToAtoi(oneDefData[0]);
            nEventNo = HString.ToAtoi(oneDefData[1]);
            strName = oneDefData[2];
            nRewardGold = HString.ToAtoi(oneDefData[3]);
            nEventType = HString.ToAtoi(oneDefData[4]);
            nLimitCount = HString.ToAtoi(oneDefData[5]);
            // The two-character sequence backslash n in the data becomes a real line break, so
            // a\nb is shown as two lines.
            strExtra = oneDefData[6].Replace("\\n", "\n");
        }
    }
}
