/*
 * Holds one hint's hero, scene, line and price, parsed by position from a backtick-separated
 * record.
 */
using System;
using UnityEngine;

public class HintItem : ResItem
{
    public int nHintItemNo =            0;
    public int nHeroNo =                0; 
    public int nScene =                 0;
    public int nLine =                  0;
    public int nPrice =                 0;
    
    public HintItem()
    {
        strResType = "HintItem";
    }
    
    public void FromDataString(string a_strData)
    {
        string[] oneDefData = a_strData.Split(new char[] { '`' });
        // Fields 0 to 5 are read in order as resource number, hint number, hero, scene, line and
        // price.
        if (oneDefData.Length > 0)
        {
            nResNo = HString.ToAtoi(oneDefData[0]);
            nHintItemNo = HString.ToAtoi(oneDefData[1]);
            nHeroNo = HString.ToAtoi(oneDefData[2]);
            nScene = HString.ToAtoi(oneDefData[3]);
            nLine = HString.ToAtoi(oneDefData[4]);
            nPrice = HString.ToAtoi(oneDefData[5]);
        }
    }
}
