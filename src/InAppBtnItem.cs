/*
 * Shows one in-app purchase offer and starts its billing. SetItem takes the current language's
 * block from the offer's extra text, then reads the gold, bonus, cash and icon fields from that
 * block. A tap shows a loading popup and starts billing with the product ID; the result callback
 * hides it and shows an alert for result 10 or -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class InAppBtnItem : MonoBehaviour {
	private IabInfoItem			m_selIabInfo;

	public RectTransform		TransGold;
	public Text					TextGold;
	public Text					TextBonus;
	public Text					TextCash;
	public HUSprite				Icon;

	public void SetItem(IabInfoItem a_item) {
		m_selIabInfo = a_item;

		string[]	ary = new string[] { "ko", "en", "tw", "jp" };
		string		strExtra = HString.ParsingXml(m_selIabInfo.strExtra, ary[Language.LANGUAGE_TYPE]).ToString();

		string		strGold = HString.ParsingXml(strExtra, "gold").ToString();
		string		strBonus = HString.ParsingXml(strExtra, "bonus").ToString();
		string		strCash = HString.ParsingXml(strExtra, "cash").ToString();
		int			nIcon = HString.ParsingXml(strExtra, "icon").ToAtoi();

		TextGold.text = strGold;
		TextBonus.text = strBonus;
		TextCash.text = strCash;
		if(strBonus.Length > 0) {
			TextBonus.gameObject.SetActive(true);
		} else {
			TextBonus.gameObject.SetActive(false);
		}

		// An icon index outside the sprite list, including a negative one, leaves the current
		// sprite unchanged.
		if(nIcon >= 0 && nIcon < Icon.SpriteImages.Length) {
			Icon.SetSprite(nIcon);
		}
	}

	public void OnBtnItem() {
		SuperView.current.ShowPopupLoading(true);
		AppManager.current.InAppBilling(m_selIabInfo.strPID, OnInAppBillingResult);
	}
	
	void OnInAppBillingResult(int a_nResult) {
			SuperView.current.HidePopupLoading();
		if(a_nResult == 10) {
			SuperView.current.PushPopupAlert(Language.GetString("ALREADY_HAVE_ITEM_POPUP_MESSAGE"), null, Language.GetString("POPUP_OK"), string.Empty, null);
		} else if(a_nResult == -1) {
			SuperView.current.PushPopupAlert(Language.GetString("NOT_SELL_ITEM_POPUP_MESSAGE"), null, Language.GetString("POPUP_OK"), string.Empty, null);
		}
	}
}
