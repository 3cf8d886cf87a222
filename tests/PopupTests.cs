/*
 * Drives the lobby's popups in a logged-in test game. Each test reaches the lobby through InLobby,
 * then presses handlers or sets fields on App directly. It advances the game with
 * TestGame.RunFrames or RunUntil and then checks the popup stack on SuperView, on-screen texts,
 * recorded native and social calls, and the user's gold and events. A popup's current instance is
 * read only after a few frames have run past its button. Where a test writes App.game before
 * pressing a button, it relies on the popup reading that state as it opens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests
{
	// Logged in, then the update view's download run to its end (the resource tables arrive with it).
	static void Downloaded()
	{
		TestGame.StartLoggedIn();
	}

	// Downloaded, with the lobby open.
	static void InLobby()
	{
		Downloaded();
		// The lobby opens from the main view's button. The two frames after it let UILobby.current
		// be set before any test uses it.
		UIMain.current.OnBtnLobby();
		TestGame.RunFrames(2);
	}

	[Fact]
	public void EventBannersListTheActiveOnesAndAClickFollowsItsLinkOrOpensItsNotice()
	{
		InLobby();
		UILobby.current.OnBtnEvent();
		TestGame.RunFrames(3);

		Transform scroll = UIPopupEvent.current.Scroll.transform;
		Assert.Equal(Language.GetString("EVENT_TEXT_TITLE"), UIPopupEvent.current.TitleText.text);
		// Exactly two banners are listed. The second one follows an external link and closes the
		// popup, leaving none on the stack. The first one opens the notice popup instead.
		Assert.Equal(2, scroll.childCount);
		scroll.GetChild(1).GetComponent<Button>().onClick.Invoke();
		TestGame.RunFrames(2);
		Assert.Equal("http://www.example.com/event2", EngineHost.LastOpenedURL);
		Assert.Null(SuperView.current.GetCurPopup());

		UILobby.current.OnBtnEvent();
		TestGame.RunFrames(3);
		UIPopupEvent.current.Scroll.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
		TestGame.RunFrames(2);
		UIPopupNotice notice = Assert.IsType<UIPopupNotice>(SuperView.current.GetCurPopup());
		// When the notice popup is opened from the first banner, only the second of its two notice
		// objects is active.
		Assert.Equal(new[] { false, true }, Array.ConvertAll(notice.m_objNotices, o => o.activeSelf));
	}

	/// <summary>
	/// Shorthand for the shared app data that the tests read and change between taps.
	/// </summary>
	static DataManager.AppData App { get { return DataManager.shared().appData; } }

	[Fact]
	public void SharingAnItemRewardsItsEventsAndNamesTheShareFileAfterTheOutfit()
	{
		InLobby();
		UILobby.current.OnBtnSelectHero();
		TestGame.RunFrames(2);
		HView viewSelect = SuperView.current.GetCurView();
		// With item number 99999 the share button does nothing, so the select-hero view stays the
		// current view.
		App.game.nPlayerItem[0] = 99999;
		UISelectHero.current.OnBtnShareItem();
		Assert.Same(viewSelect, SuperView.current.GetCurView());
		// With hero 0 in outfit 1 and item slot 1 set, item 30001 opens the share view. The image
		// names asserted below all begin with 30001_0101.
		App.game.HeroInfos[0].nHeroclothe = 1;
		App.game.HeroInfos[0].nHeroItem[1] = 1;
		App.game.nPlayerItem[0] = 30001;
		UISelectHero.current.OnBtnShareItem();
		UIPopupShareEventItem view = (UIPopupShareEventItem)SuperView.current.GetCurView();
		// Gold is read before any share so that the 200 paid with event 3023 can be checked.
		int nGold = App.user.nUserGold;

		view.OnBtnPostFacebook();
		// The launching alert appears first and the event is recorded later, so the test waits for
		// each in turn. Each RunUntil result is asserted true.
		Assert.True(TestGame.RunUntil(() => TestGame.Alert() == Language.GetString("LAUNCHING_EVENT_MESSAGE")));
		Assert.True(TestGame.RunUntil(() => App.user.HasEvent(3023)));
		Assert.Contains(SocialServiceStandIn.Requests, r => r.StartsWith("FacebookFeedShare") && r.Contains("/res/img/shareitem/30001_0101.jpg"));
		Assert.Equal(nGold + 200, App.user.nUserGold);

		// The KakaoStory share records event 3026. Its native call uses an image path with the
		// language folder "en".
		view.OnBtnKakaoStoryPost();
		Assert.True(TestGame.RunUntil(() => App.user.HasEvent(3026) && TestGame.Alert() == Language.GetString("LAUNCHING_EVENT_MESSAGE")));
		Assert.Contains(NativePluginStandIn.Calls, c => c.StartsWith("CallKakaoStory") && c.Contains("/shareitem/en/30001_0101.jpg"));

		// Clears the alerts left by the earlier shares, so that GetCurPopup below returns the
		// Twitter popup.
		SuperView.current.PopPopupAll();
		view.OnBtnPostTwitter();
		TestGame.RunFrames(1);
		UIPopupPostTwitter twitter = (UIPopupPostTwitter)SuperView.current.GetCurPopup();
		Assert.Equal("Playing the dating game", twitter.m_textTwitterText.text);
		// The first press shows the wait alert while the image loads, named 30001_0101_en. The
		// second press posts the status with that image.
		twitter.OnBtnPostTwitter();
		Assert.Equal(Language.GetString("TWITTER_POST_POPUP_WAIT_MESSAGE"), TestGame.Alert());
		Assert.True(TestGame.RunUntil(() => twitter.m_imageUpload.sprite != null && twitter.m_imageUpload.sprite.name == "30001_0101_en"));
		twitter.OnBtnPostTwitter();
		Assert.True(TestGame.RunUntil(() => App.user.HasEvent(3025)));
		// The status update must carry an image value other than 0.
		Assert.Contains(SocialServiceStandIn.Requests, r => r.StartsWith("TwitterPostStatusUpdate Playing the dating game image=") && !r.EndsWith("=0"));
		Assert.DoesNotContain(twitter, new object[] { SuperView.current.GetCurPopup() });
	}

	[Fact]
	public void ASharedItemWithoutActiveEventsSaysSo()
	{
		InLobby();
		UILobby.current.OnBtnSelectHero();
		TestGame.RunFrames(2);
		// Item 30002 opens the share view, but with no active event, each of the three share
		// buttons only alerts.
		App.game.nPlayerItem[0] = 30002;
		UISelectHero.current.OnBtnShareItem();
		UIPopupShareEventItem view = (UIPopupShareEventItem)SuperView.current.GetCurView();
		foreach (Action tap in new Action[] { view.OnBtnPostFacebook, view.OnBtnPostTwitter, view.OnBtnKakaoStoryPost })
		{
			// Each tap starts from an empty popup stack, so the alert that is read belongs to that
			// tap.
			SuperView.current.PopPopupAll();
			tap();
			Assert.Equal(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), TestGame.Alert());
		}
		// Apart from requests starting with Init, no social request is sent.
		Assert.Empty(SocialServiceStandIn.Requests.FindAll(r => !r.StartsWith("Init")));
	}

	/// <summary>
	/// The developer popup's input texts, in field order.
	/// </summary>
	static string[] Inputs(UIPopupDev a_dev) { return Array.ConvertAll(a_dev.m_ifInputs, f => f.text); }

	[Fact]
	public void TheDeveloperPopupShowsTheProgressAndSavesOnlyValidInput()
	{
		InLobby();
		// Hero index 2 keeps its scene in HeroInfos[1]. The inputs therefore read 2 and 4, then
		// the attraction point and hero 2's love point.
		App.game.nHeroIndex = 2;
		App.game.HeroInfos[1].nScene = 4;
		UILobby.current.OnBtnDev();
		TestGame.RunFrames(2);
		UIPopupDev dev = UIPopupDev.current;
		Assert.Equal(new[] { "2", "4", App.game.GetAtrractionPoint().ToString(), App.game.GetLovePoint(2).ToString() }, Inputs(dev));
		// The saved game string is kept so that each rejected input can be shown to leave it
		// unchanged.
		string strSaved = DataManager.GetString("GAME_DATA");

		// Hero 6 falls outside the range 1 to 5. Scenes 21 and 0 fall outside the range 2 to 20.
		foreach (string[] bad in new[] { new[] { "6", "3", "1", "1" }, new[] { "3", "21", "1", "1" }, new[] { "3", "0", "1", "1" } })
		{
			SuperView.current.PopPopupAll();
			UILobby.current.OnBtnDev();
			TestGame.RunFrames(2);
			for (int i = 0; i < 4; i++) UIPopupDev.current.m_ifInputs[i].text = bad[i];
			UIPopupDev.current.OnBtnOK();
			// The expected message depends only on whether the hero field is "6".
			Assert.StartsWith(bad[0] == "6" ? "캐릭터 범위는 1 ~ 5" : "캐릭터의 씬 범위는 2 ~ 20", TestGame.Alert());
			Assert.Equal(strSaved, DataManager.GetString("GAME_DATA"));
		}

		SuperView.current.PopPopupAll();
		UILobby.current.OnBtnDev();
		TestGame.RunFrames(2);
		// Valid values: hero 3 at scene 20, with 40 attraction and 55 love for hero 3.
		string[] good = { "3", "20", "40", "55" };
		for (int i = 0; i < 4; i++) UIPopupDev.current.m_ifInputs[i].text = good[i];
		UIPopupDev.current.OnBtnOK();
		TestGame.RunFrames(2);
		Assert.Null(SuperView.current.GetCurPopup());
		// A restart reloads from saved data, so the values checked after it must have been written
		// by OK.
		TestGame.Restart();
		Assert.True(TestGame.RunUntil(() => SuperView.current != null && SuperView.current.GetCurView() != null));
		Assert.Equal(3, App.game.nHeroIndex);
		// Hero 3's scene is kept in HeroInfos[2], one below the hero number.
		Assert.Equal(20, App.game.HeroInfos[2].nScene);
		Assert.Equal(40, App.game.GetAtrractionPoint());
		Assert.Equal(55, App.game.GetLovePoint(3));
	}

	[Fact]
	public void TheDohaButtonFlipsHero5sHiddenStateAndTheHintCheckWalksTheStory()
	{
		InLobby();
		App.game.nHeroIndex = 1;
		UILobby.current.OnBtnDev();
		TestGame.RunFrames(2);
		UIPopupDev dev = UIPopupDev.current;
		Assert.Equal("도하 언락", dev.m_textDohaLock.text);
		// Each press switches the label to the other of its two texts, so two presses bring back
		// the first.
		dev.OnBtnDohaUnlock();
		Assert.Equal("도하 락", dev.m_textDohaLock.text);
		dev.OnBtnDohaUnlock();
		Assert.Equal("도하 언락", dev.m_textDohaLock.text);

		// The hint check writes to the log. One of its lines is a tab-indented item element
		// starting with 51001.
		dev.OnBtnCheckHint();
		Assert.Contains("\t\t<item>51001`1`1`1`3`900</item>\n", EngineHost.LogLines);
	}

	static void Finger(TouchPhase a_phase, float a_fX)
	{
		// Replaces the current touches with a single touch at the given x and a fixed y of 400.
		// One frame runs so the game reads it.
		EngineHost.SetTouches(new Touch { phase = a_phase, position = new Vector2(a_fX, 400) });
		TestGame.RunFrames(1);
	}

	[Fact]
	public void ATouchDragMovesTheLobbysShopCarouselAndTheHeroButtonOpensTheCentredSlotsHero()
	{
		InLobby();
		Transform scroll = UILobby.current.m_objShop.Scroll.transform;
		// A drag from x 300 to x 50 is 250 pixels to the left. It leaves the scroll at -220, with
		// ShopItem_4 at 660.
		Finger(TouchPhase.Began, 300);
		Finger(TouchPhase.Moved, 50);
		Finger(TouchPhase.Ended, 50);
		Assert.Equal(-220, scroll.localPosition.x);
		Assert.Equal(660, scroll.Find("ShopItem_4").localPosition.x);
		// After five more frames, ShopItem_2's first child is at scale 1, and the hero button
		// opens hero 2.
		TestGame.RunFrames(5);
		Assert.Equal(1, scroll.Find("ShopItem_2").GetChild(0).localScale.x);
		UILobby.current.OnBtnHero();
		TestGame.RunFrames(2);
		Assert.Equal(Language.GetString("HERO_2_NAME"), UIHero.current.m_textName.text);
	}

	[Fact]
	public void HoldingTheDateViewsCoupleItemPreviewsItUntilReleased()
	{
		InLobby();
		UILobby.current.OnBtnDate();
		TestGame.RunFrames(2);
		Assert.False(UIDate.current.m_objPreview.activeSelf);
		// A touch beginning shows the preview within one frame, and its end hides it again.
		Finger(TouchPhase.Began, 100);
		Assert.True(UIDate.current.m_objPreview.activeSelf);
		Finger(TouchPhase.Ended, 100);
		Assert.False(UIDate.current.m_objPreview.activeSelf);
	}

	[Fact]
	public void SmallPopupsOpenFromTheLobbyAndTheOptionsShowTheirContentAndAnswerTheirButtons()
	{
		InLobby();
		// Tip and option are both opened before any frame runs. Credit opens from the option popup
		// and SNS from the lobby, and all of them are checked after two frames.
		UILobby.current.OnBtnTip();
		UILobby.current.OnBtnOption();
		TestGame.RunFrames(2);
		UIPopupOption.current.OnBtnCredit();
		UILobby.current.OnBtnSNS();
		TestGame.RunFrames(2);
		Transform pages = UIPopupTip.current.m_pageView.transform;
		Assert.Equal(new[] { "Page0", "Page1" }, new[] { pages.GetChild(0).name, pages.GetChild(1).name });
		Assert.Equal(Language.GetString("CREDIT_TEXT"), UIPopupCredit.current.m_textTitle.text);
		Assert.Equal(Language.GetString("REVIEW3_TEXT"), ((UISNSPopup)SuperView.current.GetCurPopup()).BallunText.text);

		SuperView.current.PopPopupAll();
		UILobby.current.OnBtnDownload();
		TestGame.RunFrames(2);
		Assert.Equal(Language.GetString("DOWNLOAD_POPUP_MESSAGE"), UIPopupDownload.current.m_textMessage.text);
		// The download popup's OK closes it and leaves no popup on the stack.
		UIPopupDownload.current.OnBtnOK();
		TestGame.RunFrames(2);
		Assert.Null(SuperView.current.GetCurPopup());
		UILobby.current.OnBtnReview();
		TestGame.RunFrames(2);
		// The store button opens a market link for the app's id.
		UIReview.current.OnBtnReview();
		Assert.Equal("market://details?id=com.example.datinggame", EngineHost.LastOpenedURL);
		SuperView.current.PopPopupAll();
		UILobby.current.OnBtnEndingReward();
		TestGame.RunFrames(2);
		Assert.IsType<UIEndingReward>(SuperView.current.GetCurPopup());
	}

	[Fact]
	public void TheFirstLogInOfTheDayShowsTheAttendanceDaysAndTodaysReward()
	{
		// Starts with no saved state, so the guest log-in below is the first of its day.
		TestGame.Fresh();
		Assert.True(TestGame.RunUntil(() => UILogin.current != null));
		UILogin.current.OnBtnGuestLogin();
		Assert.True(TestGame.RunUntil(() => SuperView.current.GetCurPopup() is UIAttendancePopup));
		TestGame.RunFrames(1);
		UIAttendancePopup popup = (UIAttendancePopup)SuperView.current.GetCurPopup();
		// Seven lines, one per day, each giving the day number, reward type and amount. Day 1's
		// 100 gold is the reward shown for today.
		Assert.Equal("1 gold 100\n2 gold 100\n3 ticket 1\n4 gold 200\n5 gold 200\n6 gold 300\n7 gold 500\n", popup.m_textDays.text);
		Assert.Equal("1 gold 100", popup.m_textReward.text);

		// A restart logs in again on the same day, so no attendance popup appears on the way to
		// the update view.
		TestGame.Restart();
		Assert.True(TestGame.RunUntil(() => UIUpdate.current != null));
		Assert.IsNotType<UIAttendancePopup>(SuperView.current.GetCurPopup());
	}

	[Fact]
	public void AReachedMissionIsPaidOnceFromTheMissionList()
	{
		InLobby();
		UILobby.current.OnBtnMission();
		TestGame.RunFrames(2);
		UIMissionPopup popup = (UIMissionPopup)SuperView.current.GetCurPopup();
		// Both missions start at 0 of 1. The reward press on the unreached first mission adds no
		// eventReward call, since only one is counted at the end.
		Assert.Equal("Free charge once 0/1\nDraw a page piece 0/1\n", popup.m_textMissions.text);
		popup.OnBtnReward(0);
		popup.OnBtnClose();
		UILobby.current.OnBtnShop();
		TestGame.RunFrames(2);
		// A free charge from the shop's first event item, granted by the native side with an
		// amount of 120, counts for the free-charge mission.
		UIBuyGoldPopup.current.m_tranEventList.GetChild(0).GetComponent<EventBtnItem>().OnBtnFreeCharge(0);
		TestGame.RunFrames(3);
		NativePluginStandIn.GrantFreeCash("<amt>120</amt><from>NAS</from>");
		Assert.True(TestGame.RunUntil(() => TestGame.Alert() != null));
		SuperView.current.PopPopupAll();
		int nGold = App.user.nUserGold;

		UILobby.current.OnBtnMission();
		TestGame.RunFrames(2);
		popup = (UIMissionPopup)SuperView.current.GetCurPopup();
		Assert.Equal("Free charge once 1/1\nDraw a page piece 0/1\n", popup.m_textMissions.text);
		// At 1 of 1 the reward records event 15001, pays 200 gold and removes that mission. Index
		// 0 is then the page-piece mission, whose press sends nothing more.
		popup.OnBtnReward(0);
		Assert.True(TestGame.RunUntil(() => App.user.HasEvent(15001)));
		TestGame.RunFrames(2);
		Assert.Equal(nGold + 200, App.user.nUserGold);
		Assert.Equal("Draw a page piece 0/1\n", popup.m_textMissions.text);
		popup.OnBtnReward(0);
		TestGame.RunFrames(3);
		Assert.Single(TestGame.Server.Calls.FindAll(c => c == "eventReward"));
	}

	[Fact]
	public void TheLovePointViewShowsEachHerosLovePoints()
	{
		InLobby();
		// Heroes 2 and 5 (indices 1 and 4) are given 40 and 100. The view lists every hero's value
		// as a percentage in hero order, showing 0 for the rest.
		App.game.HeroInfos[1].nLovePoint = 40;
		App.game.HeroInfos[4].nLovePoint = 100;
		UILobby.current.OnBtnLovePoint();
		TestGame.RunFrames(2);
		UILovePoint view = (UILovePoint)SuperView.current.GetCurPopup();
		string strLove = Language.GetString("LOVEPOINT_TEXT_TITLE") + " ";
		Assert.Equal(new[] { strLove + "0%", strLove + "40%", strLove + "0%", strLove + "0%", strLove + "100%" }, Array.ConvertAll(view.m_textLovePoints, t => t.text));
	}
}
