using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Story player: shows the lines of the current scene of the selected hero one by one (the side
/// story's hero when gameData holds a sub story). After the last line of a main-story scene the
/// hero moves on to the next scene and the hero selection comes back.
/// </summary>
public class UIGame : HView
{
	public static UIGame current = null;
	public SaveDataItem gameData;
	public Text m_textGold;
	public Text m_textName;
	public Text m_textSelect;
	public PreviewActor[] m_actors;
	public SceneInfoManager m_objSceneInfo;
	public PrologProfileManager m_objProlog;
	private DataManager.AppData m_appData;
	private HDecTree m_treeStory;
	private StorydataItem m_curLine;
	private int m_nHeroNo;
	private int m_nScene;
	private int m_nLine = 0;

	void Awake() {
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	void Start() {
		UpdateView();
		// gameData is set after Awake, so the script is loaded here.
		m_nHeroNo = (gameData != null && gameData.subStoryItem != null) ? gameData.subStoryItem.nHeroNo : m_appData.game.nHeroIndex;
		m_nScene = (m_nHeroNo >= 1 && m_nHeroNo <= m_appData.game.HeroInfos.Length) ? m_appData.game.HeroInfos[m_nHeroNo - 1].nScene : 1;
		m_treeStory = StoryManager.LoadStory(m_nScene, m_nHeroNo);
		SceneInfoManager sceneInfo = Instantiate(m_objSceneInfo) as SceneInfoManager;
		sceneInfo.transform.SetParent(transform);
		sceneInfo.SetSceneInfo(m_nHeroNo, m_nScene, m_appData.game.isReplay);
		// A hero's first scene opens with the prologue profile, whose tap shows the first line.
		if(m_nScene == 1 && m_nHeroNo >= 1 && (gameData == null || gameData.subStoryItem == null)) {
			PrologProfileManager prolog = Instantiate(m_objProlog) as PrologProfileManager;
			prolog.transform.SetParent(transform);
			prolog.SetAvatar(m_nHeroNo);
			return;
		}
		ShowNext();
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}

	public void UpdateView() {
		m_textGold.text = HString.ToItoa(m_appData.user.nUserGold);
	}

	public void ShowNext() {
		m_nLine++;
		m_curLine = (StorydataItem)m_treeStory.Get(m_nLine);
		if(m_curLine == null) {
			OnSceneEnd();
			return;
		}

		for(int i = 0; i < m_actors.Length; i++) {
			bool bShow = i < m_curLine.nActor.Length;
			m_actors[i].gameObject.SetActive(bShow);
			if(bShow)
				m_actors[i].SetAvatar(m_curLine.nActor[i], m_curLine.nFace[i] + 1, true);
		}
		m_textName.text = (m_curLine.nDiologActor > 0) ? Language.GetString("HERO_" + m_curLine.nDiologActor + "_NAME") : m_appData.game.strPlayerName;
		m_textSelect.text = m_curLine.strSelect;
	}

	void OnSceneEnd() {
		bool bMainStory = gameData == null || gameData.subStoryItem == null;
		if(bMainStory && m_nLine > 1 && m_nHeroNo >= 1 && m_nHeroNo <= m_appData.game.HeroInfos.Length) {
			HeroInfo heroInfo = m_appData.game.HeroInfos[m_nHeroNo - 1];
			if(heroInfo.nScene < m_appData.resManager.HeroInfoItems[m_nHeroNo - 1].nLastScene)
				heroInfo.nScene++;
			m_appData.game.SaveData();
			AdManager.current.ShowFad();
		}
		SuperView.current.PushSelectHeroView();
		SuperView.current.PopView(this);
	}

	public void OnBtnNext() {
		ShowNext();
	}

	public void OnBtnBack() {
		SuperView.current.PushPopupAlert(Language.GetString("GAME_BACK_MESSAGE"), OnBackResult, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));
	}

	// OK leaves through the hero selection's GoLobby, which pops this view and then the selection.
	void OnBackResult(int a_nButtonIndex, object a_objArg) {
		if(a_nButtonIndex == 0) {
			SuperView.current.PushSelectHeroView();
			UISelectHero.current.GoLobby(a_nButtonIndex, a_objArg);
		}
	}
}
