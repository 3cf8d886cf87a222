using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using Xunit;

// Free charge, movie ads, event rewards, dice, gifts, promotion popup, package and shop cells.
public class EconomyTests
{
	static DataManager.AppData App { get { return DataManager.shared().appData; } }

	// Waits for the alert on top, closes it and gives its message.
	static string NextAlert(float a_fSeconds = 20f)
	{
		// The test fails with "no alert" if none opens in time; the alert is closed before
		// returning, so the next call waits for a new one.
		Assert.True(TestGame.RunUntil(() => TestGame.Alert() != null, a_fSeconds), "no alert");
		string str = TestGame.Alert();
		SuperView.current.PopPopup();
		return str;
	}

	// Logged in, downloads done, the main view shown.
	static void Ready()
	{
		TestGame.StartLoggedIn();
	}

	static int ServerCalls(string a_strF)
	{
		// Counts exact matches of a function name among the server's recorded calls.
		return TestGame.Server.Calls.FindAll(c => c == a_strF).Count;
	}

	[Fact]
	public void FreeChargeRewardIsQueuedPaidOnceAndCounted()
	{
		Ready();
		int nGold = App.user.nUserGold;
		UIMain.current.OnBtnShop();
		TestGame.RunFrames(3);
		// Cell 0 of the event list is free charge; the loading popup shows until CallNAS has been
		// made.
		Cell<EventBtnItem>(UIBuyGoldPopup.current.m_tranEventList, 0).OnBtnFreeCharge(0);
		Assert.True(TestGame.Loading());
		TestGame.RunFrames(3);
		Assert.Contains("CallNAS", NativePluginStandIn.Calls);
		Assert.False(TestGame.Loading());
		// GrantFreeCash plays the phone's free-charge callback: 120 gold arrives, and mission
		// 15001 counts 1.
		NativePluginStandIn.GrantFreeCash("<amt>120</amt><from>NAS</from>");
		Assert.Equal("You got 120 gold from NAS!", NextAlert());
		Assert.Equal(nGold + 120, App.user.nUserGold);
		Assert.Equal(1, App.user.GetMissionCount(15001));
		NativePluginStandIn.GrantFreeCash("<amt>120</amt><from>NAS</from>");
		// RunUntil with a false condition only waits eight seconds; the repeated grant adds no
		// gold and makes no second procFreecharge call.
		TestGame.RunUntil(() => false, 8f);
		Assert.Equal(nGold + 120, App.user.nUserGold);
		Assert.Equal(1, ServerCalls("procFreecharge"));

		// The server lost the mission's count: it refuses the mission's reward.
		TestGame.Server.GetUser(App.user.nUserNo).dicMissions.Clear();
		SuperView.current.PopPopupAll();
		UIMain.current.OnBtnLobby();
		TestGame.RunFrames(2);
		UILobby.current.OnBtnMission();
		TestGame.RunFrames(2);
		((UIMissionPopup)SuperView.current.GetCurPopup()).OnBtnReward(0);
		Assert.Equal("The event could not be processed. Please try again later.", NextAlert());
	}

	// The gold shop's video cell: the network that played the ad, once its reward is shown.
	static string WatchMovieAd()
	{
		string strNetwork = null;
		Cell<EventBtnItem>(UIBuyGoldPopup.current.m_tranEventList, 1).OnBtnItem();
		// Each network is checked on every frame until the alert appears, and the last one seen
		// showing is kept.
		Assert.True(TestGame.RunUntil(() =>
		{
			if (Advertisement.isShowing) strNetwork = "UnityAds";
			if (RewardBasedVideoAd.Instance.Showing) strNetwork = "AdmobVideoAd";
			return TestGame.Alert() != null;
		}));
		Assert.Equal("You got 300 gold for watching the video!", NextAlert());
		return strNetwork;
	}

