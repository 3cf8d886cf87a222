/*
 * Holds one illustration's number, name, resource name, type and three per-network event resource
 * numbers, parsed from a backtick-separated record.
 */
using System;
using UnityEngine;

public class IllustItem : ResItem
{
    public int nIllustNo =              0;
    public int nIllustType =            0;
    public int nKakaoStoryEventResNo =  0;
    public int nTwitterEventResNo =     0;
    public int nFacebookEventResNo =    0;
    
    public string strName =             string.Empty;
    public string strResName =          string.Empty;
    
    /// <summary>
    /// FromDataString sets neither delayTime nor nIllustCount, so they keep 2 and 1 unless other
    /// code assigns them.
    /// </summary>
    public float delayTime =            2f;
    public int nIllustCount =           1;

    public IllustItem()
    {
        strResType = "IllustItem";
    }
    
    public void FromDataString(string a_strData)
    {
        string[] oneDefData = a_strData.Split(new char[] { '`' });
        // Records with fewer than eight fields leave every value unchanged.
        if (oneDefData.Length >= 8)
        {
            nResNo = HString.ToAtoi(oneDefData[0]);
            nIllustNo = HString.ToAtoi(oneDefData[1]);
            strName = oneDefData[2];
            strResName = oneDefData[3];
            nIllustType = HString.ToAtoi(oneDefData[4]);
            nKakaoStoryEventResNo = HString.ToAtoi(oneDefData[5]);
            nTwitterEventResNo = HString.ToAtoi(oneDefData[6]);
            nFacebookEventResNo = HString.ToAtoi(oneDefData[7]);
        }
    }
}
