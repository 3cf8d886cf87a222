using System.Data;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheLaunchReachesTheLogoViewThroughTheServer()
	{
		TestGame.Fresh();
		Assert.True(TestGame.RunUntil(() => SuperView.current != null && SuperView.current.GetCurView() is UILogo));
		Assert.Contains("getAppData", TestGame.Server.Calls);
		Assert.Contains("userAppLaunch", TestGame.Server.Calls);
		DataTable launches = DataManager.shared().appData.dbItem.dbItem.ExecuteQuery("SELECT * FROM AppLaunchLog");
		Assert.Equal(1, launches.Rows.Count);
	}

	[Fact]
	public void WithoutTheServerTheLaunchEndsInTheQuitAlert()
	{
		TestGame.Fresh(false);
		Assert.True(TestGame.RunUntil(() => NativePluginStandIn.Calls.Exists(c => c.StartsWith("CallSimpleAlert"))));
		Assert.Contains(NativePluginStandIn.Calls, c => c.Contains(Language.GetString("CHECK_INTERNET_POPUP_APP_QUIT")));
		Assert.Null(SuperView.current);
	}
}