	[Fact]
	public void MovieAdsRewardInTheNetworksTurnUntilTheDailyLimitAndAFailedAdSaysSo()
	{
		Ready();
		int nGold = App.user.nUserGold;
		UIMain.current.OnBtnShop();
		TestGame.RunFrames(3);
		AdStandIn.FailToLoad = true;
		string strToast = "CallToast " + Language.GetString("MOVIE_AD_FAILED_1_MESSAGE");
		// Each failed load gives one more toast, and the loading popup is gone after each.
		foreach (int nCount in new int[] { 1, 2 })		// each network of the server's priority list fails in turn
		{
			Cell<EventBtnItem>(UIBuyGoldPopup.current.m_tranEventList, 1).OnBtnItem();
			Assert.True(TestGame.RunUntil(() => NativePluginStandIn.Calls.FindAll(c => c == strToast).Count == nCount), "toast " + nCount);
			Assert.False(TestGame.Loading());
		}
		AdStandIn.FailToLoad = false;
		List<string> ltNetworks = new List<string>();
		for (int i = 0; i < 5; i++)
			ltNetworks.Add(WatchMovieAd());
		// Networks alternate, starting from UnityAds; five ads at 300 gold add 1500, and a sixth
		// press meets the daily limit.
		Assert.Equal(new string[] { "UnityAds", "AdmobVideoAd", "UnityAds", "AdmobVideoAd", "UnityAds" }, ltNetworks);
		Assert.Equal(nGold + 1500, App.user.nUserGold);
		Cell<EventBtnItem>(UIBuyGoldPopup.current.m_tranEventList, 1).OnBtnItem();
		Assert.Equal("You can watch 5 videos a day. Come back tomorrow!", NextAlert());
		Assert.Equal(5, ServerCalls("movieAdReward"));
	}

	static T Cell<T>(Transform a_tranList, int a_nIndex) where T : Component
	{
		// Cells are found by child index, so each index in the tests follows the order in which
		// the popup builds its list.
		return a_tranList.GetChild(a_nIndex).GetComponent<T>();
	}

	[Fact]
	public void EventRewardsFromTheGoldShopKeepTheirLimitsAndTheServersRefusalsAreShown()
	{
		Ready();
		int nGold = App.user.nUserGold;
		UIMain.current.OnBtnShop();
		TestGame.RunFrames(3);
		Transform tranEvents = UIBuyGoldPopup.current.m_tranEventList;
		// Before any ad the video cell reads 0 of 5, and cell 2 offers 100.
		Assert.Equal("Watch a video (0/5)", Cell<EventBtnItem>(tranEvents, 1).Name.text);
		Assert.Equal("+100", Cell<EventBtnItem>(tranEvents, 2).Reward.text);
		// With 3003 in EndedEvents the server refuses the reward, yet the site still opens first.
		TestGame.Server.EndedEvents.Add(3003);
		Cell<EventBtnItem>(tranEvents, 2).OnBtnItem();
		Assert.Equal("https://www.example.com/", EngineHost.LastOpenedURL);
		Assert.Equal("This event is not running now.", NextAlert());
		TestGame.Server.EndedEvents.Clear();
		Cell<EventBtnItem>(tranEvents, 2).OnBtnItem();
		Assert.Equal("[Official site] You got 100 gold!", NextAlert());
		Assert.Equal(nGold + 100, App.user.nUserGold);
		TestGame.RunFrames(3);
		Assert.Equal("Done", Cell<EventBtnItem>(tranEvents, 2).Reward.text);
		Cell<EventBtnItem>(tranEvents, 2).OnBtnItem();		// done: the site opens, no reward is asked
		TestGame.RunUntil(() => false, 8f);
		Assert.Null(TestGame.Alert());
		Cell<EventBtnItem>(tranEvents, 3).OnBtnItem();
		Assert.Equal("[Share an image] You got 150 gold!", NextAlert());
		Cell<EventBtnItem>(tranEvents, 3).OnBtnItem();
		Assert.Equal("You already got the reward for this event.", NextAlert());
		Assert.Equal(nGold + 250, App.user.nUserGold);
		Assert.Contains("CallShareImage <path>" + HDownloadManager.GetFileCachePath(TestGame.Server.Url + "/img/share.png") + "</path>", NativePluginStandIn.Calls);
		// Three calls: the ended event, the paid site and the first share; the done site and the
		// second share never reach the server.
		Assert.Equal(3, ServerCalls("eventReward"));
	}

