using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using Xunit;

// Issue 7: the outside services reached through their stand-ins, from the game's own calls.
public class ServicesTests
{
	static DataManager.AppData App { get { return DataManager.shared().appData; } }

	// Logged in, and the screens have gone on to the main view (the login view logs in once more).
	static void StartAtMain()
	{
		TestGame.StartLoggedIn();
		Assert.True(TestGame.RunUntil(() => UIMain.current != null, 60));
	}

	// The movie-ad button: which network played, and the frames until the ad's result was shown.
	static string WatchMovieAd()
	{
		int nGold = App.user.nUserGold;
		string strNetwork = null;
		AppManager.current.CallMovieAd();
		TestGame.RunUntil(() =>
		{
			if (Advertisement.isShowing) strNetwork = "UnityAds";
			if (RewardBasedVideoAd.Instance.Showing) strNetwork = "AdmobVideoAd";
			return App.user.nUserGold > nGold && !TestGame.Loading();
		});
		Assert.Equal(nGold + 300, App.user.nUserGold);
		Assert.Equal(Language.GetString("MOVIE_AD_REWARD_MESSAGE").Replace("[AMOUNT]", "300"), TestGame.Alert());
		return strNetwork;
	}

	[Fact]
	public void MovieAdsRotateThroughTheNetworksInThePriorityOrder()
	{
		StartAtMain();
		AdManager.current.SetMovieAdPriority("AdmobVideoAd,UnityAds");
		List<string> ltShown = new List<string>();
		for (int i = 0; i < 3; i++)
			ltShown.Add(WatchMovieAd());
		Assert.Equal(new[] { "AdmobVideoAd", "UnityAds", "AdmobVideoAd" }, ltShown);
		TestGame.RunFrames(30);
		Assert.Equal(3, TestGame.Server.Calls.FindAll(c => c == "movieAdReward").Count);
	}

	[Fact]
	public void AMovieAdThatNeverLoadsReportsMinusOne()
	{
		StartAtMain();
		AdStandIn.FailToLoad = true;
		int nGold = App.user.nUserGold;
		string strToast = "CallToast " + Language.GetString("MOVIE_AD_FAILED_1_MESSAGE");
		AdManager.current.SetMovieAdPriority("UnityAds,AdmobVideoAd");
		foreach (int nCount in new[] { 1, 2 })
		{
			AppManager.current.CallMovieAd();
			Assert.True(TestGame.RunUntil(() => NativePluginStandIn.Calls.FindAll(c => c == strToast).Count == nCount), "toast " + nCount);
			Assert.False(TestGame.Loading());
		}
		Assert.Equal(nGold, App.user.nUserGold);
		Assert.DoesNotContain("movieAdReward", TestGame.Server.Calls);
	}

	[Fact]
	public void GoogleLogInEndsLoggedInAsTheStandInsAddress()
	{
		TestGame.Fresh();
		Assert.True(TestGame.RunUntil(() => UILogin.current != null));
		NativePluginStandIn.GoogleEmail = "player@example.com";
		bool? bResult = null;
		AppManager.current.TryGoogleLogin(b => bResult = b);
		Assert.True(TestGame.RunUntil(() => bResult != null));
		Assert.True(bResult.Value && App.user.bLogin);
		Assert.Equal("player@example.com", App.user.strUserAcntID);
		Assert.Equal(1, App.user.nUserAcntType);
		Assert.Equal("player@example.com", TestGame.Server.GetUser(App.user.nUserNo).strAcntID);
	}

	[Fact]
	public void InAppBillingAnsweredUnpaidLeavesGoldAndItemsAsTheyWere()
	{
		TestGame.StartLoggedIn();
		int nGold = App.user.nUserGold;
		List<int> ltResults = new List<int>();
		// The store answers unpaid (the user cancelled): nothing is queued, verified or granted.
		AppManager.current.InAppBilling("special_pass", ltResults.Add);
		Assert.True(TestGame.RunUntil(() => NativePluginStandIn.Calls.Contains("CallBuyItemIAB special_pass")));
		TestGame.RunFrames(30);
		Assert.Equal(nGold, App.user.nUserGold);
		Assert.False(App.user.HasItem(31001));
		Assert.DoesNotContain("billing_aos_verify.php", TestGame.Server.Calls);
		Assert.Empty(ltResults);
		// The same purchase paid at the store and verified by a test's own call does grant the item.
		NativePluginStandIn.NextPurchasePaid = true;
		TestGame.Server.BillingPaid = true;
		AppManager.current.InAppBilling("special_pass", ltResults.Add);
		Assert.True(TestGame.RunUntil(() => ltResults.Count > 0));
		Assert.Equal(new[] { 1 }, ltResults);
		Assert.True(App.user.HasItem(31001));
	}
}
