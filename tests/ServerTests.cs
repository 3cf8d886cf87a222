using System;
using Xunit;

// Issue 6: the client's requests reaching the server stand-in, through ServerData as the game calls it.
public class ServerTests
{
	static DataManager.AppData App { get { return DataManager.shared().appData; } }

	// The launch up to the login view, which waits for a button (no saved user to log in again).
	static void Launch()
	{
		TestGame.Fresh();
		Assert.True(TestGame.RunUntil(() => UILogin.current != null));
		TestGame.RunFrames(2);
	}

	// Runs a ServerData call that answers through a CallbackFuncResponse; returns its result code.
	static int Call(Action<ServerData.CallbackFuncResponse> a_call)
	{
		int nRcode = int.MinValue;
		a_call((rc, data) => nRcode = rc);
		Assert.True(TestGame.RunUntil(() => nRcode != int.MinValue));
		return nRcode;
	}

	[Fact]
	public void LoginWithAKnownAccountGivesTheSameUserAndANewAccountANewOne()
	{
		Launch();
		Assert.Equal(1, Call(cb => App.server.Login("acnt-1", 1, cb)));
		int nUserNo = App.user.nUserNo;
		Assert.True(nUserNo > 0 && App.user.bLogin);
		Assert.Equal(1, Call(cb => App.server.Login("acnt-1", 1, cb)));
		Assert.Equal(nUserNo, App.user.nUserNo);
		Assert.Equal(1, Call(cb => App.server.Login("acnt-2", 1, cb)));
		Assert.NotEqual(nUserNo, App.user.nUserNo);
	}

	[Fact]
	public void ACouponAddsItsGoldOnceThenGives101_UnknownAndExpiredCodesGiveNothing()
	{
		Launch();
		Call(cb => App.server.Login("acnt-1", 1, cb));
		int nGold = App.user.nUserGold;
		Assert.Equal(1, Call(cb => App.server.CheckCoupon("WELCOME", "", cb)));
		Assert.Equal(nGold + 500, App.user.nUserGold);
		Assert.Equal(101, Call(cb => App.server.CheckCoupon("WELCOME", "", cb)));
		Assert.Equal(100, Call(cb => App.server.CheckCoupon("NOSUCHCODE", "", cb)));
		Assert.Equal(102, Call(cb => App.server.CheckCoupon("OLDCODE", "", cb)));
		Assert.Equal(nGold + 500, App.user.nUserGold);
		Assert.Equal(nGold + 500, TestGame.Server.GetUser(App.user.nUserNo).nGold);
	}

	[Fact]
	public void BuyItemTakesThePriceOnce_WithoutEnoughGoldGives101AndKeepsGold()
	{
		Launch();
		Call(cb => App.server.Login("acnt-1", 1, cb));
		int nGold = App.user.nUserGold;		// 1000 start gold, plus the first day's attendance
		Assert.Equal(1, Call(cb => App.server.BuyItem(30003, cb)));
		Assert.Equal(nGold - 700, App.user.nUserGold);
		Assert.True(App.user.HasItem(30003));
		Assert.Equal(102, Call(cb => App.server.BuyItem(30003, cb)));
		Assert.Equal(101, Call(cb => App.server.BuyItem(31001, cb)));
		Assert.Equal(nGold - 700, App.user.nUserGold);
		Assert.False(App.user.HasItem(31001));
	}
}
