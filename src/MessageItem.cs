/*
 * Describes one message set and builds its list of chat messages from a tagged text resource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageItem
{
	public int          msgNo;
	public int 		    msgsEnder;
	public string		msgName;
	public string		msgCond;
	public int			msgVer = 0;
	public string		msgComment;
	public string 		msgIconUrl;
	public bool			msgisHas;
	public bool 	    isActive;
    public List<KaTalkMessage> messages;
    
	public MessageItem() {}

	
	/// <summary>
	/// Reads the string resource named MSG_ followed by the number, for example MSG_3, and turns
	/// each message node into a KaTalkMessage, mapping SendUserNo, Data, MessageNo, SendDt and Type
	/// to its fields and leaving the name empty; with no message nodes the list comes back empty.
	/// </summary>
	public static List<KaTalkMessage> LoadMSG(int a_num){  
        HString data =                      new HString(DataManager.GetString( "MSG_" +a_num));
        List<KaTalkMessage> tempMessages =  new List<KaTalkMessage>();
        
        List<HString> ltMessage = data.ParsingXmlAllNodes("message");
		
        for(int i=0; i<ltMessage.Count; i++)
        {
            HString oneMessage =            ltMessage[i];
            tempMessages.Add(new KaTalkMessage() { 
                SendIndex =                 oneMessage.ParsingXml("SendUserNo").ToAtoi(),
                message =                   oneMessage.ParsingXml("Data").ToString(),
                strName =                   string.Empty,
                num =                       oneMessage.ParsingXml("MessageNo").ToAtoi(),
                time =                      oneMessage.ParsingXml("SendDt").ToString(),
                messageType =               oneMessage.ParsingXml("Type").ToAtoi() });
        }
        
        return tempMessages;
    }
}
