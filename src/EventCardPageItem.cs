/*
 * Scroll-list page that takes a card image URL and passes it to its resource loader; null or empty
 * items are ignored, so the previous image stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventCardPageItem : HScrollListItem
{	
	public ResLoader			resLoader;
	
	string						m_strCardUrl;
	
	DataManager.AppData			m_appData;
	
	void		Awake() {
		m_appData = DataManager.shared().appData;
	}
	
	public override void OnUpdateItem(object a_item) {
		SetItem((string)a_item);
	}

	public void SetItem(string a_item) {
		if(a_item == null || a_item.Length < 1) {
			return;
		}
		
		m_strCardUrl = a_item;
		
		resLoader.ResourceUrl = new string[] { m_strCardUrl };
		resLoader.LoadImage();
	}
}