	[Fact]
	public void AGuestIsToldTheInstallRewardNeedsGoogleAndAnExpiredLogInIsShown()
	{
		Ready();
		UIMain.current.OnBtnShop();
		TestGame.RunFrames(3);
		// A guest pressing the install offer in cell 4 is told Google is needed, and the alert's
		// OK opens the market.
		Cell<EventBtnItem>(UIBuyGoldPopup.current.m_tranEventList, 4).OnBtnItem();
		Assert.Equal("Only players logged in with Google can get this reward.", TestGame.Alert());
		TestGame.RunFrames(10);
		((UIPopupAlert2)SuperView.current.GetCurPopup()).OnBtnOK();
		Assert.True(TestGame.RunUntil(() => EngineHost.LastOpenedURL == "market://details?id=com.example.othergame"));
		// A different login key on the server makes the next reward request fail as expired.
		TestGame.Server.GetUser(App.user.nUserNo).strLoginKey = "another phone's";
		Cell<EventBtnItem>(UIBuyGoldPopup.current.m_tranEventList, 3).OnBtnItem();
		Assert.Equal("Your login has expired. Please restart the game.", NextAlert());
	}

	[Fact]
	public void TheInstallOfferPaysAGoogleUserOnceTheAppIsInstalled()
	{
		TestGame.StartLoggedIn(true);
		int nGold = App.user.nUserGold;
		UIMain.current.OnBtnShop();
		TestGame.RunFrames(3);
		Transform tranEvents = UIBuyGoldPopup.current.m_tranEventList;
		// After the first press, five seconds pass with no alert and no pay.
		Cell<EventBtnItem>(tranEvents, 4).OnBtnItem();		// not installed: the market opens and neither check pays
		Assert.Equal("market://details?id=com.example.othergame", EngineHost.LastOpenedURL);
		TestGame.RunUntil(() => false, 5f);
		Assert.Null(TestGame.Alert());
		Cell<EventBtnItem>(tranEvents, 4).OnBtnItem();
		EngineHost.InstalledPackages.Add("com.example.othergame");		// installed from the market: the check 3 s later pays
		Assert.Equal("[Install Other game] You got 300 gold!", NextAlert());
		Assert.Equal(nGold + 300, App.user.nUserGold);
		TestGame.RunFrames(3);
		// A third press after payment brings no alert and no gold, and only one eventReward call
		// is made.
		Cell<EventBtnItem>(tranEvents, 4).OnBtnItem();
		TestGame.RunUntil(() => false, 5f);
		Assert.Null(TestGame.Alert());
		Assert.Equal(nGold + 300, App.user.nUserGold);
		Assert.Equal(1, ServerCalls("eventReward"));
	}

