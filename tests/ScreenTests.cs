/*
 * Opens the game's main screens after a guest log-in, calling their handlers as the game's own
 * buttons would. The screens covered are the update download, album, ending, hero selection, play,
 * sub stories, options and terms. Checks cover views, texts, saved preferences and the calls
 * recorded by the test host. Updated gives a finished download, and UpdatedOwningIllusts gives a
 * user whose server record holds extra items and a voice page. AlertOK and PressBack wait half a
 * second before acting, so the popup on top can take the input. Several tests end with
 * TestGame.Restart to show that state persisted through saved data and the server's user record.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Screens, each opened as the game opens it after a guest log-in.
public class ScreenTests
{
	/// <summary>
	/// Shorthand for the shared app data read and changed by the tests.
	/// </summary>
	static DataManager.AppData App { get { return DataManager.shared().appData; } }

	// Logged in, then the update view's download run to its end: the resource tables are loaded.
	static void Updated()
	{
		TestGame.StartLoggedIn();
	}

	// Updated, then the server's record of the user also holds illustrations 70002 and 70005 and voice page 1001:
	// a restart's log-in reply brings them, and the update view runs to the main view again.
	static void UpdatedOwningIllusts()
	{
		Updated();
		GameServer.ServerStandIn.User user = TestGame.Server.GetUser(App.user.nUserNo);
		user.ltItems.AddRange(new[] { 70002, 70005 });
		user.ltPages.Add(1001);
		TestGame.Restart();
		// The test waits until the main view is up and the update view has gone, passing 120 as
		// RunUntil's second argument.
		Assert.True(TestGame.RunUntil(() => UIMain.current != null && UIUpdate.current == null, 120f));
		TestGame.RunFrames(3);
		// Clears what the update left on the stack, such as its completion alert, so later reads
		// start from the main view.
		SuperView.current.PopPopupAll();
	}

	// The OK of the alert on top, once its opening animation lets it be tapped.
	static void AlertOK()
	{
		// A condition that is never true just runs the game for the given time, here half a
		// second.
		TestGame.RunUntil(() => false, 0.5f);
		((UIPopupAlert2)SuperView.current.GetCurPopup()).OnBtnOK();
		TestGame.RunUntil(() => false, 0.5f);
	}

	static void PressBack()
	{
		TestGame.RunUntil(() => false, 0.5f);
		// Escape is the back key. Two frames let the view on top handle it.
		EngineHost.PressKey(KeyCode.Escape);
		TestGame.RunFrames(2);
	}

	[Fact]
	public void UpdateDownloadsTheBundlesThenShowsTheMainView()
	{
		TestGame.Fresh();
		TestGame.LogIn();
		// One frame after log-in the update view exists and can be sampled.
		TestGame.RunFrames(1);
		UIUpdate view = UIUpdate.current;
		List<float> ltGauge = new List<float>();
		string strText = string.Empty;
		string strHint = view.m_textMessage.text;
		// While the update view lives, each step samples its gauge, progress text and hint.
		// Sampling stops once the main view appears.
		Assert.True(TestGame.RunUntil(() => {
			if(UIUpdate.current != null) { ltGauge.Add(view.m_gauge.CurrentGauge); strText = view.m_textProgress.text; strHint = view.m_textMessage.text; }
			return UIMain.current != null;
		}));
		// The view's animation changed the hint to one of DOWNLOAD_LOADING_MESSAGE.
		Assert.Contains(strHint, Language.GetString("DOWNLOAD_LOADING_MESSAGE").Split('`'));
		// At least one sample lies strictly between 0 and 1, so progress was shown part-way.
		Assert.Contains(ltGauge, f => f > 0f && f < 1f);
		Assert.Contains("%", strText);
		TestGame.RunFrames(2);
		Assert.Null(UIUpdate.current);
		Assert.IsType<UIMain>(SuperView.current.GetCurView());
		Assert.Equal(Language.GetString("DOWNLOAD_COMPLETE_POPUP_MESSAGE"), TestGame.Alert());
		Assert.NotEmpty(ResManager.shared().HeroInfoItems);
		// Each avatar's body came from the CDN's ui path in place of the bundled placeholder.
		Assert.All(new[] { view.AvatarSprite1, view.AvatarSprite2, view.AvatarSprite3, view.AvatarSprite4, view.AvatarSprite5 }, arr => Assert.NotSame(arr[1], arr[0]));

		// A truncated row in the downloaded table is read as an empty item; the rows after it still load.
		int nHeroes = ResManager.shared().HeroInfoItems.Length;
		// Prepends a HeroInfoItem row with two fields and a one-field PromotionPopupItem row to
		// resinfo.txt in the app home directory.
		string strTable = System.IO.Path.Combine(ResManager.shared().GetAppHomeDirPath(), "resinfo.txt");
		System.IO.File.WriteAllText(strTable, "HeroInfoItem`1099`9\nPromotionPopupItem`8099\n" + System.IO.File.ReadAllText(strTable));
		TestGame.Restart();
		// The short hero row still adds one hero to the table after the restart.
		Assert.Equal(nHeroes + 1, ResManager.shared().HeroInfoItems.Length);
		Assert.NotEmpty(ResManager.shared().PromotionPopupItems);
	}

	[Fact]
	public void UpdateWithABundleMissingOnTheServerFailsAndOkCallsTheNativeBack()
	{
		TestGame.Fresh();
		// With the voice file dropped on the server, the download fails with the update-failed
		// alert and the main view never opens.
		TestGame.Server.DroppedFiles.Add("voice");
		TestGame.LogIn();
		Assert.True(TestGame.RunUntil(() => TestGame.Alert() != null));
		Assert.Equal(Language.GetString("UPDATE_FAILED_MESSAGE"), TestGame.Alert());
		Assert.Null(UIMain.current);
		AlertOK();
		TestGame.RunFrames(3);
		// The alert's OK sends CallBackButtonInMain to the native plugin.
		Assert.Contains("CallBackButtonInMain", NativePluginStandIn.Calls);
	}

	[Fact]
	public void AlbumShowsTheProfileLocksWhatIsNotOwnedAndOpensTheEnding()
	{
		UpdatedOwningIllusts();
		UIMain.current.OnBtnAlbum();
		TestGame.RunFrames(2);
		UIAlbum album = UIAlbum.current;
		album.Selecthero(1);
		// HERO1_PROFILE splits on '/' into name, age, answer, like, CV and description. The age
		// and like fields are prefixed by the HERO_1 and HERO_2 labels.
		string[] arrProfile = Language.GetString("HERO1_PROFILE").Split('/');
		Assert.Equal(arrProfile[0], album.NameText.text);
		Assert.Equal(Language.GetString("HERO_1") + " : " + arrProfile[1], album.AgeText.text);
		Assert.Equal(arrProfile[2], album.AnswerText.text);
		Assert.Equal(Language.GetString("HERO_2") + " : " + arrProfile[3], album.LikeText.text);
		Assert.Equal("(CV." + arrProfile[4] + ")", album.CVText.text);
		Assert.Equal(arrProfile[5], album.DiscText.text);
		// Illustration 70002 is owned, so the second CG button is enabled and the first is not.
		// Owning page 1001 makes only the first voice button interactable.
		Assert.False(album.CGBtns[0].enabled);
		Assert.True(album.CGBtns[1].enabled);
		Assert.True(album.VoiceBtns[0].interactable);
		Assert.False(album.VoiceBtns[1].interactable);

		album.PlayVoice(0);
		Assert.Equal("ppv1001", SoundManager.current.Voice.clip.name);
		album.CGBtns[1].onClick.Invoke();
		TestGame.RunFrames(2);
		// The ending popup opens on resource 70002, whose sprite is named illust2.
		Assert.Equal(70002, UIPopupEnding.current.EndingResName.nResNo);
		Assert.Equal("illust2", UIPopupEnding.current.m_imgEnding.sprite.name);
		UIPopupEnding.current.OnBtnBack();
		TestGame.RunFrames(2);
		Assert.Null(UIPopupEnding.current);

		// The first back only hides the character image inside the album. The second closes the
		// album.
		album.OnBackBtn();
		TestGame.RunFrames(2);
		Assert.False(album.CharaImage.activeSelf);
		Assert.Same(album, UIAlbum.current);
		album.OnBackBtn();
		TestGame.RunFrames(2);
		Assert.Null(UIAlbum.current);
	}

	[Fact]
	public void EndingCyclesItsIllustrationsFadesItsButtonsAndShares()
	{
		UpdatedOwningIllusts();
		UIMain.current.OnBtnAlbum();
		TestGame.RunFrames(2);
		UIAlbum.current.Selecthero(1);
		UIAlbum.current.CGBtns[4].onClick.Invoke();		// hero 1's fifth picture, the ending of two illustrations
		TestGame.RunFrames(2);
		UIPopupEnding popup = UIPopupEnding.current;
		Assert.Equal("illust5", popup.m_imgEnding.sprite.name);
		popup.OnIlustSwitch();		// ignored during the first fade-in
		Assert.Equal("illust5", popup.m_imgEnding.sprite.name);
		// Three seconds pass the first fade-in. Each switch after that alternates between illust6
		// and illust5.
		TestGame.RunUntil(() => false, 3f);
		popup.OnIlustSwitch();
		Assert.Equal("illust6", popup.m_imgEnding.sprite.name);
		popup.OnIlustSwitch();
		Assert.Equal("illust5", popup.m_imgEnding.sprite.name);

		// The first press starts fading the buttons out, and the second press during that fade is
		// ignored. Half a second later the buttons are hidden, and the next press shows them
		// again.
		popup.OnBtnIllust();
		popup.OnBtnIllust();		// ignored while fading out
		TestGame.RunUntil(() => false, 0.5f);
		Assert.False(popup.Btns.activeSelf);
		popup.OnBtnIllust();
		Assert.True(popup.Btns.activeSelf);
		TestGame.RunUntil(() => false, 0.5f);

		popup.OnFacebookBtn();
		// No event is active for the Facebook share, so it only alerts.
		Assert.Equal(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), TestGame.Alert());
		AlertOK();
		TestGame.RunFrames(2);
		int nGold = App.user.nUserGold;
		// Thirty frames bring up the post popup on top. Posting pays gold and records event 3031.
		popup.OnTwitterBtn();
		TestGame.RunFrames(30);
		((UIPopupPostTwitter)SuperView.current.GetCurPopup()).OnBtnPostTwitter();
		Assert.True(TestGame.RunUntil(() => App.user.nUserGold > nGold));
		Assert.True(App.user.HasEvent(3031));

		TestGame.RunUntil(() => false, 1f);
		while(TestGame.Alert() != null) AlertOK();
		popup.OnBtnBack();
		TestGame.RunFrames(2);
		Assert.Null(UIPopupEnding.current);
	}

	[Fact]
	public void SelectHeroOpensThePanelOfTheHerosSceneOrStartsTheGame()
	{
		Updated();
		App.game.nHeroIndex = 2;
		UIMain.current.OnBtnSelectHero();
		TestGame.RunFrames(2);
		UISelectHero view = UISelectHero.current;
		// Hero index 2 lights the second button white and greys the first. The title is the first
		// episode text.
		Assert.Equal(Color.white, view.Btns[1].image.color);
		Assert.Equal(Color.gray, view.Btns[0].image.color);
		Assert.Equal(ResManager.shared().EpisodeTextItems[0].strText, view.TitleTxt.text);

		HeroInfo hero = App.game.HeroInfos[1];
		// At the hero's last scene with 40 love points, start opens the ending popup, which shows
		// 50%.
		hero.nScene = ResManager.shared().HeroInfoItems[1].nLastScene;
		hero.nLovePoint = 40;
		view.OnStartBtn();
		Assert.True(view.EndingPopup.activeSelf);
		Assert.Equal(Language.GetString("LOVEPOINT_TEXT_TITLE") + " 50%", view.EndingPopup.transform.Find("LovePoint").GetComponent<Text>().text);
		// Scenes 6, 12 and 16 open the date popup. Its required value is 30, 60 and 90 percent for
		// i = 0, 1 and 2, next to the current attraction from GetAtrractionPoint(true).
		int[] arrScenes = { 6, 12, 16 };
		for(int i = 0; i < arrScenes.Length; i++) {
			hero.nScene = arrScenes[i];
			view.OnStartBtn();
			Assert.True(view.DatePopup.activeSelf);
			Assert.Equal(Language.GetString("SELECT_2") + " : " + (30 * (i + 1)) + "%", view.DatePopup.transform.Find("Okay").GetComponent<Text>().text);
			Assert.Equal(Language.GetString("SELECT_3") + " : " + App.game.GetAtrractionPoint(true) + "%", view.DatePopup.transform.Find("Now").GetComponent<Text>().text);
		}
		// Scene 14 opens the event popup, whose text has HERO_NAME_EN replaced by hero 2's name.
		hero.nScene = 14;
		view.OnStartBtn();
		Assert.Equal(Language.GetString("SELECT_1").Replace("[HERO_NAME_EN]", Language.GetString("HERO_2_NAME")), view.EventPopup.transform.Find("Text").GetComponent<Text>().text);

		view.OnPlusBtn();
		TestGame.RunFrames(2);
		Assert.IsType<UIBuyGoldPopup>(SuperView.current.GetCurPopup());
		UIBuyGoldPopup.current.OnBtnClose();
		TestGame.RunFrames(2);

		// Picking button 0 at scene 3 starts the game and closes the selection. nHeroIndex becomes
		// 1, one above the button index.
		view.SelectHero(0);
		App.game.HeroInfos[0].nScene = 3;
		view.OnStartBtn();
		Assert.True(TestGame.RunUntil(() => UIGame.current != null && UISelectHero.current == null));
		Assert.Equal(1, App.game.nHeroIndex);
	}

	[Fact]
	public void SelectHeroBackPopsIt()
	{
		Updated();
		UIMain.current.OnBtnSelectHero();
		TestGame.RunFrames(2);
		// Back closes the selection and returns to the main view.
		PressBack();
		Assert.Null(UISelectHero.current);
		Assert.IsType<UIMain>(SuperView.current.GetCurView());
	}

	// The lobby, then the hero selection with hero 1 picked, as their buttons reach them.
	static UISelectHero SelectFirstHero()
	{
		UIMain.current.OnBtnLobby();
		TestGame.RunFrames(2);
		UILobby.current.OnBtnSelectHero();
		TestGame.RunFrames(2);
		UISelectHero.current.SelectHero(0);
		return UISelectHero.current;
	}

	[Fact]
	public void AHeroPlaysFromTheTitleCardAndPrologueOnToTheDatePanelOfSceneSix()
	{
		Updated();
		// No interstitial is loaded before play begins.
		Assert.False(AdStandIn.LastInterstitial.IsLoaded());
		SelectFirstHero().OnStartBtn();
		// The title card appears while the scene's character image is still hidden.
		Assert.True(TestGame.RunUntil(() => GameObject.Find("PrologProfileManager(Clone)") != null));
		Assert.False(GameObject.Find("SceneInfoManager(Clone)").GetComponent<SceneInfoManager>().CharaImg.gameObject.activeSelf);
		TestGame.RunUntil(() => false, 1.5f);	// the card's animation ends, and its tap goes through
		GameObject.Find("PrologProfileManager(Clone)").GetComponent<PrologProfileManager>().Onbtn();
		Assert.Equal(Language.GetString("HERO_1_NAME"), UIGame.current.m_textName.text);
		int nFads = 0;	// a scene's end shows the interstitial once loaded, else loads it; a closed one loads the next
		// Each scene after the first restarts from the selection. At most five Next presses end a
		// scene, which returns to the selection with the hero's scene one higher.
		for(int nScene = 1; nScene < 6; nScene++) {
			if(nScene > 1) {
				UISelectHero.current.OnStartBtn();
				Assert.True(TestGame.RunUntil(() => UIGame.current != null));
				TestGame.RunFrames(1);
			}
			// Scene 4 tints the shadow image with its own colour.
			if(nScene == 4)
				Assert.Equal((Color)new Color32(0xFC, 0xCC, 0xE7, 255), GameObject.Find("SceneInfoManager(Clone)").GetComponent<SceneInfoManager>().ShadowImg.color);
			for(int i = 0; i < 5 && UISelectHero.current == null; i++) UIGame.current.OnBtnNext();
			Assert.Equal(nScene + 1, App.game.HeroInfos[0].nScene);
			if(AdStandIn.LastInterstitial.Showing) nFads++;
			TestGame.RunFrames(2);
		}
		// At scene 6, start opens the date popup with its first required value, 30%.
		UISelectHero.current.OnStartBtn();
		Assert.Equal(Language.GetString("SELECT_2") + " : 30%", UISelectHero.current.DatePopup.transform.Find("Okay").GetComponent<Text>().text);
		// At least one scene end showed the interstitial, and one is loaded again afterwards.
		Assert.True(nFads > 0);
		Assert.True(TestGame.RunUntil(() => AdStandIn.LastInterstitial.IsLoaded()));
	}

	[Fact]
	public void GameBackAsksAndItsOkReturnsToTheLobby()
	{
		Updated();
		SelectFirstHero().OnStartBtn();
		Assert.True(TestGame.RunUntil(() => UIGame.current != null));
		// Back asks first. Cancel keeps the game as the current view.
		UIGame.current.OnBtnBack();
		Assert.Equal(Language.GetString("GAME_BACK_MESSAGE"), TestGame.Alert());
		TestGame.RunUntil(() => false, 0.5f);
		((UIPopupAlert2)SuperView.current.GetCurPopup()).OnBtnCancel();
		TestGame.RunUntil(() => false, 0.5f);
		Assert.Same(UIGame.current, SuperView.current.GetCurView());
		// OK on the same question closes both the game and the selection, leaving the lobby.
		UIGame.current.OnBtnBack();
		AlertOK();
		Assert.True(TestGame.RunUntil(() => UIGame.current == null && UISelectHero.current == null));
		Assert.Same(UILobby.current, SuperView.current.GetCurView());
	}

	[Fact]
	public void SubStoriesUnlockByAPackageAndAnOwnedOneOpensFromItsDetailOk()
	{
		Updated();
		UIMain.current.OnBtnLobby();
		TestGame.RunFrames(2);
		UILobby.current.OnBtnPackage();
		TestGame.RunFrames(3);
		int nGold = App.user.nUserGold;
		// The third package item costs 300 gold and grants item 60005 along with the sub-story
		// success alert.
		UIPackagePopup.current.m_tranList.GetChild(2).GetComponent<PackageItem>().OnBtnItem();
		Assert.True(TestGame.RunUntil(() => App.user.HasItem(60005)));
		Assert.Equal(Language.GetString("BUY_ITEM_SUCCESS_SUBSTORY"), TestGame.Alert());
		Assert.Equal(nGold - 300, App.user.nUserGold);
		AlertOK();
		UIPackagePopup.current.OnBtnClose();
		UILobby.current.OnBtnSubStory();
		TestGame.RunFrames(2);
		UISubStoryPopup view = UISubStoryPopup.current;
		// After that purchase only the second sub-story button is interactable.
		Assert.False(view.SubStoryBtns[0].interactable);
		Assert.True(view.SubStoryBtns[1].interactable);
		Assert.False(view.SubStoryBtns[2].interactable);

		view.ShowPopup(1);
		string[] arrProfile = Language.GetString("HERO1_PROFILE").Split('/');
		// The detail text joins the profile's first and seventh fields around SUB_2, followed by
		// SUB_3 on a new line.
		Assert.Equal(arrProfile[0] + Language.GetString("SUB_2") + arrProfile[6] + "\n" + Language.GetString("SUB_3"), view.DiscText.text);
		// Back hides only the detail panel, and the sub-story popup stays current.
		PressBack();
		Assert.False(view.Popup.activeSelf);
		Assert.Same(view, UISubStoryPopup.current);

		view.ShowPopup(1);
		// The detail's OK starts the game with hero 1's sub story and closes the sub-story popup.
		view.Popup.transform.Find("OKBtn").GetComponent<Button>().onClick.Invoke();
		Assert.True(TestGame.RunUntil(() => UIGame.current != null && UISubStoryPopup.current == null));
		Assert.Equal(1, UIGame.current.gameData.subStoryItem.nHeroNo);
	}

	[Fact]
	public void OptionsStoreAndApplyVolumesPushNameLinksAndLanguageAndTheyAndTheSaveSurviveARestart()
	{
		Updated();
		// Progress is set here so that the restart below can show it was saved.
		int nUserNo = App.user.nUserNo;
		App.game.nHeroIndex = 2;
		App.game.HeroInfos[1].nScene = 3;
		App.game.SetLovePoint(2, 40);
		UIMain.current.OnBtnOption();
		TestGame.RunFrames(2);
		UIPopupOption popup = UIPopupOption.current;

		// Each setter reads its bar's value. The value is stored in PlayerPrefs (1 is read if
		// missing) and applied to the matching sound source.
		popup.BGMBar.value = 0.25f; popup.SetBGMVolume();
		popup.VoiceBar.value = 0.5f; popup.SetVoiceVolume();
		popup.FXBar.value = 0.75f; popup.SetFXVolume();
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("BGM_VALUE", 1f));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("VOICE_VALUE", 1f));
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("EFFECT_VALUE", 1f));
		Assert.Equal(0.25f, SoundManager.current.BGM.volume);
		Assert.Equal(0.5f, SoundManager.current.Voice.volume);
		Assert.Equal(0.75f, SoundManager.current.Effect.volume);

		// Toggling turns push off, which is saved as PUSH_ON false and sent to the native plugin
		// with N.
		popup.SetAlram();
		TestGame.RunFrames(3);
		Assert.False(DataManager.GetBool("PUSH_ON", true));
		Assert.Contains("CallSetPushEnable N", NativePluginStandIn.Calls);

		// The FAQ link carries the user number as its id, and the terms button opens the privacy
		// page.
		popup.OnQABtn();
		Assert.StartsWith("http://static.studio.example/magicschool/faq.php?id=" + App.user.nUserNo + "&", EngineHost.LastOpenedURL);
		popup.OnTermBtn();
		Assert.Equal("http://static.studio.example/magicschool/privacy.php", EngineHost.LastOpenedURL);
		popup.OnVoiceSample();
		Assert.StartsWith("lobby_voice_", SoundManager.current.Voice.clip.name);

		// Each selection changes what Language.GetString returns. Selection 3 is also saved under
		// SELECTED_LANGUAGE.
		popup.SelectLanguage(0);
		Assert.Equal("확인", Language.GetString("POPUP_OK"));
		popup.SelectLanguage(3);
		Assert.Equal(3, DataManager.GetInt("SELECTED_LANGUAGE", -1));
		Assert.Equal("レオ", Language.GetString("HERO_1_NAME"));

		// Both quote characters are removed, so Al'i"ce becomes Alice.
		popup.NameField.text = "Al'i\"ce";
		popup.OnChangeName();
		Assert.Equal("Alice", popup.NameField.text);
		// Closing the popup stores the name in the game data and sends it to the server's user
		// record.
		popup.OnPopupClosed();
		TestGame.RunFrames(2);
		Assert.Null(UIPopupOption.current);
		Assert.Equal("Alice", App.game.strPlayerName);
		Assert.True(TestGame.RunUntil(() => TestGame.Server.GetUser(nUserNo).strExtra.Contains("Alice")));

		// After the restart, the language, name, progress, love point, volume and push setting are
		// all read back.
		TestGame.Restart();
		Assert.True(TestGame.RunUntil(() => App.user.bLogin));
		Assert.Equal("レオ", Language.GetString("HERO_1_NAME"));
		Assert.Equal("Alice", App.game.strPlayerName);
		Assert.Equal(2, App.game.nHeroIndex);
		Assert.Equal(3, App.game.HeroInfos[1].nScene);
		Assert.Equal(40, App.game.GetLovePoint(2, true));
		Assert.Equal(0.25f, App.option.BGMVolume);
		Assert.Equal(0.25f, SoundManager.current.BGM.volume);
		Assert.False(App.option.bPushEnable);
	}

	[Fact]
	public void TermsCloseOnlyOnceCheckedAndNotOnBack()
	{
		TestGame.Fresh();
		// A fresh start shows the terms popup before anything else.
		Assert.True(TestGame.RunUntil(() => SuperView.current != null && SuperView.current.GetCurPopup() is UIPopupTerm));
		TestGame.RunFrames(2);
		UIPopupTerm popup = (UIPopupTerm)SuperView.current.GetCurPopup();
		// Until the box is checked, neither OK nor back closes the popup or saves the agreement.
		Assert.False(popup.BtnOK.interactable);
		popup.OnOkBtn();
		TestGame.RunFrames(2);
		PressBack();
		Assert.Same(popup, SuperView.current.GetCurPopup());
		Assert.False(DataManager.GetBool("IS_TERM_AGREE", false));

		popup.OnBtnReadTerm();
		Assert.Equal("http://static.studio.example/magicschool/terms.php", EngineHost.LastOpenedURL);
		popup.OnBtnReadPrivacy();
		Assert.Equal("http://static.studio.example/magicschool/privacy.php", EngineHost.LastOpenedURL);

		// Checking enables OK, which saves IS_TERM_AGREE and closes the popup.
		popup.OnCheckBtn();
		Assert.True(popup.BtnOK.interactable);
		popup.OnOkBtn();
		TestGame.RunFrames(2);
		Assert.True(DataManager.GetBool("IS_TERM_AGREE", false));
		Assert.NotSame(popup, SuperView.current.GetCurPopup());
	}
}
