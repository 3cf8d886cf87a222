using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Messenger list (scene object "Message View"): the senders ServerData sends with ShowList.
/// </summary>
public class MessageListView : MonoBehaviour
{
	public Text m_textList;
	private List<MessageItem> m_ltMessageItems = new List<MessageItem>();

	public void ShowList(List<MessageItem> a_ltMessageItems) {
		m_ltMessageItems = a_ltMessageItems;
		string strList = string.Empty;
		for(int i = 0; i < m_ltMessageItems.Count; i++)
			strList += m_ltMessageItems[i].msgName + "\n";
		m_textList.text = strList;
	}
}