	[Fact]
	public void PromotionPopupOffersEachShareEventUntilItIsPaidThenClosesItself()
	{
		Ready();
		int nGold = App.user.nUserGold;
		UIMain.current.OnBtnLobby();
		TestGame.RunFrames(2);
		SocialServiceStandIn.Refuse = true;		// the first Facebook or Twitter share offered is refused: no reward, offered again
		List<string> ltMessages = new List<string>();
		int nOffers = 0;
		// The loop stops at four rewards or six offers; a refused share gives no alert within 10
		// s, and then Refuse is turned off so the same event can be offered again.
		while (ltMessages.Count < 4 && nOffers++ < 6)
		{
			UILobby.current.OnBtnPromotion();
			TestGame.RunFrames(3);
			((UIPromotionPopup)SuperView.current.GetCurPopup()).OnBtnBuy();
			TestGame.RunFrames(3);
			UIPopupPostTwitter twitter = SuperView.current.GetCurPopup() as UIPopupPostTwitter;
			if (twitter != null)
				twitter.OnBtnPostTwitter();
			if (TestGame.RunUntil(() => TestGame.Alert() != null, 10f))
				ltMessages.Add(TestGame.Alert());
			else
				SocialServiceStandIn.Refuse = false;
			SuperView.current.PopPopupAll();
		}
		// Five offers: four paid events plus the one refused share.
		Assert.Equal(5, nOffers);
		ltMessages.Sort(StringComparer.Ordinal);
		Assert.Equal(new string[] { "[Invite a friend] You got 500 gold!", "[Share on Facebook] You got 200 gold!", "[Share on Kakao Story] You got 200 gold!", "[Share on Twitter] You got 200 gold!" }, ltMessages);
		// Trace: three shares at 200 plus the invite at 500 is 1100.
		Assert.Equal(nGold + 1100, App.user.nUserGold);
		Assert.Contains("FacebookFeedShare <imgurl>[IMAGE_URL]</imgurl><text>Playing the dating game</text>", SocialServiceStandIn.Requests);
		Assert.Contains("CallKakaoLink <Message>Play with me</Message>", NativePluginStandIn.Calls);
		Assert.Contains("CallKakaoStory <imgurl>[IMAGE_URL]</imgurl>", NativePluginStandIn.Calls);
		UILobby.current.OnBtnPromotion();
		TestGame.RunFrames(3);
		// With every event paid, the promotion button no longer opens its popup.
		Assert.False(SuperView.current.GetCurPopup() is UIPromotionPopup);
	}

