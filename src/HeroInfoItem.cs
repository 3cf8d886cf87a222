/*
 * Holds a hero's number, name, happy and sad end points and last scene, parsed from a
 * backtick-separated record.
 */
using System;
using UnityEngine;

public class HeroInfoItem : ResItem
{
    public int nHeroNo =            0;    
    public int nHappyEndPoint =     0;
    public int nSadEndPoint =       0;
    /// <summary>
    /// Stays 20 unless a record of six or more fields supplies a value.
    /// </summary>
    public int nLastScene =         20;
    public string strName =         string.Empty;
    
    public HeroInfoItem()
    {
        strResType = "HeroInfoItem";
    }
    
    public void FromDataString(string a_strData)
    {
        string[] oneDefData = a_strData.Split(new char[] { '`' });
        if (oneDefData.Length >= 6)
        {
            nResNo = HString.ToAtoi(oneDefData[0]);
            nHeroNo = HString.ToAtoi(oneDefData[1]);
            strName = oneDefData[2];
            nHappyEndPoint = HString.ToAtoi(oneDefData[3]);
            nSadEndPoint = HString.ToAtoi(oneDefData[4]);
            nLastScene = HString.ToAtoi(oneDefData[5]);
        }
    }
}
