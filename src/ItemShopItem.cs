/*
 * Holds one shop item's hero, gold price, love and attraction values, and its in-app purchase id
 * and price, parsed from a backtick-separated record of nine or ten fields.
 */
using System;
using UnityEngine;

public class ItemShopItem : ResItem
{
    public int nShopItemNo =        0;
    public int nHeroNo =            0; 
    public int nPrice =             0;
    public int nLovePoint =         0;
    public int nAttraction =        0;
    public int nIabPrice =          0;
    
    public string strName =         string.Empty;
    public string strIabID =        string.Empty;

    public string strExtra =        string.Empty;
    
    public ItemShopItem()
    {
        strResType = "ItemShopItem";
    }
    
    /// <summary>
    /// Looks the name up in ResManager's hero table by nHeroNo on every read.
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
        // Fewer than nine fields leaves everything unchanged; a tenth field, when present, becomes
        // strExtra, and otherwise strExtra keeps its previous value.
        if (oneDefData.Length >= 9)
        {
            nResNo = HString.ToAtoi(oneDefData[0]);
            nShopItemNo = HString.ToAtoi(oneDefData[1]);
            nHeroNo = HString.ToAtoi(oneDefData[2]);
            strName = oneDefData[3];
            nPrice = HString.ToAtoi(oneDefData[4]);
            nLovePoint = HString.ToAtoi(oneDefData[5]);
            nAttraction = HString.ToAtoi(oneDefData[6]);
            strIabID = oneDefData[7];
            nIabPrice = HString.ToAtoi(oneDefData[8]);
            
            if(oneDefData.Length >= 10)
            {
                strExtra = oneDefData[9];
            }
        }
    }
}
