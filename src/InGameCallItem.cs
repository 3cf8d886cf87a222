/*
 * Holds one in-game call for a hero and scene: the line range it spans and the two actor numbers,
 * parsed by position from a backtick-separated record.
 */
using System;
using UnityEngine;

public class InGameCallItem : ResItem
{
    public int nIngameCallItemNo =      0;
    public int nHeroNo =                0;    
    public int nScene =                 0;    
    public int nStartLine =             0;    
    public int nEndLine =               0;
    
    /// <summary>
    /// Always two slots, filled from fields 6 and 7 of the record.
    /// </summary>
    public int[] nActorNo =             new int[2];
    
    public InGameCallItem()
    {
        strResType = "InGameCallItem";
    }
    
    public void FromDataString(string a_strData)
    {
        string[] oneDefData = a_strData.Split(new char[] { '`' });
        if (oneDefData.Length > 0)
        {
            nResNo = HString.ToAtoi(oneDefData[0]);
            nIngameCallItemNo = HString.ToAtoi(oneDefData[1]);
            nHeroNo = HString.ToAtoi(oneDefData[2]);
            nScene = HString.ToAtoi(oneDefData[3]);
            nStartLine = HString.ToAtoi(oneDefData[4]);
            nEndLine = HString.ToAtoi(oneDefData[5]);
            nActorNo[0] = HString.ToAtoi(oneDefData[6]);
            nActorNo[1] = HString.ToAtoi(oneDefData[7]);
        }
    }
}
