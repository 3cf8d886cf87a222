/*
 * Holds, for one hero and scene, the four line numbers used for ending checks, parsed from a
 * backtick-separated record of at least eight fields.
 */
using System;
using UnityEngine;

public class CheckEndingItem : ResItem
{
    public int nCheckEndingItemNo =     0;
    public int nHeroNo =                0;    
    public int nScene =                 0;

    public int nLineCheckEnding =       0;
    public int nLineHappyEnding =       0;
    public int nLineBadEnding =         0;
    public int nLineNormalEnding =      0;

    public CheckEndingItem()
    {
        strResType = "CheckEndingItem";
    }
    
    public void FromDataString(string a_strData)
    {
        string[] oneDefData = a_strData.Split(new char[] { '`' });
        // Shorter records leave all fields unchanged; fields past the eighth are ignored.
        if (oneDefData.Length >= 8)
        {
            nResNo = HString.ToAtoi(oneDefData[0]);
            nCheckEndingItemNo = HString.ToAtoi(oneDefData[1]);
            nHeroNo = HString.ToAtoi(oneDefData[2]);
            nScene = HString.ToAtoi(oneDefData[3]);
            
            // Fields 4 to 7 hold the check, happy, bad and normal ending line numbers in that
            // order.
            nLineCheckEnding = HString.ToAtoi(oneDefData[4]);
            nLineHappyEnding = HString.ToAtoi(oneDefData[5]);
            nLineBadEnding = HString.ToAtoi(oneDefData[6]);
            nLineNormalEnding = HString.ToAtoi(oneDefData[7]);
        }
    }
}
