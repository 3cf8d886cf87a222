using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gold shop: the user's gold, the in-app gold items (InAppBtnItem cells) and the free-charge
/// events (EventBtnItem cells), rebuilt after each reward.
/// </summary>
public class UIBuyGoldPopup : HPopup
{
	public static UIBuyGoldPopup current = null;
	/// <summary>
	/// Set when an app-install event was started: the checks look for its app until an install is found.
	/// </summary>
	public static bool RefreshAppList = false;
	public Text m_textGold;
	public InAppBtnItem m_objIabItem;
	public Transform m_tranIabList;
	public EventBtnItem m_objEventItem;
	public Transform m_tranEventList;
	private DataManager.AppData m_appData;

	void Awake() {
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	void Start() {
		UpdateView();
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}

	public void UpdateView() {
		m_textGold.text = HString.ToItoa(m_appData.user.nUserGold);

		for(int i = m_tranIabList.childCount - 1; i >= 0; i--)
			Destroy(m_tranIabList.GetChild(i).gameObject);
		List<IabInfoItem> ltIabItems = ResManager.shared().IabInfoItems;
		for(int i = 0; i < ltIabItems.Count; i++) {
			if(ltIabItems[i].strCategory != "Gold")
				continue;
			InAppBtnItem item = Instantiate(m_objIabItem) as InAppBtnItem;
			item.transform.SetParent(m_tranIabList);
			item.SetItem(ltIabItems[i]);
		}

		for(int i = m_tranEventList.childCount - 1; i >= 0; i--)
			Destroy(m_tranEventList.GetChild(i).gameObject);
		List<AppValues.EventItem> ltEventItems = m_appData.appValue.GetEventItems("FreeCharge");
		for(int i = 0; i < ltEventItems.Count; i++) {
			EventBtnItem item = Instantiate(m_objEventItem) as EventBtnItem;
			item.transform.SetParent(m_tranEventList);
			item.SetItem(ltEventItems[i]);
		}
	}

	public void OnCheckInstalledAppList() {
		if(!RefreshAppList)
			return;
		List<AppValues.EventItem> ltEventItems = m_appData.appValue.GetEventItems("FreeCharge");
		for(int i = 0; i < ltEventItems.Count; i++) {
			if(ltEventItems[i].nType != AppValues.EventItem.EVENT_TYPE_APP_INSTALL || m_appData.user.HasEvent(ltEventItems[i].nEventNo) || !IsInstalledApp(ltEventItems[i].strParams))
				continue;
			// One reward at a time: the server's answer has one callback.
			RefreshAppList = false;
			AppManager.current.EventReward(ltEventItems[i].nEventNo, OnEventRewardedEnd, true);
			return;
		}
	}

	// Asks the phone's package manager: it has a launch intent only for an installed app.
	static bool IsInstalledApp(string a_strPackage) {
		using(AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using(AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
		using(AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager"))
		using(AndroidJavaObject intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", a_strPackage))
			return intent != null;
	}

	/// <summary>
	/// Result of an event reward started from one of the cells (AppManager shows the result popup).
	/// </summary>
	public void OnEventRewardedEnd(int a_nRcode, string a_strData) {
		UpdateView();
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}
}
