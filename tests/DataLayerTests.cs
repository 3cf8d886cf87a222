using System.Data;
using UnityEngine;
using Xunit;

public class DataLayerTests
{
	static DataManager.AppData App { get { return DataManager.shared().appData; } }

	static void LaunchToLogo()
	{
		Assert.True(TestGame.RunUntil(() => SuperView.current != null && SuperView.current.GetCurView() != null));
	}

	[Fact]
	public void TwoLaunchesOnOneDayCountTwoAndBothAreReported()
	{
		TestGame.Fresh();
		LaunchToLogo();
		TestGame.Restart();
		LaunchToLogo();
		DataTable days = App.dbItem.dbItem.ExecuteQuery("SELECT LaunchCount FROM AppLaunch");
		Assert.Equal(1, days.Rows.Count);
		Assert.Equal("2", days.Rows[0]["LaunchCount"].ToString());
		DataTable log = App.dbItem.dbItem.ExecuteQuery("SELECT TodayFirstLaunch, Reported FROM AppLaunchLog ORDER BY AppLaunchLogNo");
		Assert.Equal(2, log.Rows.Count);
		Assert.Equal("1", log.Rows[0]["TodayFirstLaunch"].ToString());
		Assert.Equal("0", log.Rows[1]["TodayFirstLaunch"].ToString());
		Assert.Equal("", App.dbItem.GetNotReportedLaunchData());
		Assert.Equal(2, TestGame.Server.Calls.FindAll(c => c == "userAppLaunch").Count);
	}

	[Fact]
	public void TheLanguageChosenInTheOptionsSwitchesTheTableAndSurvivesARestart()
	{
		TestGame.StartLoggedIn();
		Assert.Equal("OK", Language.GetString("POPUP_OK"));
		SuperView.current.PushOptionPopup();
		TestGame.RunFrames(2);
		UIPopupOption.current.SelectLanguage(0);
		Assert.Equal("확인", Language.GetString("POPUP_OK"));
		TestGame.Restart();
		LaunchToLogo();
		Assert.Equal("레오", Language.GetString("HERO_1_NAME"));
		Language.LANGUAGE_TYPE = 3;
		Assert.Equal("レオ", Language.GetString("HERO_1_NAME"));
	}

	[Fact]
	public void ALoginReplyGivesTheUsersItemsEventsMissionsAndGold()
	{
		TestGame.StartLoggedIn();
		GameServer.ServerStandIn.User user = TestGame.Server.GetUser(App.user.nUserNo);
		user.ltItems.Add(30001);
		user.ltEvents.Add(3001);
		user.dicMissions[15001] = 2;
		user.nGold = 4321;
		bool bDone = false;
		AppManager.current.TryGuestLogin(b => bDone = b);
		Assert.True(TestGame.RunUntil(() => bDone));
		Assert.True(App.user.HasItem(30001));
		Assert.False(App.user.HasItem(30002));
		Assert.True(App.user.HasEvent(3001));
		Assert.False(App.user.HasEvent(3002));
		Assert.Equal(2, App.user.GetMissionCount(15001));
		Assert.Equal(4321, App.user.nUserGold);
		Assert.False(App.user.HasPackageItems("30001,30002"));
		App.user.AddTemporaryItem(30002, true);
		Assert.True(App.user.HasPackageItems("30001,30002"));
	}

	[Fact]
	public void TheSaveAndOptionsSurviveARestartAndTheUserLogsInAgain()
	{
		TestGame.StartLoggedIn();
		int nUserNo = App.user.nUserNo;
		App.game.nHeroIndex = 2;
		App.game.HeroInfos[1].nScene = 3;
		App.game.SetLovePoint(2, 40);
		SuperView.current.PushOptionPopup();
		TestGame.RunFrames(2);
		UIPopupOption popup = UIPopupOption.current;
		popup.SetAlram();
		popup.NameField.text = "Mina";
		popup.BGMBar.value = 0.25f;
		popup.SetBGMVolume();
		popup.OnPopupClosed();
		Assert.True(TestGame.RunUntil(() => TestGame.Server.GetUser(nUserNo).strExtra.Contains("Mina")));

		TestGame.Restart();
		Assert.True(TestGame.RunUntil(() => UILogin.current != null && TestGame.Server.Calls.FindAll(c => c == "login").Count == 2));
		Assert.Equal(nUserNo, App.user.nUserNo);
		Assert.Single(TestGame.Server.Users);
		Assert.Equal("Mina", App.game.strPlayerName);
		Assert.Equal(2, App.game.nHeroIndex);
		Assert.Equal(3, App.game.HeroInfos[1].nScene);
		Assert.Equal(40, App.game.GetLovePoint(2, true));
		Assert.Equal(0.25f, App.option.BGMVolume);
		Assert.Equal(0.25f, SoundManager.current.BGM.volume);
		Assert.False(App.option.bPushEnable);
	}
}
