/*
 * Displays one package offer and handles its purchase. SetItem loads a background sprite whose
 * name carries a language suffix and shows the time left until the expiry date when that date
 * parses. A tap buys with gold when both a gold price and an item number are set, refusing when
 * the user already holds the item or the package's items; otherwise it starts in-app billing if a
 * product ID exists. Gold purchases refresh the open package popup, while billing results only
 * raise alerts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PackageItem : MonoBehaviour
{
	private AppValues.PackageItem	m_selPackagetem;

	public Image					BG;
	public Text						RemainDate;
	

	public void SetItem(AppValues.PackageItem a_item) {
		m_selPackagetem = a_item;

		if(m_selPackagetem != null) {
			if(m_selPackagetem.strResName.Length > 0) {
				// Suffix order follows Language.LANGUAGE_TYPE; index 0 uses the bare name, while
				// index 1 turns a name such as pkg into pkg_en.
				string[]	aryLanguage = new string[] { string.Empty, "_en", "_tw", "_jp" };
				ResManager.LoadSpriteItem	spriteItem = ResManager.shared().LoadSprite(m_selPackagetem.strResName + aryLanguage[Language.LANGUAGE_TYPE]);
				if(spriteItem != null && spriteItem.sprite != null) {
					BG.sprite = spriteItem.sprite;
				}
			}
			
			if(m_selPackagetem.strExpireDt.Length > 0) {
				DateTime	expireDt;
				expireDt = new DateTime();
				if(DateTime.TryParse(m_selPackagetem.strExpireDt, out expireDt) == true) {
					// Remaining time from now, split into days, hours and minutes; e.g. 1 day 5
					// hours 30 minutes left gives 1Days 5Hours 30Minutes in English. A date
					// already past gives negative parts.
					TimeSpan ts = expireDt.Subtract(DateTime.Now);
				
					// The last two templates have no [M], so minutes are left out in those
					// languages.
					string[]	arrRemainDate = new string[] {
						"[D]일 [H]시간 [M]분",
						"[D]Days [H]Hours [M]Minutes",
						"[D]天 [H]個小時",
						"[D]日 [H]時間"
					};
				
					string	strRemainDate = arrRemainDate[Language.LANGUAGE_TYPE];
					strRemainDate = strRemainDate.Replace("[D]", ts.Days.ToString());
					strRemainDate = strRemainDate.Replace("[H]", ts.Hours.ToString());
					strRemainDate = strRemainDate.Replace("[M]", ts.Minutes.ToString());
				
					RemainDate.text = strRemainDate;
					RemainDate.gameObject.SetActive(true);
				} else {
					RemainDate.gameObject.SetActive(false);
				}
			} else {
				RemainDate.gameObject.SetActive(false);
			}
		}
	}
	
	public void	OnBtnItem() {
		if(m_selPackagetem.nGoldPrice > 0 && m_selPackagetem.nBuyItemNo > 0) {
			if(DataManager.shared().appData.user.HasItem(m_selPackagetem.nBuyItemNo) == true) {
				SuperView.current.PushPopupAlert(Language.GetString("ALREADY_HAVE_ITEM_POPUP_MESSAGE"), null, Language.GetString("POPUP_OK"), string.Empty, null);
				return;
			}

			if(DataManager.shared().appData.user.HasPackageItems(m_selPackagetem.strPkgItems) == true) {
				SuperView.current.PushPopupAlert(Language.GetString("ALREADY_HAVE_ITEM_POPUP_MESSAGE"), null, Language.GetString("POPUP_OK"), string.Empty, null);
				return;
			}

			AppManager.current.BuyItem(m_selPackagetem.nBuyItemNo, OnBuyItemResult);
		} else if(m_selPackagetem.strIabPID.Length > 0) {
			SuperView.current.ShowPopupLoading(true);
			AppManager.current.InAppBilling(m_selPackagetem.strIabPID, OnInAppBillingResult);
		}
	}

	void OnInAppBillingResult(int a_nResult) {
		SuperView.current.HidePopupLoading();
		if(a_nResult == 10) {
			SuperView.current.PushPopupAlert(Language.GetString("ALREADY_HAVE_ITEM_POPUP_MESSAGE"), null, Language.GetString("POPUP_OK"), string.Empty, null);
		} else if(a_nResult == -1) {
			SuperView.current.PushPopupAlert(Language.GetString("NOT_SELL_ITEM_POPUP_MESSAGE"), null, Language.GetString("POPUP_OK"), string.Empty, null);
		}
	}
	
	private void OnBuyItemResult(int a_nRcode, string a_strResponse) {
		if(UIPackagePopup.current != null) {
			UIPackagePopup.current.UpdateView();
		}
	}
}
