/*
 * Checks game parts that run behind the views: the native bridge, cross-promotion ads, the lobby
 * messenger, gacha pages, the logging of a fault in ad setup, and the data rules of AppValues,
 * EventBannerItem and AppInfoDBItem. Tests press view methods directly and advance frames through
 * TestGame. Wait turns a RunUntil timeout into a failed assert, and Count counts the server's
 * recorded calls by exact name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BackgroundTests
{
	static SuperView SV => SuperView.current;
	static DataManager.AppData App => DataManager.shared().appData;
	static GameServer.ServerStandIn Srv => TestGame.Server;
	static void Wait(System.Func<bool> a_funcDone) { Assert.True(TestGame.RunUntil(a_funcDone)); }
	static int Count(string a_strF) { return Srv.Calls.Count(c => c == a_strF); }

	[Fact]
	public void NativeBridgeSendsInOrderAndAnswers()
	{
		TestGame.Fresh();
		List<string> ltCalls = NativePluginStandIn.Calls;
		Wait(() => UILogin.current != null);
		UILogin.current.OnBtnGoogleLogin();
		Wait(() => UIUpdate.current != null);
		// The first two native calls, in order: load complete, then the Google log-in the button
		// asked for.
		Assert.Equal(new[] { "CallGameLoadComplete", "CallGoogleLogin" }, ltCalls.Take(2));

		// The log-in asks for the push key and reports it; the phone's same new key twice is reported once.
		Wait(() => Count("updatePushInfo") == 1);
		NativeManager native = NativeManager.share();
		// Trace: the log-in's report is one, the same new key twice adds one, so the count is 2;
		// the extra frames give any further report time to show.
		for (int i = 0; i < 2; i++) native.OnPushInfo("<enable>Y</enable><key>key2</key><uuid>u2</uuid>");
		Wait(() => Count("updatePushInfo") >= 2);
		TestGame.RunFrames(3);
		Assert.Equal(2, Count("updatePushInfo"));
		// The IAB report's product and order id reach the server joined by a backquote.
		native.OnProcessIABReport("<pid>gold1</pid><orderid>o-1</orderid>");
		Wait(() => Srv.ReportedPurchases.Contains("gold1`o-1"));
		// The loading popup follows the native flag: 1 shows it and 0 hides it.
		native.OnShowLoadingPopup("1"); Assert.True(TestGame.Loading());
		native.OnShowLoadingPopup("0"); Assert.False(TestGame.Loading());
		// The log-in's answer came once; a repeated one finds no callback and logs in no more.
		native.OnGoogleLoginResult("<rc>1</rc><email>other@example.com</email>");
		TestGame.RunFrames(3);
		Assert.Equal(1, Count("login"));
	}

	[Fact]
	public void CrossPromotionShowsTheStartAdAfterLogInAndTheQuitAdsOnTheBackKey()
	{
		TestGame.Fresh();
		// Both flags are set in the server's app values before log-in, which turns on the start ad
		// and the quit ads for this run.
		Srv.SetAppValue("USE_FAD_POPUP", "1");
		Srv.SetAppValue("USE_QUIT_POPUP", "1");
		TestGame.LogIn();
		// The ad's image may arrive before or after the update view opens, under or over its alert.
		Wait(() => GameObject.Find("UIFADManager(Clone)") != null);
		UIFADManager fad = GameObject.Find("UIFADManager(Clone)").GetComponent<UIFADManager>();
		Common2catManager cats = GameObject.Find("2CatsManager").GetComponent<Common2catManager>();
		// The ad view shows the same sprite that the 2CatsManager holds.
		Assert.Same(cats.m_fadFileSprite, fad.m_imgAd.sprite);
		Assert.NotNull(fad.m_imgAd.sprite);
		// Pressing the ad opens its market link, and the ad view is gone one frame later.
		fad.OnBtnAd();
		Assert.Equal("market://details?id=com.example.another", EngineHost.LastOpenedURL);
		TestGame.RunFrames(1);
		Assert.Null(GameObject.Find("UIFADManager(Clone)"));

		// The quit ads in qad must be loaded before the back key is pressed, and all popups are
		// closed before Escape.
		Wait(() => cats.qad != null && UIMain.current != null && UIUpdate.current == null);
		SV.PopPopupAll();
		TestGame.RunFrames(10);
		EngineHost.PressKey(KeyCode.Escape);
		TestGame.RunFrames(2);
		Transform scroll = Assert.IsType<UIQuitAdPopup>(SV.GetCurPopup()).Scroll.transform;
		// Two quit ads are listed in order; pressing the second sends a QAD_LINK statistic
		// labelled 2 and opens its link.
		Assert.Equal(2, scroll.childCount);
		Assert.Equal(new[] { "Other game", "Another game" }, new[] { scroll.GetChild(0).Find("Text").GetComponent<Text>().text, scroll.GetChild(1).Find("Text").GetComponent<Text>().text });
		scroll.GetChild(1).GetComponent<Button>().onClick.Invoke();
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Statistics.ContainsKey("QAD_LINK")));
		Assert.Equal("2", TestGame.Server.StatisticLabels["QAD_LINK"]);
		Assert.Equal("market://details?id=com.example.another", EngineHost.LastOpenedURL);
	}

	[Fact]
	public void TheMessengerFromTheLobbyListsTheAvatarsAndTheirMessagesPlaysAVoiceOneAndSendsTheTypedText()
	{
		TestGame.StartLoggedIn();
		UIMain.current.OnBtnLobby();
		TestGame.RunFrames(2);
		UILobby.current.OnBtnMessage();
		MessageListView view = GameObject.Find("Message View").GetComponent<MessageListView>();
		Wait(() => view.m_textList.text.Length > 0);
		// Opening the messenger from the lobby fills the avatar list, one name per line.
		Assert.Equal("Minjun\nSeojun\nDoyun\nHaru\nJiho\n", view.m_textList.text);
		// Avatar 3 has only a voice message: the text area stays empty, Play starts the voice, and
		// the play button stops it and starts it again.
		view.OnBtnAvatar(3);
		MessageVoiceItem voice = view.GetComponentInChildren<MessageVoiceItem>();
		Assert.Equal("", view.m_textMessages.text);
		Assert.Equal("Haru", voice.Namelabel.text);
		voice.Play();
		Assert.True(SoundManager.current.Voice.isPlaying);
		voice.PlayBtn.GetComponent<Button>().onClick.Invoke();
		Assert.False(SoundManager.current.Voice.isPlaying);
		voice.PlayBtn.GetComponent<Button>().onClick.Invoke();
		Assert.True(SoundManager.current.Voice.isPlaying);

		view.OnBtnAvatar(0);
		Assert.Equal("Hey, are you up?\n", view.m_textMessages.text);
		// The first send has no text and makes no server call, so one sendMessage is counted
		// below.
		view.OnBtnSend();
		view.m_ifMessage.text = "Tea?";
		view.OnBtnSend();
		Wait(() => view.m_textMessages.text == "Hey, are you up?\nTea?\n");
		Assert.Equal(1, Count("sendMessage"));
	}

	[Fact]
	public void GachaDrawsAndSelectsPiecesWithTickets()
	{
		TestGame.StartLoggedIn();
		// Two tickets are set on the server's record before the gacha opens.
		Srv.GetUser(App.user.nUserNo).nTickets = 2;
		UIMain.current.OnBtnLobby();
		TestGame.RunFrames(2);
		UILobby.current.OnBtnGacha();
		Wait(() => UIGacha.current?.m_textPageList.text.Contains("First date : 500 gold") == true);
		UIGacha.current.OnBtnPickUp();
		Wait(() => !TestGame.Loading() && UIGacha.current.m_textPickUp.text.Length > 0);
		Assert.True(App.user.HasPage(HString.ToAtoi(UIGacha.current.m_textPickUp.text)));
		int nPiece = App.user.HasPage(201) ? 202 : 201, nLists = Count("getPageList");
		// Trace: 201 − 192 is 9 and 202 − 192 is 10, the slots after page 1's nine pieces.
		UIGacha.current.OnBtnSelectPage(nPiece - 192);	// page 2's pieces follow page 1's nine
		Wait(() => App.user.HasPage(nPiece) && Count("getPageList") > nLists);
		UIGacha.current.OnBtnPickUp();
		// With two tickets, the third action, after one draw and one selection, is refused.
		Wait(() => TestGame.Alert() == Language.GetString("NEED_MORE_TICKET"));
	}

	[Fact]
	public void AFaultWhileTheAdsAreSetUpAfterLogInGoesToTheServersLog()
	{
		TestGame.Fresh();
		Srv.SetAppValue("USE_FAD_POPUP", "1");
		Wait(() => UILogin.current != null);
		// The 2CatsManager is destroyed before log-in, so the ad setup throws and the
		// NullReferenceException is sent to the server's log.
		Object.Destroy(GameObject.Find("2CatsManager"));
		TestGame.LogIn();
		Wait(() => Srv.Logs.Count > 0);
		Assert.Contains("NullReferenceException", Srv.Logs[0]);
	}

	[Fact]
	public void DataRulesPickTiersUrlsLanguagesAndRows()
	{
		TestGame.Fresh(true, false);
		EngineHost.SystemLanguage = SystemLanguage.Japanese;
		SceneSetup.Build();
		TestGame.RunFrames(1);
		// A Japanese system language gives language type 3.
		Assert.Equal(3, Language.LANGUAGE_TYPE);
		AppValues values = App.appValue;
		string strTiers = "";
		foreach (string strKey in "RESOLUTION SCALE_BG SCALE_ACTOR SCALE_EXTRA SCALE_ILLUST SPRITE_CACHE_SIZE AUDIO_CACHE_SIZE PRELOAD_LINE_COUNT".Split(' '))
			strTiers += "<RES_FILE_" + strKey + ">" + (strKey == "RESOLUTION" ? "450,720,1080" : "2,1.5,0.75") + "</RES_FILE_" + strKey + ">";
		values.FromRenletoDataString("<CDN_URL>http://cdn.test</CDN_URL><FILE_URL>http://file.test</FILE_URL>");
		int[] arrHeights = { 1000, 700, 2000 };
		float[] arrScales = { 0.75f, 1.5f, 0.75f };	// a screen taller than every tier takes the highest
		string[] arrTiers = { "900", "720", "900" };
		for (int i = 0; i < arrHeights.Length; i++)
		{
			Screen.SetResolution(450, arrHeights[i], true);
			values.FromDataString(strTiers);
			// Trace: 700 takes the 720 tier and scale 1.5; 1000 takes the next tier up and scale
			// 0.75; 2000 takes the highest, 0.75.
			Assert.Equal(arrScales[i], values.fSprRenScaleActor);
			// ConvertUrl swaps the host for the CDN URL and fills [PKG_NAME] and [RESOLUTION].
			Assert.Equal("http://cdn.test/" + values.strAppPackageName + "/" + arrTiers[i] + "/a.png", values.ConvertUrl("http://cdn.storyhost.example/[PKG_NAME]/[RESOLUTION]/a.png"));
		}
		values.FromDataString("<NOTICE_LIST>3`5</NOTICE_LIST><FREE_CHARGE_MAIN_INDEX>2</FREE_CHARGE_MAIN_INDEX><FREE_CHARGE_INDEX_1>4</FREE_CHARGE_INDEX_1>"
			+ "<FREE_CHARGE_MAIN_INDEX_IOS>3</FREE_CHARGE_MAIN_INDEX_IOS><SHARE_REPLACE_STRINGS><repstr>a`b`c`d</repstr></SHARE_REPLACE_STRINGS>"
			+ "<FileUrlItems><fileurlitem><Name>g</Name><Url>[FILE_URL]/g</Url><Extra>x</Extra></fileurlitem></FileUrlItems>");
		Assert.Equal(new[] { 3, 5 }, App.tmp.ltRemainNotices);
		Assert.Equal(0.75f, values.fSprRenScaleActor);	// values without the tier lists keep the tiers
		// FREE_CHARGE_INDEX_1 sets index 0 to 4, index 1 reads 2, and off iOS the main index is
		// the plain key's 2.
		Assert.Equal(new[] { 2, 4, 2 }, new[] { values.nFreeChargeMainIndex, values.nFreeChargeIndex[0], values.nFreeChargeIndex[1] });
		Assert.Equal(new[] { "http://file.test/g", "x", "" }, new[] { values.GetFileUrl("g"), values.GetFileExtra("g"), values.GetFileUrl("h") });
		// Under the Japanese type, the share replacement turns a into d; under type 0 the text is
		// left as it is.
		Assert.Equal("d!", values.ConvertShareReplaceString("a!"));
		Language.LANGUAGE_TYPE = 0;
		Assert.Equal("a!", values.ConvertShareReplaceString("a!"));

		DataManager.bIsIOS = true; DataManager.bIsAndroid = false;
		values.FromDataString("<FREE_CHARGE_MAIN_INDEX_IOS>3</FREE_CHARGE_MAIN_INDEX_IOS>");
		// On iOS the IOS main index 3 is used, and index 0 reads 1, since this string lacks
		// FREE_CHARGE_INDEX_1.
		Assert.Equal(new[] { 3, 1 }, new[] { values.nFreeChargeMainIndex, values.nFreeChargeIndex[0] });
		EventBannerItem banner = new EventBannerItem();
		// Only the fourth field changes between the two calls: 10 gives an inactive banner and 20
		// an active one.
		banner.FromDataString("1`2`x`10`p"); Assert.False(banner.bActive);
		banner.FromDataString("1`2`x`20`p"); Assert.True(banner.bActive);

		AppInfoDBItem db = new AppInfoDBItem();
		db.Init("appinfo-test.db", new System.Net.Http.HttpClient().GetByteArrayAsync(Srv.Url + "/files/appinfo.db").Result);
		AppInfoDBItem.PosInfo pos = db.GetPosInfo("class_bg");
		Assert.Equal("sliced/class_bg", pos.strResPath);
		Assert.Equal(new[] { 450f, 800f }, new[] { pos.fWidth, pos.fHeight });
		// The position count equals the number of SlicedInfo rows in the same database.
		Assert.Equal(db.dbItem.ExecuteQuery("SELECT ResNo FROM SlicedInfo").Rows.Count, db.GetPosDataItemCount());
	}
}
