using System;
using UnityEngine;
using Xunit;

// Log-in, log-out, coupon, buying with gold, in-app purchase.
public class AccountTests
{
	/// <summary>
	/// Both properties go through DataManager.shared() on every read, so after Restart they return
	/// whatever data the game holds then.
	/// </summary>
	static UserData User { get { return DataManager.shared().appData.user; } }
	static DataManager.AppData App { get { return DataManager.shared().appData; } }

	// The launch up to the login view, its button, the download up to the main view; the alert closed.
	static void LogInWith(Action<UILogin> a_btn)
	{
		TestGame.Fresh();
		// RunUntil returns false when its condition is not met in time, so each wait is wrapped in
		// Assert.True to fail at that step.
		Assert.True(TestGame.RunUntil(() => UILogin.current != null));
		a_btn(UILogin.current);
		// The main view alone is not enough: the download-complete alert must also be on top,
		// because Ok casts the current popup to UIPopupAlert2.
		Assert.True(TestGame.RunUntil(() => UIMain.current != null && TestGame.Alert() == Language.GetString("DOWNLOAD_COMPLETE_POPUP_MESSAGE")));
		Ok();
	}

	// Waits for the alert on top to open, then presses its OK button.
	static void Ok()
	{
		// The popup is taken before the wait, so the cast fails at once if the top popup is not an
		// alert; the frames before and after give it time to open and close.
		UIPopupAlert2 alert = (UIPopupAlert2)SuperView.current.GetCurPopup();
		TestGame.RunFrames(10);
		alert.OnBtnOK();
		TestGame.RunFrames(10);
	}

	static bool Logged(string a_strPart)
	{
		// Matches any engine log line that contains the fragment, not only a whole line.
		return EngineHost.LogLines.Exists(l => l.Contains(a_strPart));
	}

	[Fact]
	public void GuestLogInKeepsTheAccountSetsUpAdsReportsPushAndLogsInAgainAfterARestart()
	{
		// A guest log-in stores account type 0 and the server's login key, initializes Unity Ads
		// and asks the phone for push info; the token reaches the server on a later frame.
		LogInWith(v => v.OnBtnGuestLogin());
		int nUserNo = User.nUserNo;
		Assert.True(nUserNo > 0);
		Assert.Equal(0, PlayerPrefs.GetInt("USER_ACNT_TYPE", -1));
		Assert.Equal(TestGame.Server.GetUser(nUserNo).strLoginKey, PlayerPrefs.GetString("USER_LOGIN_KEY", ""));
		Assert.True(UnityEngine.Advertisements.Advertisement.isInitialized);
		Assert.Contains("CallGetPushInfo", NativePluginStandIn.Calls);
		Assert.True(TestGame.RunUntil(() => TestGame.Server.GetUser(nUserNo).strPushToken == NativePluginStandIn.DEFAULT_PUSH_KEY));

		// The server's record of the user changed meanwhile: the log-in reply brings its items, events, missions and gold.
		GameServer.ServerStandIn.User user = TestGame.Server.GetUser(nUserNo);
		// These changes are made straight on the server's record, so after Restart they can only
		// reach the client through the log-in reply.
		user.ltItems.Add(30001);
		user.ltEvents.Add(3001);
		user.dicMissions[15001] = 2;
		user.nGold = 4321;
		TestGame.Restart();
		Assert.True(TestGame.RunUntil(() => User.bLogin));
		Assert.Equal(nUserNo, User.nUserNo);
		// Two log-ins in all: one from the guest button and one from the stored user after the
		// restart.
		Assert.Equal(2, TestGame.Server.Calls.FindAll(c => c == "login").Count);
		// The phone heard of the stored user at the start and at each log-in.
		TestGame.RunFrames(2);
		// Trace: two log-ins plus one call at the restart's start gives 3; the two frames let the
		// last call arrive.
		Assert.Equal(3, NativePluginStandIn.Calls.FindAll(c => c.StartsWith("CallUserLogin")).Count);
		// 30002 and 3002 were never added, so these checks show that the reply grants only what
		// the server holds.
		Assert.True(User.HasItem(30001) && !User.HasItem(30002));
		Assert.True(User.HasEvent(3001) && !User.HasEvent(3002));
		Assert.Equal(2, User.GetMissionCount(15001));
		Assert.Equal(4321, User.nUserGold);
	}

