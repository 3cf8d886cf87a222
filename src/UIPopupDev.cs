/*
 * Provides a tool for editing saved game state and listing story hint points. OnInit loads the
 * current hero, its scene, attraction and love points into four input fields. OnBtnOK checks the
 * hero and scene ranges, then writes all four values and saves. A toggle flips the
 * DEV_ACTOR5_HIDDEN setting. OnBtnCheckHint scans every scene of every hero, collects the
 * qualifying choice lines as backtick-separated records, and prints them as <item> lines to the
 * log.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPopupDev : HPopup
{
	public delegate void CallbackFuncBool(bool a_bOK);
	public static UIPopupDev current = null;
	public Text m_textDohaLock;
	public InputField[] m_ifInputs;
	private DataManager.AppData m_appData;

	/// <summary>
	/// Added to the 1-based hint sequence number to form each record's first field. For example,
	/// the third hint found gets 51003.
	/// </summary>
	private int m_nHintStartResNo = 51000;
	/// <summary>
	/// Written unchanged as the last field of every hint record.
	/// </summary>
	private int m_nHintPrice = 900;
	private List<string> m_ltHintItems = new List<string>();

    void Awake()
    {
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();    
	}

    // Use this for initialization
    void Start ()
    {
		OnInit();
    }

	void OnDestroy() {
		if(current == this)
			current = null;
	}
	
	void OnInit() {
		m_ifInputs[0].text = m_appData.game.nHeroIndex + string.Empty;
		// HeroInfos is read at nHeroIndex - 1, so nHeroIndex counts from 1.
		m_ifInputs[1].text = m_appData.game.HeroInfos[m_appData.game.nHeroIndex - 1].nScene.ToString();
		m_ifInputs[2].text = m_appData.game.GetAtrractionPoint().ToString();
		m_ifInputs[3].text = m_appData.game.GetLovePoint(m_appData.game.nHeroIndex).ToString();
        OnUpdateView();
    }

	private void OnUpdateView() {
		if(AppManager.current.IsActor5Hidden()) {
			m_textDohaLock.text = "도하 언락";
		} else {
			m_textDohaLock.text = "도하 락";
		}
	}

    public void OnBtnOK()
    {
		int nInputHeroNo = HString.ToAtoi(m_ifInputs[0].text);
		int nUserScene = HString.ToAtoi(m_ifInputs[1].text);
		int nAttraction = HString.ToAtoi(m_ifInputs[2].text);
		int nLove = HString.ToAtoi(m_ifInputs[3].text);

		// The hero number is checked first because the scene check below indexes HeroInfoItems
		// with it.
		if(nInputHeroNo < 1 || nInputHeroNo > m_appData.game.HeroInfos.Length) {
			SuperView.current.PushPopupAlert("캐릭터 범위는 1 ~ " + m_appData.game.HeroInfos.Length + " 사이로 입력 해주세요.", null, "확인");
			return;
		}
		// The accepted scene range is 1 through the hero's nLastScene.
		if(nUserScene < 1 || nUserScene > m_appData.resManager.HeroInfoItems[nInputHeroNo - 1].nLastScene) {
			SuperView.current.PushPopupAlert("캐릭터의 씬 범위는 2 ~ " + m_appData.resManager.HeroInfoItems[nInputHeroNo - 1].nLastScene + " 사이로 입력 해주세요. (도하는 씬번호 +1 해서 입력 해주세요!)", null, "확인");
			return;
		}

		// Nothing is changed unless both checks pass. SaveData then persists all four values
		// together.
		m_appData.game.nHeroIndex = nInputHeroNo;
		m_appData.game.HeroInfos[nInputHeroNo - 1].nScene = nUserScene;
		m_appData.game.SetAtrractionPoint(nAttraction);
		m_appData.game.SetLovePoint(nInputHeroNo, nLove);
		m_appData.game.SaveData();

		SuperView.current.PopPopup(current);
    }

	public void OnBtnClose() {
		SuperView.current.PopPopup(current);
	}

	public void OnBtnDohaUnlock() {
		// Stores the opposite of what IsActor5Hidden reports under DEV_ACTOR5_HIDDEN, then
		// refreshes the label.
		if(AppManager.current.IsActor5Hidden()) {
			DataManager.SetBool("DEV_ACTOR5_HIDDEN", false);
		} else {
			DataManager.SetBool("DEV_ACTOR5_HIDDEN", true);
		}
		OnUpdateView();
		SuperView.current.PushPopupAlert("처리 완료!", null, "확인");
	}

	public void OnBtnCheckHint() {
		Debug.Log("hint check start!!");
		// The list is cleared first, so each run numbers its hints from 1 again.
		m_ltHintItems.Clear();
		for(int i = 0; i < ResManager.shared().HeroInfoItems.Length; i++) {
			HeroInfoItem heroInfoItem = ResManager.shared().HeroInfoItems[i];
			// Hero and scene numbers passed on are 1-based: scenes 1 through nLastScene for each
			// hero.
			for(int j = 0; j < heroInfoItem.nLastScene; j++) {
				CheckSkipPoint(i + 1, j + 1);
			}
		}
		Debug.Log("hint check end!!");
		string sMsg = string.Empty;
		// Each record becomes one tab-indented <item> line. The result is only written to the log.
		for(int j = 0; j < m_ltHintItems.Count; j++) {
			sMsg += "\t\t<item>" + m_ltHintItems[j] + "</item>\n";
		}
		Debug.Log(sMsg);
	}

	private void CheckSkipPoint(int a_nHeroNo, int a_nSceneNo) {
		HDecTree tree = StoryManager.LoadStory(a_nSceneNo, a_nHeroNo);
		// Story lines are read from 1 upward until Get returns null, which ends the scene.
		int nLine = 1;
		while(true) {
			StorydataItem storydataItem = (StorydataItem)tree.Get(nLine);
			if(storydataItem == null)
				break;

			bool bAdd = false;
			for (int i = 0; i < storydataItem.nActor.Length; i++) {
				// Avatars are prepared for every line, whether or not the line becomes a hint.
				PreviewActor.PrepareAvatar(storydataItem.nActor[i], storydataItem.nFace[i] + 1, storydataItem.nLineNum);
			}
			PreviewActor.PrepareAvatar(storydataItem.nDiologActor, storydataItem.nDiologFace + 1, storydataItem.nLineNum);

			// A line qualifies if its nTalkType is non-zero or its dev comment is one of the two
			// listed markers. It also qualifies if a CheckEndingItem matches its hero, its nScene
			// and its line number.
			if(storydataItem.nTalkType != 0)
				bAdd = true;
			if(storydataItem.strDevComment != string.Empty) {
				switch(storydataItem.strDevComment) {
					case "/~캐릭터 선택~/":
					case "/~여주 이름 정하기~/":
						bAdd = true;
						break;
				}
			}

            CheckEndingItem[] checkEndingItems = ResManager.shared().CheckEndingItems;
			for(int c = 0; c < checkEndingItems.Length; c++) {
				if(checkEndingItems[c].nHeroNo == a_nHeroNo && checkEndingItems[c].nScene == storydataItem.nScene && checkEndingItems[c].nLineCheckEnding == storydataItem.nLineNum) {
					bAdd = true;
					break;
				}
			}

			// A qualifying line is recorded only if its strSelect is longer than one character.
			if(bAdd && storydataItem.strSelect.Length > 1) {
				Debug.Log("hint => " + a_nHeroNo + " / " + a_nSceneNo + " / " + storydataItem.nLineNum);
				int nResNo = m_ltHintItems.Count + 1;
				string strItem = (m_nHintStartResNo + nResNo) 
					+ "`" + nResNo + "`" 
					+ a_nHeroNo + "`" 
					+ a_nSceneNo + "`" 
					+ storydataItem.nLineNum + "`" 
					+ m_nHintPrice;
				m_ltHintItems.Add(strItem);
			}

			nLine++;
		}
	}
}
