/*
 * Activates the notice object whose index equals NoticeNo and hides all others. Both buttons pop
 * the popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIPopupNotice : HPopup
{
	private DataManager.AppData m_appData;
	public int NoticeNo;
	public GameObject[] m_objNotices;

    void Awake()
    {
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

	// Use this for initialization
	void Start () {
		OnInit();
	}
	
	void OnInit() {
		for(int i = 0; i < m_objNotices.Length; i++) {
			// A NoticeNo outside the array's range leaves every notice hidden.
			m_objNotices[i].SetActive(NoticeNo == i ? true : false);
		}
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}

	public void OnBtnNotice1Go() {
		SuperView.current.PopPopup(this);
	}
}