	[Fact]
	public void GoogleAndFacebookLogInsKeepTheirAccountAndARefusedOneIsShown()
	{
		// Google gives account type 1 and the plugin's default email as the account ID, both
		// locally and on the server.
		LogInWith(v => v.OnBtnGoogleLogin());
		Assert.Equal(1, User.nUserAcntType);
		Assert.Equal(NativePluginStandIn.DEFAULT_GOOGLE_EMAIL, PlayerPrefs.GetString("USER_ACNT_ID", ""));
		Assert.Equal(NativePluginStandIn.DEFAULT_GOOGLE_EMAIL, TestGame.Server.GetUser(User.nUserNo).strAcntID);

		LogInWith(v => v.OnBtnFacebookLogin());
		Assert.Equal(2, PlayerPrefs.GetInt("USER_ACNT_TYPE", -1));
		Assert.Equal(SocialServiceStandIn.DEFAULT_USER_ID, User.strUserAcntID);

		TestGame.Fresh();
		Assert.True(TestGame.RunUntil(() => UILogin.current != null));
		SocialServiceStandIn.Refuse = true;
		UILogin.current.OnBtnFacebookLogin();
		Assert.True(TestGame.RunUntil(() => TestGame.Alert() == Language.GetString("FACEBOOK_LOGIN_FAILED_MESSAGE")));
		Assert.DoesNotContain("login", TestGame.Server.Calls);
	}

	[Fact]
	public void LogOutFromTheOptionPopupSignsOutResetsTheUserAndLogInAgainBringsTheServersSaveBack()
	{
		LogInWith(v => v.OnBtnGoogleLogin());
		int nUserNo = User.nUserNo;
		GameServer.ServerStandIn.User user = TestGame.Server.GetUser(nUserNo);
		UIMain.current.OnBtnSelectHero();
		TestGame.RunFrames(2);
		UISelectHero.current.SelectHero(0);
		// Known scene and love-point values are set before the start, so the save the server
		// receives carries them.
		App.game.HeroInfos[0].nScene = 3;
		App.game.SetLovePoint(1, 40);
		UISelectHero.current.OnStartBtn();
		Assert.True(TestGame.RunUntil(() => UIGame.current != null));
		TestGame.RunFrames(1);
		// Next is pressed until hero select returns, at most five times.
		for(int i = 0; i < 5 && UISelectHero.current == null; i++) UIGame.current.OnBtnNext();
		// The server's nSaveVersion counts accepted save reports; 1 is the first.
		Assert.True(TestGame.RunUntil(() => user.nSaveVersion == 1));
		UISelectHero.current.OnBackBtn();
		TestGame.RunFrames(2);
		UIMain.current.OnBtnOption();
		TestGame.RunFrames(3);
		UIPopupOption.current.OnBtnLogout();
		// Logout asks first; after OK, the Google sign-out goes to the phone and a success alert
		// follows.
		Assert.Equal(Language.GetString("OPTION_POPUP_LOGOUT"), TestGame.Alert());
		Ok();
		Assert.Contains("CallGoogleLogout", NativePluginStandIn.Calls);
		Assert.Equal(Language.GetString("LOGOUT_SUCCESS"), TestGame.Alert());
		Ok();
		Assert.True(TestGame.RunUntil(() => SuperView.current.GetCurView() is UILogin));
		// Only the login view is left, with the terms popup over it, and the stored user number is
		// reset to 0.
		Assert.Equal(1, SuperView.current.GetViewCount());
		Assert.True(SuperView.current.GetPopupCount() == 1 && SuperView.current.GetCurPopup() is UIPopupTerm);
		Assert.Equal(0, PlayerPrefs.GetInt("USER_NO", -1));

		// The same Google account again: its save comes back from the server and the next report is accepted.
		UILogin.current.OnBtnGoogleLogin();
		Assert.True(TestGame.RunUntil(() => UIMain.current != null && UIUpdate.current == null, 120f));
		Assert.Equal(nUserNo, User.nUserNo);
		// The save from the server brings the played scene, 3 moved on to 4, and the love point 40
		// set before the scene.
		Assert.True(App.game.nHeroIndex == 1 && App.game.HeroInfos[0].nScene == 4 && App.game.GetLovePoint(1) == 40);
		SuperView.current.PopPopupAll();
		UIMain.current.OnBtnOption();
		TestGame.RunFrames(3);
		// Closing the option popup sends the next save report, and both the server's version and
		// the local one reach 2.
		UIPopupOption.current.OnPopupClosed();
		Assert.True(TestGame.RunUntil(() => user.nSaveVersion == 2 && User.saveVersion == 2));

		// A server save of the same version leaves the local save as it is.
		user.nHeroNum = 5;
		TestGame.Restart();
		Assert.True(TestGame.RunUntil(() => UIUpdate.current != null));
		Assert.Equal(1, App.game.nHeroIndex);
	}

