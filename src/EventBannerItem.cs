/*
 * Holds one event banner parsed from a backtick-separated record and decides from its visibility
 * code whether the banner is active on the current platform.
 */
using System;
using UnityEngine;

public class EventBannerItem : ResItem
{
    public int nEventBannerNo =         0;
    public bool bActive =               false;
    
    public string strName =             string.Empty;
    public string strParams =           string.Empty;
    
    public EventBannerItem()
    {
        strResType = "EventBannerItem";
    }
    
    public void FromDataString(string a_strData)
    {
        string[] oneDefData = a_strData.Split(new char[] { '`' });
        if (oneDefData.Length >= 5)
        {
            nResNo = HString.ToAtoi(oneDefData[0]);
            nEventBannerNo = HString.ToAtoi(oneDefData[1]);
            strName = oneDefData[2];
            strParams = oneDefData[4];
            
            // Code 1 activates the banner on every platform, 10 only on Android and 20 only on
            // iOS; any other code leaves bActive as it was, which is false for a new item.
            int nVisible = HString.ToAtoi(oneDefData[3]);
            if(nVisible == 1)
            {
                bActive = true;
            }
            else if(DataManager.bIsAndroid == true && nVisible == 10)
            {
                bActive = true;
            }
            else if(DataManager.bIsIOS == true && nVisible == 20)
            {
                bActive = true;
            }
        }
    }
}
