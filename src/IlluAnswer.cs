/*
 * Holds one illustration answer: for a hero, scene and line, the answer index, its price and the
 * illustration number, parsed by position from a backtick-separated record.
 */
using System;
using UnityEngine;

public class IlluAnswer : ResItem
{
    public int nIlluAnswerNo =      0;
    public int nHeroNo =            0;    
    public int nScene =             0;    
    public int nLine =              0;
    public int nAnswerIndex =       0;    
    public int nPrice =             0;
    public int nIllustNo =          0;
    
    public IlluAnswer()
    {
        strResType = "IlluAnswer";
    }
    
    public void FromDataString(string a_strData)
    {
        string[] oneDefData = a_strData.Split(new char[] { '`' });
        // Fields 0 to 7 map in declaration order, from the resource number through the
        // illustration number.
        if (oneDefData.Length > 0)
        {
            nResNo = HString.ToAtoi(oneDefData[0]);
            nIlluAnswerNo = HString.ToAtoi(oneDefData[1]);
            nHeroNo = HString.ToAtoi(oneDefData[2]);
            nScene = HString.ToAtoi(oneDefData[3]);
            nLine = HString.ToAtoi(oneDefData[4]);
            nAnswerIndex = HString.ToAtoi(oneDefData[5]);
            nPrice = HString.ToAtoi(oneDefData[6]);
            nIllustNo = HString.ToAtoi(oneDefData[7]);
        }
    }
}