	[Fact]
	public void CouponRefusesAnEmptyCodeAddsAGoodOnesGoldOnceAndRefusesItUsed()
	{
		// An empty code is turned away without a checkCoupon call; WELCOME then adds 500 gold and
		// closes the popup; the same code again gets the used message and no gold.
		TestGame.StartLoggedIn();
		int nGold = User.nUserGold;
		UIMain.current.OnBtnCoupon();
		TestGame.RunFrames(3);
		UIPopupCoupon.current.OnBtnOK();
		Assert.Equal(Language.GetString("COUPON_POPUP_TEXT_1"), TestGame.Alert());
		Assert.DoesNotContain("checkCoupon", TestGame.Server.Calls);
		Ok();

		UIPopupCoupon.current.m_ifCouponCode.text = "WELCOME";
		UIPopupCoupon.current.OnBtnOK();
		Assert.True(TestGame.RunUntil(() => TestGame.Alert() == "You received 500 gold!"));
		Assert.Null(UIPopupCoupon.current);
		Assert.Equal(nGold + 500, User.nUserGold);
		// The log line gives gold before, the change and gold after: with nGold 1000 it ends
		// 1000/+500/1500.
		Assert.True(Logged("SendALog user=" + User.nUserNo + " type=7 values=1,500," + nGold + "/+500/" + (nGold + 500)));
		Ok();

		UIMain.current.OnBtnCoupon();
		TestGame.RunFrames(3);
		UIPopupCoupon.current.m_ifCouponCode.text = "WELCOME";
		UIPopupCoupon.current.OnBtnOK();
		Assert.True(TestGame.RunUntil(() => TestGame.Alert() == Language.GetString("COUPON_POPUP_TEXT_101")));
		Assert.Equal(nGold + 500, User.nUserGold);
	}

	// A cell of the lobby's package popup pressed; the alert it brings.
	static string PressPackage(int a_nIndex)
	{
		// Cells are taken by child index, so each index follows the order in which the popup
		// builds its list.
		UIPackagePopup.current.m_tranList.GetChild(a_nIndex).GetComponent<PackageItem>().OnBtnItem();
		Assert.True(TestGame.RunUntil(() => TestGame.Alert() != null));
		return TestGame.Alert();
	}

	[Fact]
	public void BuyingWithGoldSucceedsOrShowsWhyNot()
	{
		TestGame.StartLoggedIn();
		int nGold = User.nUserGold;
		UIMain.current.OnBtnLobby();
		TestGame.RunFrames(2);
		UILobby.current.OnBtnPackage();
		TestGame.RunFrames(3);
		// Cell 2 costs 300 and succeeds; cell 0 then fails for want of gold, plays the need-gold
		// sound and opens the gold shop after its alert.
		Assert.Equal(Language.GetString("BUY_ITEM_SUCCESS_SUBSTORY"), PressPackage(2));
		Assert.True(User.HasItem(60005));
		Assert.Equal(nGold - 300, User.nUserGold);
		Ok();
		Assert.Equal(Language.GetString("BUY_ITEM_101"), PressPackage(0));
		Assert.Equal("effect_need_gold", SoundManager.current.Effect.clip.name);
		Ok();
		Assert.True(TestGame.RunUntil(() => SuperView.current.GetCurPopup() is UIBuyGoldPopup));
		UIBuyGoldPopup.current.OnBtnClose();
		Assert.False(User.HasItem(30101));

		GameServer.ServerStandIn.User user = TestGame.Server.GetUser(User.nUserNo);
		user.nGold = 5000;
		user.ltItems.Add(60010);		// bought on another phone
		// Cell 3's item was added only on the server, yet the purchase is refused with
		// BUY_ITEM_102.
		Assert.Equal(Language.GetString("BUY_ITEM_102"), PressPackage(3));
		Ok();
		Assert.Equal(Language.GetString("BUY_ITEM_SUCCESS"), PressPackage(0));
		Assert.True(User.HasItem(30101));
		// The local gold was nGold − 300 before, so 3500 can only come from the server's 5000 less
		// the price of 30101.
		Assert.Equal(3500, User.nUserGold);
		Ok();
		int nCalls = TestGame.Server.Calls.Count;
		Assert.Equal(Language.GetString("ALREADY_HAVE_ITEM_POPUP_MESSAGE"), PressPackage(0));
		Ok();
		EngineHost.InternetReachable = false;
		Assert.Equal(Language.GetString("CHECK_INTERNET"), PressPackage(4));
		// No server call since nCalls was taken: the owned item and the missing connection are
		// both turned away locally.
		Assert.Equal(nCalls, TestGame.Server.Calls.Count);
	}

