using System.Data;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheLaunchReachesTheLogoViewThroughTheServerAndTwoLaunchesOnOneDayCountTwoAndAreBothReported()
	{
		TestGame.Fresh();
		Assert.True(TestGame.RunUntil(() => SuperView.current != null && SuperView.current.GetCurView() is UILogo));
		Assert.Contains("getAppData", TestGame.Server.Calls);
		TestGame.Restart();
		Assert.True(TestGame.RunUntil(() => SuperView.current != null && SuperView.current.GetCurView() is UILogo));
		DBItem db = DataManager.shared().appData.dbItem;
		DataTable days = db.dbItem.ExecuteQuery("SELECT LaunchCount FROM AppLaunch");
		// Both launches share one AppLaunch row, whose count reaches 2.
		Assert.Equal(1, days.Rows.Count);
		Assert.Equal("2", days.Rows[0]["LaunchCount"].ToString());
		DataTable log = db.dbItem.ExecuteQuery("SELECT TodayFirstLaunch, Reported FROM AppLaunchLog ORDER BY AppLaunchLogNo");
		Assert.Equal(2, log.Rows.Count);
		Assert.Equal("1", log.Rows[0]["TodayFirstLaunch"].ToString());
		// Only the first log row is marked as the day's first launch.
		Assert.Equal("0", log.Rows[1]["TodayFirstLaunch"].ToString());
		Assert.Equal(new[] { "1", "1" }, new[] { log.Rows[0]["Reported"].ToString(), log.Rows[1]["Reported"].ToString() });
		Assert.Equal(2, TestGame.Server.Calls.FindAll(c => c == "userAppLaunch").Count);
	}

	[Fact]
	public void WithoutTheServerTheLaunchEndsInTheQuitAlert()
	{
		TestGame.Fresh(false);
		Assert.True(TestGame.RunUntil(() => NativePluginStandIn.Calls.Exists(c => c.StartsWith("CallSimpleAlert"))));
		Assert.Contains(NativePluginStandIn.Calls, c => c.Contains(Language.GetString("CHECK_INTERNET_POPUP_APP_QUIT")));
		// The launch never builds a navigator.
		Assert.Null(SuperView.current);
	}
}
