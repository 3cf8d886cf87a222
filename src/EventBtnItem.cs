/*
 * Fills one event-list button from an event record: a localized name, an optional icon, and either
 * a free-charge layout or a reward layout showing the gold reward or a done label. Movie-ad events
 * get today's watch count appended to the name and count as done once the daily cap is reached.
 * Taps pass the stored event, or a free-charge index, to the app manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventBtnItem : MonoBehaviour
{
	private AppValues.EventItem	m_selEventItem;
	private DataManager.AppData	m_appData;

	public Text			Name;
	public Image		Icon;
	public Text			Reward;
	public GameObject[]	Layout;

	// Use this for initialization
	void Awake () {
		m_appData = DataManager.shared().appData;
	}

	public void SetItem(AppValues.EventItem a_item) {
		m_selEventItem = a_item;
		
		if(m_selEventItem != null) {
			// The index is Language.LANGUAGE_TYPE, so this ko, en, tw, jp order must match that
			// value; the name text is read from the block under that tag.
			string[]	ary = new string[] { "ko", "en", "tw", "jp" };
			Name.text = HString.ParsingXml(m_selEventItem.strName, ary[Language.LANGUAGE_TYPE]).ToString();

			if(m_selEventItem.strIconUrl.Length > 5) {
				ResManager.LoadSpriteItem	spriteItem = ResManager.shared().LoadSprite(m_selEventItem.strIconUrl);
				if(spriteItem != null && spriteItem.sprite != null) {
					Icon.sprite = spriteItem.sprite;
				}
			}

			if(m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_FREECHARGE) {
				Layout[0].SetActive(false);
				Layout[1].SetActive(true);
			} else {
				bool	bIsUsedMovieAd = false;
				if(m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_MOVIE_AD) {
					Name.text = Name.text + " (" + AppManager.current.GetMovieAdCountToday() + "/" + m_appData.appValue.nMovieAdMaxCountPerDay + ")";
					if(AppManager.current.GetMovieAdCountToday() >= m_appData.appValue.nMovieAdMaxCountPerDay) {
						bIsUsedMovieAd = true;
					}
				}
				
				Layout[0].SetActive(true);
				Layout[1].SetActive(false);

				// Shows done when the user already has this event, or for a movie ad once today's
				// count reaches the cap, e.g. a name ending in (3/3).
				if(m_appData.user.HasEvent(m_selEventItem.nEventNo) || 
					(m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_MOVIE_AD && bIsUsedMovieAd == true))
				{
					Reward.text = Language.GetString("DONE");
					Reward.fontSize = 35;
				} else {
					Reward.text = "+" + m_selEventItem.nRewardGold;
				}
			}
		}
	}

	public void	OnBtnItem() {
		AppManager.current.ProcEvent(m_selEventItem);
	}
	public void OnBtnFreeCharge(int a_nIndex) {
		AppManager.current.CallFreeCharge(a_nIndex);
	}
}