	static string Pref(string a_strKey)
	{
		return PlayerPrefs.GetString(a_strKey, "");
	}

	// The gold shop's first cell (gold_1000) pressed.
	static void PressIabCell()
	{
		UIMain.current.OnBtnShop();
		TestGame.RunFrames(3);
		UIBuyGoldPopup.current.m_tranIabList.GetChild(0).GetComponent<InAppBtnItem>().OnBtnItem();
	}

	[Fact]
	public void InAppPurchaseGrantsNothingUnpaidAndRefusesAnOwnedPass()
	{
		// Without NextPurchasePaid the purchase is not paid: no queue entry, no verify call, no
		// gold, and the loading popup is gone.
		TestGame.StartLoggedIn();
		int nGold = User.nUserGold;
		PressIabCell();
		TestGame.RunFrames(30);
		Assert.Contains("CallBuyItemIAB gold_1000", NativePluginStandIn.Calls);
		// Joining the two keys checks that both are empty in one assert.
		Assert.Equal("", Pref("IAB_QUEUE") + Pref("IAB_QUEUE_END_LIST"));
		Assert.DoesNotContain("billing_aos_verify.php", TestGame.Server.Calls);
		Assert.Equal(nGold, User.nUserGold);
		Assert.False(TestGame.Loading());

		// The package popup's special pass, paid and verified, is owned: pressed again it is refused.
		SuperView.current.PopPopupAll();
		// BillingPaid makes the server's verify accept, and NextPurchasePaid makes the plugin
		// report the next purchase as paid; the later test shows the second flag alone grants
		// nothing.
		TestGame.Server.BillingPaid = true;
		NativePluginStandIn.NextPurchasePaid = true;
		UIMain.current.OnBtnLobby();
		TestGame.RunFrames(2);
		UILobby.current.OnBtnPackage();
		TestGame.RunFrames(3);
		UIPackagePopup.current.m_tranList.GetChild(1).GetComponent<PackageItem>().OnBtnItem();
		Assert.True(TestGame.RunUntil(() => User.HasItem(31001) && !TestGame.Loading()));
		Assert.Contains("CallBuyItemIAB special_pass", NativePluginStandIn.Calls);
		TestGame.RunFrames(3);
		SuperView.current.PopPopupAll();
		UILobby.current.OnBtnPackage();
		TestGame.RunFrames(3);
		// The pass 31001 is owned, so pressing its cell again brings the already-have alert.
		Assert.Equal(Language.GetString("ALREADY_HAVE_ITEM_POPUP_MESSAGE"), PressPackage(1));
	}

	[Fact]
	public void APaidPurchaseIsKeptAcrossARestartAndGrantsGoldOnlyWhenVerifiedPaid()
	{
		// A paid order is kept in IAB_QUEUE across a restart. It is verified and moved to
		// IAB_QUEUE_END_LIST, but without BillingPaid there is no procIAB call and no gold.
		TestGame.StartLoggedIn();
		int nGold = User.nUserGold;
		NativePluginStandIn.NextPurchasePaid = true;
		PressIabCell();
		// The product id inside IAB_QUEUE shows that the paid order was recorded locally.
		Assert.True(TestGame.RunUntil(() => Pref("IAB_QUEUE").Contains("<pid>gold_1000</pid>")));

		TestGame.Restart();
		Assert.True(TestGame.RunUntil(() => Pref("IAB_QUEUE_END_LIST").Contains("<pid>gold_1000</pid>")));
		Assert.Equal("", Pref("IAB_QUEUE"));
		Assert.Contains("billing_aos_verify.php", TestGame.Server.Calls);
		Assert.DoesNotContain("procIAB", TestGame.Server.Calls);
		Assert.Equal(nGold, User.nUserGold);

		Assert.True(TestGame.RunUntil(() => UIMain.current != null && UIUpdate.current == null, 120f));
		TestGame.RunFrames(3);
		SuperView.current.PopPopupAll();
		TestGame.Server.BillingPaid = true;
		NativePluginStandIn.NextPurchasePaid = true;
		PressIabCell();
		Assert.True(TestGame.RunUntil(() => TestGame.Alert() != null));
		// The expected text is the localized template with [GOLD] replaced by HString's money form
		// of 1000.
		Assert.Equal(Language.GetString("IAB_RESULT_POPUP_MESSAGE").Replace("[GOLD]", HString.ToMoneyString(1000)), TestGame.Alert());
		Assert.Equal(nGold + 1000, User.nUserGold);
	}
}