	[Fact]
	public void DiceRollsOnceADayAndShowsTheServersRewardOverTheHerosBackgroundAndVoice()
	{
		Ready();
		// With hero index 3, the result shows sprite 2 of the popup's list and voice dice_voice_4
		// or dice_voice_5.
		App.game.nHeroIndex = 3;
		UIMain.current.OnBtnLobby();
		TestGame.RunFrames(3);
		Sprite[] arrSprites = UIDice.current.m_objPopupDiceResult.m_sprItems;
		for (int i = 0; i < arrSprites.Length; i++)	// the scene's blanks, told apart
			arrSprites[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		int nGold = App.user.nUserGold;
		UIDice.current.OnBtnDice();
		Assert.True(TestGame.RunUntil(() => SuperView.current.GetCurPopup() is UIPopupDiceResult));
		TestGame.RunFrames(1);
		UIPopupDiceResult popup = UIPopupDiceResult.current;
		popup.OnBtnBack();		// ignored while it opens
		TestGame.RunFrames(10);
		Assert.Same(popup, SuperView.current.GetCurPopup());
		Match match = Regex.Match(popup.m_textMessage.text, @"^Dice [1-6]: \+(\d+) gold$");
		Assert.True(match.Success);
		// The amount in the message must equal the gold gained.
		Assert.Equal(nGold + int.Parse(match.Groups[1].Value), App.user.nUserGold);
		Assert.Same(arrSprites[2], popup.m_imagePopupBG.sprite);
		Assert.Contains(SoundManager.current.Voice.clip.name, new[] { "dice_voice_4", "dice_voice_5" });
		popup.OnBtnBack();
		TestGame.RunFrames(1);
		Assert.Same(popup, SuperView.current.GetCurPopup());	// closes after its animation
		TestGame.RunFrames(10);
		Assert.NotSame(popup, SuperView.current.GetCurPopup());
		UIDice.current.OnBtnDice();
		Assert.Equal("You can roll the dice 1 time(s) a day. Come back tomorrow!", NextAlert());
		// The second roll that day was refused locally, so the server saw only one call.
		Assert.Equal(1, ServerCalls("diceReward"));
		DataManager.SetInt("DICE_TODAY_COUNT", 0);	// the local count lost (a reinstall): the server refuses
		UIDice.current.OnBtnDice();
		Assert.Equal("You can roll the dice 1 time(s) a day. Come back tomorrow!", NextAlert());
		// Two calls: the day's roll and the one after the local count was cleared, which the
		// server refused.
		Assert.Equal(2, ServerCalls("diceReward"));
	}

	[Fact]
	public void GiftsInTheGiftBoxAreReceivedOneOrAll()
	{
		Ready();
		int nGold = App.user.nUserGold;
		UIMain.current.OnBtnLobby();
		TestGame.RunFrames(2);
		UILobby.current.OnBtnGift();
		UIGiftPopup popup = null;
		// The assignment inside the condition keeps the popup once it opens; the list shows two
		// gifts, one line each.
		Assert.True(TestGame.RunUntil(() => (popup = UIGiftPopup.current) != null && popup.m_textGiftList.text == "GM : Welcome to the game!\nGM : A page ticket for you\n"));
		Assert.NotNull(GameObject.Find("UIPopupGift(Clone)"));
		popup.OnBtnRecv(0);
		Assert.True(TestGame.RunUntil(() => App.user.nUserGold == nGold + 300 && popup.m_textGiftList.text == "GM : A page ticket for you\n"));
		// The gift's log line is type 2 with 300 and ends with gold before, +300 and gold after.
		Assert.Contains(EngineHost.LogLines, l => l.Contains("values=2,300,") && l.EndsWith(nGold + "/+300/" + (nGold + 300)));
		// Receiving all empties the list but adds no gold, so the remaining gift brings none.
		popup.OnBtnRecvAll();
		Assert.True(TestGame.RunUntil(() => popup.m_textGiftList.text == string.Empty));
		Assert.Equal(nGold + 300, App.user.nUserGold);
	}

	[Fact]
	public void PackageAndGoldShopCellsShowTheirOfferAndBuy()
	{
		Ready();
		// Package 1 expires in two days and 90 minutes; when shown this reads 1 hour and 29 or 30
		// minutes.
		App.appValue.GetPackageItems()[1].strExpireDt = DateTime.Now.AddDays(2).AddMinutes(90).ToString("yyyy-MM-dd HH:mm:ss");
		UIMain.current.OnBtnLobby();
		TestGame.RunFrames(2);
		UILobby.current.OnBtnPackage();
		TestGame.RunFrames(3);
		PackageItem cellGold = Cell<PackageItem>(UIPackagePopup.current.m_tranList, 0), cellIab = Cell<PackageItem>(UIPackagePopup.current.m_tranList, 1);
		Assert.False(cellGold.RemainDate.gameObject.activeSelf);
		Assert.Matches("^2Days 1Hours (29|30)Minutes$", cellIab.RemainDate.text);
		TestGame.Server.GetUser(App.user.nUserNo).ltItems.AddRange(new int[] { 30001, 30002 });	// the package's outfits, bought on another phone
		Cell<PackageItem>(UIPackagePopup.current.m_tranList, 2).OnBtnItem();		// a side story bought: its reply brings them
		Assert.Equal("The side story is now open.", NextAlert());
		TestGame.RunFrames(3);
		Cell<PackageItem>(UIPackagePopup.current.m_tranList, 0).OnBtnItem();
		Assert.Equal("You already have this item.", NextAlert());
		// One buyItem call, for the side story; the outfit package was refused locally once the
		// reply brought both outfits.
		Assert.Equal(1, ServerCalls("buyItem"));
		Cell<PackageItem>(UIPackagePopup.current.m_tranList, 1).OnBtnItem();
		Assert.True(TestGame.RunUntil(() => NativePluginStandIn.Calls.Contains("CallBuyItemIAB special_pass") && !TestGame.Loading()));
		SuperView.current.PopPopup();
		UILobby.current.OnBtnShop();
		TestGame.RunFrames(3);
		Assert.Equal(2, UIBuyGoldPopup.current.m_tranIabList.childCount);	// the gold items, not the special pass
		InAppBtnItem cell = Cell<InAppBtnItem>(UIBuyGoldPopup.current.m_tranIabList, 0);
		// The first shop cell shows 1000 gold for its price.
		Assert.Equal("1000 $0.99", cell.TextGold.text + " " + cell.TextCash.text);
		cell.OnBtnItem();
		Assert.True(TestGame.RunUntil(() => NativePluginStandIn.Calls.Contains("CallBuyItemIAB gold_1000") && !TestGame.Loading()));
		// Neither unpaid purchase granted the pass item 31001.
		Assert.False(App.user.HasItem(31001));
	}
}
