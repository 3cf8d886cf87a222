/*
 * Hero selection screen. Awake caches the shared app data, registers the view in current, and sets
 * the background and localized labels; Start then reselects the hero saved in game.nHeroIndex.
 * SelectHero stores the zero-based index and its HeroInfo, and SetHeroInfo refreshes the title and
 * the button tints. OnStartBtn branches on the hero's current scene: the last scene opens the
 * ending popup, scenes 6, 12 and 16 open the date popup with an avatar, and scene 14 opens the
 * event popup. Any other scene goes straight to StarGame, which saves the choice and swaps this
 * view for the game view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISelectHero : HView {
	#region singleton
	public static UISelectHero current;
	#endregion

	#region variables
	public static bool DEBUG_MODE = false;
	private DataManager.AppData m_appData;
	
	public SaveDataItem gameData;
	public Text TitleTxt;
	/// <summary>
	/// Zero-based hero index into HeroInfos and HeroInfoItems; hero numbers, text keys and the
	/// saved nHeroIndex use this value plus one.
	/// </summary>
	private int n_selectNum;
	public Button[] Btns;
	public Button[] BtnActor5;
	public GameObject EndingPopup;
	public GameObject DatePopup;
	public GameObject EventPopup;
	private HeroInfo heroInfo;
	public Image BG;
	public Text[] LocalTexts;
	#endregion

	#region MonoBehaviour
	void Awake() {
		m_appData = DataManager.shared().appData;
		this.gameData   = m_appData.game;
		UISelectHero.current = this;
		this.InitCanvas();

		BG.sprite = ResManager.shared().LoadSprite("Hselect_bg",1).sprite;

		SetLocal();
	}
	// Use this for initialization
	void Start () {
		// nHeroIndex is saved one-based by StarGame, so 0 means nothing has been chosen, and a
		// saved 3 reselects index 2.
		if(m_appData.game.nHeroIndex>0){
			SelectHero(m_appData.game.nHeroIndex-1);
		}
	}
	new void OnDestroy () {
		// The static is cleared only if it still points here, so a newer instance that set it in
		// its own Awake is kept.
		if(UISelectHero.current==this) {
			UISelectHero.current = null;
		}
	}

	public override bool OnBtnEscape() {
		this.OnBackBtn();
		return false;
	}

	// Update is called once per frame
	void Update () {
	}
	#endregion MonoBehaviour
	#region call from internal funcion
	public void OnBackBtn()
	{
		SuperView.current.PopView(true);
		
	}

	public void GoLobby(int a_btnIndex, object a_objArg)
	{
		// Only button index 0 acts; any other index leaves both views in place.
		if (a_btnIndex == 0)
		{
			SoundManager.current.StopEffect();
			SoundManager.current.StopVoice();
			SuperView.current.PopView(UIGame.current);
			// Popping this view is queued for the next frame on the main thread, after the game
			// view pop issued just above.
			HProcManager.RunNextFrameOnMainThread(PopView);
		}
	}
	#endregion
	public void PopView() {
		SuperView.current.PopView(this);
	}

	public void OnPlusBtn() {
		SuperView.current.PushBuyGoldPopup();
	}
	private void SetHeroInfo() {
		EpisodeTextItem[] items = ResManager.shared().EpisodeTextItems;
		HeroInfo[] hero = m_appData.game.HeroInfos;

		for(int i = 0 ; i < items.Length ;i++){
			// The loop stops at the first item that matches both the hero number and the current
			// scene; the title changes only when that item's nType is 1.
			if(items[i].nHeroNo == n_selectNum+1 && items[i].nEpisodeTextItemNo == heroInfo.nScene){
				if(items[i].nType == 1){
					TitleTxt.text = ResManager.shared().EpisodeTextItems[i].strText;
				}
				break;
			}
		}
		
		if(heroInfo.nScene == 1){ // 첫번째 장면은 영웅 이름
			TitleTxt.text = ResManager.shared().EpisodeTextItems[0].strText;
		}
		
		// The key evaluates to SKIP_SCENE_5_5 and defaults to false. Whichever BtnActor5 button is
		// shown is written into Btns[4], so the tint loop below reaches the visible fifth button.
		if(!DataManager.GetBool("SKIP_SCENE_" +5 + "_"+5,false)){
			BtnActor5[0].gameObject.SetActive(true);
			BtnActor5[1].gameObject.SetActive(false);
			Btns[4] = BtnActor5[0];
		}else{
			BtnActor5[0].gameObject.SetActive(false);
			BtnActor5[1].gameObject.SetActive(true);
			Btns[4] = BtnActor5[1];
		}
		for(int i = 0 ; i < Btns.Length ; i++){
			if(i == n_selectNum){
				Btns[i].image.color = Color.white;
			}else{
				Btns[i].image.color = Color.gray;
			}
		}


	}

	public void SelectHero(int a_num){
		this.n_selectNum = a_num;
		// a_num must be a valid zero-based index into HeroInfos.
		this.heroInfo = m_appData.game.HeroInfos[n_selectNum];
		SetHeroInfo();
	}


	public void OnStartBtn(){
		int n_clearIndex = heroInfo.nScene;
		// The last-scene check takes precedence over the fixed scene numbers below.
		if(n_clearIndex ==  m_appData.resManager.HeroInfoItems[n_selectNum].nLastScene){
			EndingPopup.SetActive(true);
			// lovePercent already caps at 100, so the fill is at most 1; for example, 45 gives
			// 0.45.
			EndingPopup.transform.Find("heart").GetComponent<Image>().fillAmount = this.lovePercent(heroInfo.nHeroNo-1)/100f;
			EndingPopup.transform.Find("LovePoint").GetComponent<Text>().text = Language.GetString("LOVEPOINT_TEXT_TITLE")+" "+( this.lovePercent(heroInfo.nHeroNo-1) > 100 ? 100 : this.lovePercent(heroInfo.nHeroNo-1) )+"%";
		}
		else if(n_clearIndex ==  6 || n_clearIndex == 16 || n_clearIndex == 12){ 

			DatePopup.SetActive(true);
			// Scene 6 shows 30%, scene 12 shows 60% and scene 16 shows 90% after the SELECT_2
			// text.
			switch(n_clearIndex){
			case 6:
				DatePopup.transform.Find("Okay").GetComponent<Text>().text = Language.GetString("SELECT_2") +" : 30%";
				break;
			case 12:
				DatePopup.transform.Find("Okay").GetComponent<Text>().text = Language.GetString("SELECT_2") +" : 60%";
				break;
			case 16:
				DatePopup.transform.Find("Okay").GetComponent<Text>().text = Language.GetString("SELECT_2") +" : 90%";
				break;
			}


			DatePopup.transform.Find("Now").GetComponent<Text>().text = Language.GetString("SELECT_3")+" : "+m_appData.game.GetAtrractionPoint(true)+"%";

			//Avatar디자인
			string strAvatarImageName = "a";
			// The body sprite number comes from nPlayerItem[0]. Above 31000 it is the value minus
			// 31000 plus 3 (31002 gives 5); 30004 gives 9; 0 stays 0; anything else gives the
			// value minus 30000 (30002 gives 2). The sprite is loaded as a_body plus that number.
			int nItemCount = m_appData.game.nPlayerItem[0]; 
			ResManager.LoadSpriteItem sprAvatar = ResManager.shared().LoadSprite(strAvatarImageName+"4_1",1);

			if(m_appData.game.nPlayerItem[0] > 31000)
			{
				nItemCount = (m_appData.game.nPlayerItem[0] - 31000)+3;
			}
			else if(m_appData.game.nPlayerItem[0] == 30004)
			{
				nItemCount = 9;
			}
			else if(m_appData.game.nPlayerItem[0] == 0)
			{
			}
			else
			{
				nItemCount = (m_appData.game.nPlayerItem[0]-30000);
			}
			ResManager.LoadSpriteItem sprBodyItem = ResManager.shared().LoadSprite(strAvatarImageName +"_body"+nItemCount,1);

			// If either sprite fails to load, the popup stays open with its previous avatar
			// images.
			if(sprAvatar == null || sprBodyItem == null)
			{
				return;
			}

			// Child 1 of the avatar holder gets the a4_1 sprite and child 0 gets the body sprite;
			// each is scaled by fSprRenScaleActor, set to native size and placed at its rcPos.
			Transform tfAvatar = DatePopup.transform.Find("Avatar").GetChild(0);
			
			tfAvatar.GetChild(1).localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
			
			tfAvatar.GetChild(1).GetComponent<Image>().sprite = sprAvatar.sprite;
			tfAvatar.GetChild(1).GetComponent<Image>().SetNativeSize();
			tfAvatar.GetChild(1).transform.localPosition = new Vector2(sprAvatar.rcPos.x , sprAvatar.rcPos.y);
			tfAvatar.GetChild(0).transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
			tfAvatar.GetChild(0).GetComponent<Image>().sprite = sprBodyItem.sprite;
			tfAvatar.GetChild(0).GetComponent<Image>().SetNativeSize();
			tfAvatar.GetChild(0).transform.localPosition = new Vector2(sprBodyItem.rcPos.x , sprBodyItem.rcPos.y);
			//BlinkEyes
			tfAvatar.GetChild(1).GetComponent<HFrameAnimation>().SpriteImages = new Sprite[50];
			// Builds a 50-frame sequence: frames 1 and 4 use a4_2, frames 2 and 3 use a4_3, and
			// every other frame uses a4_1.
			for (int i = 0; i < 50; i++)
			{
				if(i==1 || i == 4){
					tfAvatar.GetChild(1).GetComponent<HFrameAnimation>().SpriteImages[i] = ResManager.shared().LoadSprite(strAvatarImageName+4 +"_2",0).sprite;
				}else if(i==2 || i == 3){
					tfAvatar.GetChild(1).GetComponent<HFrameAnimation>().SpriteImages[i] = ResManager.shared().LoadSprite(strAvatarImageName+4 +"_3",0).sprite;
				}else{
					tfAvatar.GetChild(1).GetComponent<HFrameAnimation>().SpriteImages[i] = ResManager.shared().LoadSprite(strAvatarImageName+4 +"_1",0).sprite;
				}

			}
		}else if(n_clearIndex == 14){ //일회성 이벤트 체크
			EventPopup.SetActive(true);
			// Language type 1 substitutes the hero name into the [HERO_NAME_EN] placeholder of
			// SELECT_1; other languages put the name in front of SELECT_1.
			if(Language.LANGUAGE_TYPE == 1)
				EventPopup.transform.Find("Text").GetComponent<Text>().text = Language.GetString("SELECT_1").Replace("[HERO_NAME_EN]",Language.GetString("HERO_"+(n_selectNum+1)+"_NAME"));
			else
				EventPopup.transform.Find("Text").GetComponent<Text>().text = Language.GetString("HERO_"+(n_selectNum+1)+"_NAME") + Language.GetString("SELECT_1");
		}else{
			this.StarGame();
		}
	}

	/// <summary>
	/// Clears the replay flag, saves the hero index one-based, then pushes the game view before
	/// popping this one.
	/// </summary>
	public void StarGame(){
		m_appData.game.isReplay = false;
		m_appData.game.nHeroIndex = n_selectNum+1;
		m_appData.game.SaveData(false);
		SuperView.current.PushGameView();
		SuperView.current.PopView(this);
	}

	public void OnBtnShareItem(){
		SuperView.current.PushShareEventItemPopup(m_appData.game.nPlayerItem[0]);
	}

	public void UseCoupleItem(){
		SuperView.current.PushDateView();
		SuperView.current.PopView(this);
	}

	/// <summary>
	/// n_hero is zero-based, while GetLovePoint takes the one-based hero number. The rate is
	/// truncated to int and capped at 100; for example, 30 points against a happy-end point of 120
	/// gives 25.
	/// </summary>
	private int lovePercent(int n_hero){
		int n_standard = m_appData.resManager.HeroInfoItems[n_hero].nHappyEndPoint ;
		int n_now = m_appData.game.GetLovePoint(n_hero+1,true);
		float f_rate = (float)n_now/(float)n_standard *100f;
		
		if((int)f_rate >= 100){				
			return 100;
		}else{
			return (int)f_rate;
		}
	}

	private void SetLocal() {
		// LocalTexts needs at least three entries, which receive SELECT_4 to SELECT_6.
		LocalTexts[0].text = Language.GetString("SELECT_4");
		LocalTexts[1].text = Language.GetString("SELECT_5");
		LocalTexts[2].text = Language.GetString("SELECT_6");
	}
}
