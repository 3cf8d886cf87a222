/*
 * Holds one promotion popup's name, target item resource number, action and extra text, parsed
 * from a backtick-separated record of at least six fields.
 */
using System;
using UnityEngine;

public class PromotionPopupItem : ResItem
{
    /// <summary>
    /// Action codes as stored in field 4 of the record.
    /// </summary>
    public enum PromotionPopupItemAction
    {
        NONE = 0,
        BUY_ITEM_GOLD = 1,
        BUY_ITEM_IAB = 2,
        EVENT_REWARD_GOLD_FACEBOOK = 3,
        EVENT_REWARD_GOLD_TWITTER = 4,
        EVENT_REWARD_GOLD_KAKAOLINK = 5,
        EVENT_REWARD_GOLD_KAKAOSTORY = 6,
        
        LINK_URL = 100,
    }
    
    public int nPopupNo =                   0;
    public int nItemResNo =                 0;    
    public PromotionPopupItemAction action; 
    
    public string strName =                 string.Empty;
    public string strExtra =                string.Empty;
    
    public PromotionPopupItem()
    {
        strResType = "PromotionPopupItem";
    }
    
    public void FromDataString(string a_strData)
    {
        string[] oneDefData = a_strData.Split(new char[] { '`' });
        if (oneDefData.Length >= 6)
        {
            nResNo = HString.ToAtoi(oneDefData[0]);
            nPopupNo = HString.ToAtoi(oneDefData[1]);
            strName = oneDefData[2];
            nItemResNo = HString.ToAtoi(oneDefData[3]);
            // Casting keeps any integer, so a code outside the list, such as 7, is stored as is
            // and matches no named action.
            action = (PromotionPopupItemAction) HString.ToAtoi(oneDefData[4]);
            strExtra = oneDefData[5];
        }
    }
}
