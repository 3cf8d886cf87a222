using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Messenger (scene object "Message View"): opening it asks the server for the user's messenger number and then the
/// avatars, whose list ServerData sends with ShowList; choosing an avatar shows its messages, a voice one as a MessageVoiceItem.
/// </summary>
public class MessageListView : MonoBehaviour
{
	public const int MESSAGE_TYPE_VOICE = 1;

	public Text m_textList;
	public Text m_textMessages;
	public InputField m_ifMessage;
	public MessageVoiceItem m_objVoiceItem;
	private List<MessageItem> m_ltMessageItems = new List<MessageItem>();
	private int m_nSelAvatar = -1;

	public void Open() {
		ServerData server = DataManager.shared().appData.server;
		server.GetMSGUserInfo(delegate(int a_nRcode, string a_strResponse) { server.GetMSGAvatarInfo(); });
	}

	public void ShowList(List<MessageItem> a_ltMessageItems) {
		m_ltMessageItems = a_ltMessageItems;
		string strList = string.Empty;
		for(int i = 0; i < m_ltMessageItems.Count; i++)
			strList += m_ltMessageItems[i].msgName + "\n";
		m_textList.text = strList;
		if(m_nSelAvatar >= 0)
			OnBtnAvatar(m_nSelAvatar);
	}

	public void OnBtnAvatar(int a_nIndex) {
		m_nSelAvatar = a_nIndex;
		foreach(MessageVoiceItem item in GetComponentsInChildren<MessageVoiceItem>())
			Destroy(item.gameObject);
		string strMessages = string.Empty;
		foreach(KaTalkMessage message in MessageItem.LoadMSG(m_ltMessageItems[a_nIndex].msgsEnder)) {
			if(message.messageType == MESSAGE_TYPE_VOICE) {
				MessageVoiceItem item = Instantiate(m_objVoiceItem);
				item.transform.SetParent(transform);
				message.strName = m_ltMessageItems[a_nIndex].msgName;
				item.SendMessage("SetVoice", message);
			}
			else
				strMessages += message.message + "\n";
		}
		m_textMessages.text = strMessages;
	}

	public void OnBtnSend() {
		if(m_ifMessage.text == string.Empty)
			return;
		DataManager.shared().appData.server.SetNewMessages(new KaTalkMessage { RecIndex = m_ltMessageItems[m_nSelAvatar].msgsEnder, message = m_ifMessage.text });
		m_ifMessage.text = string.Empty;
	}
}
