/*
 * Holds an in-app purchase definition, filled either from a backtick-separated record or from
 * tagged values in a resource item's parameter string. Both paths turn the comma-separated shop
 * item list into the nShopItemNo array. FromDataString sets only the resource number, definition
 * number, gold, price, product id and shop items, while FromResItem also fills type, category,
 * name, popup message, banner flag, consumable type and extra.
 */
using System;
using UnityEngine;

public class IabInfoItem : ResItem
{
    public int nIabDefNo =          0;    
    public int nRewardGold =        0;
    public int nPrice =             0;
    public int nType =              0;
    public int nConsumableType =    0;
    
    public string strPID =          string.Empty;
    public string strCategory =     string.Empty;
    public string strName =         string.Empty;
    public string strPopupMessage =     string.Empty;
    
    public bool bHideBanner =       false;
    
    /// <summary>
    /// Stays null when the shop item list is empty or N.
    /// </summary>
    public int[] nShopItemNo =      null;
    public string strShopItemNo =   string.Empty;
    
    public string strExtra =        string.Empty;
    
    public IabInfoItem()
    {
        strResType = "IabInfoItem";
    }
    
    public void FromDataString(string a_strData)
    {
        string[] oneDefData = a_strData.Split(new char[] { '`' });
        if (oneDefData.Length > 0)
        {
            nResNo = HString.ToAtoi(oneDefData[0]);
            nIabDefNo = HString.ToAtoi(oneDefData[1]);
            nRewardGold = HString.ToAtoi(oneDefData[2]);
            nPrice = HString.ToAtoi(oneDefData[3]);
            strPID = oneDefData[4];
            
            strShopItemNo = oneDefData[5];
            // An empty list or the marker N means no shop items; otherwise 3,7 becomes an array
            // holding 3 and 7.
            if(strShopItemNo.Length > 0 && strShopItemNo.CompareTo("N") != 0)
            {
                string[] strItems = strShopItemNo.Split(',');
                
                nShopItemNo = new int[strItems.Length];
                for(int i=0; i<strItems.Length; i++)
                {
                    nShopItemNo[i] = HString.ToAtoi(strItems[i]);
                }
            }
        }
    }
    
    public void FromResItem(AppValues.ResItem a_resItem)
    {
        nResNo =                    a_resItem.nResNo;
        nIabDefNo =                 a_resItem.nItemNo;
        
        // Each value is read from its own named tag in strParams through HString.ParsingXml.
        strPID =                    HString.ParsingXml(a_resItem.strParams, "PID").ToString();
        nType =                     HString.ParsingXml(a_resItem.strParams, "Type").ToAtoi();
        strCategory =               HString.ParsingXml(a_resItem.strParams, "Category").ToString();
        strName =                   HString.ParsingXml(a_resItem.strParams, "Name").ToString();
        strPopupMessage =           HString.ParsingXml(a_resItem.strParams, "PopupMessage").ToString();
        nPrice =                    HString.ParsingXml(a_resItem.strParams, "CashAmt").ToAtoi();
        nRewardGold =               HString.ParsingXml(a_resItem.strParams, "GoldAmt").ToAtoi();
        strShopItemNo =             HString.ParsingXml(a_resItem.strParams, "ShopItemNo").ToString();
        // The banner flag comes from the same Type tag as nType and is true only when that value
        // is 1.
        bHideBanner =               HString.ParsingXml(a_resItem.strParams, "Type").ToAtoi() == 1 ? true : false;
        nConsumableType =           HString.ParsingXml(a_resItem.strParams, "ConsumableType").ToAtoi();
        strExtra =                  HString.ParsingXml(a_resItem.strParams, "Extra").ToString();
        
        if(strShopItemNo.Length > 0 && strShopItemNo.CompareTo("N") != 0)
        {
            string[] strItems = strShopItemNo.Split(',');
            
            nShopItemNo = new int[strItems.Length];
            for(int i=0; i<strItems.Length; i++)
            {
                nShopItemNo[i] = HString.ToAtoi(strItems[i]);
            }
        }
    }
}
