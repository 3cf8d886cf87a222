using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Top bar (scene object "TopBar"): the user's gold.
/// </summary>
public class TopViewManager : MonoBehaviour
{
	public Text m_textGold;

	public void RepreshGold() {
		m_textGold.text = HString.ToItoa(DataManager.shared().appData.user.nUserGold);
	}
}
