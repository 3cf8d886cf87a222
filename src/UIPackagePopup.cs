/*
 * Builds the package shop list. A tab press marks the pressed tab white and the others gray, then
 * UpdateView clears the list and adds one PackageItem cell for each item from GetPackageItems. The
 * list is built only when a tab is chosen or when UpdateView is called from outside.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Package shop: one PackageItem cell per package on sale; the tab buttons show which tab is on.
/// </summary>
public class UIPackagePopup : HPopup
{
	public static UIPackagePopup current = null;
	public Button[] m_btnTabs;
	public PackageItem m_objPackageItem;
	public Transform m_tranList;
	private DataManager.AppData m_appData;
	private int m_nTab = 0;

	void Awake() {
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}

	public void OnBtnTab(int a_nTab) {
		m_nTab = a_nTab;
		for(int i = 0; i < m_btnTabs.Length; i++)
			m_btnTabs[i].image.color = (i == m_nTab) ? Color.white : Color.gray;
		UpdateView();
	}

	public void UpdateView() {
		// The old cells are removed before the new ones are added. Destroy takes effect at the end
		// of the frame, so until then old and new cells sit side by side under m_tranList.
		for(int i = m_tranList.childCount - 1; i >= 0; i--)
			Destroy(m_tranList.GetChild(i).gameObject);
		List<AppValues.PackageItem> ltItems = m_appData.appValue.GetPackageItems();
		for(int i = 0; i < ltItems.Count; i++) {
			PackageItem item = Instantiate(m_objPackageItem) as PackageItem;
			item.transform.SetParent(m_tranList);
			item.SetItem(ltItems[i]);
		}
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}
}
