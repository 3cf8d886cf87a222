using UnityEngine;

/// <summary>
/// Daily dice (on the lobby): AppManager.CallDice asks the server and hands the answer here; a win
/// shows UIPopupDiceResult with the reward message and the current hero.
/// </summary>
public class UIDice : MonoBehaviour
{
	public static UIDice current = null;
	public UIPopupDiceResult m_objPopupDiceResult;
	private DataManager.AppData m_appData;

	void Awake() {
		m_appData = DataManager.shared().appData;
		current = this;
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}

	public void OnBtnDice() {
		AppManager.current.CallDice();
	}

	public void OnDiceRewardResult(int a_nRcode, string a_strData) {
		if(a_nRcode == 1) {
			// Counted against appValue.nDiceMaxCountPerDay, which CallDice checks.
			DataManager.SetInt("DICE_TODAY_COUNT", DataManager.GetInt("DICE_TODAY_COUNT", 0) + 1);
			UIPopupDiceResult popup = Instantiate(m_objPopupDiceResult) as UIPopupDiceResult;
			popup.Message = HString.ParsingXml(a_strData, "pm", 0, -1, string.Empty).ToString();
			popup.HeroIndex = (m_appData.game.nHeroIndex > 0) ? m_appData.game.nHeroIndex : 1;
			SuperView.current.PushPopup(popup);
			AppManager.current.UpdateUserInfo();
		} else if(a_nRcode == 102) {	// the server's daily limit
			SuperView.current.PushPopupAlert(Language.GetString("DICE_LIMIT_MESSAGE").Replace("[AMOUNT]", HString.ToItoa(m_appData.appValue.nDiceMaxCountPerDay)), null, "확인");
		} else if(a_nRcode == 101) {
			SuperView.current.PushPopupAlert(Language.GetString("LOGIN_KEY_FAIL_MESSAGE"), null, "확인");
		} else {
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_FAILED_MESSAGE"), null, "확인");
		}
	}
}
