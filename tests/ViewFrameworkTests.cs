/*
 * Drives the view navigator with the back key, button handlers and frame steps, starting from a
 * guest log-in. Escape presses the back key for exactly one frame. ToMain returns a navigator at
 * the main view with no popups, so every test counts views and popups from a known start. The
 * frame runs between steps let open and close animations finish, because handlers such as the
 * alert's ignore input while a popup animates.
 */
using System;
using UnityEngine;
using Xunit;

public class ViewFrameworkTests
{
	static void Escape()
	{
		EngineHost.PressKey(KeyCode.Escape);
		TestGame.RunFrames(1);
	}

	// From the login view (whose terms popup the back key cannot close) through the guest button to
	// the main view (the server's app values may turn the banner on), then the "download complete" alert and the attendance popup are closed.
	static SuperView ToMain(bool a_bBanner = false)
	{
		TestGame.Fresh();
		if (a_bBanner)
			TestGame.Server.SetAppValue("ADMOB_USE_BANNER", "1");
		Assert.True(TestGame.RunUntil(() => SuperView.current != null && SuperView.current.GetCurPopup() is UIPopupTerm));
		// The terms popup finishes opening before the back key is tried on it; the type check
		// below shows it stays.
		TestGame.RunFrames(7);
		Escape();
		UIPopupTerm term = Assert.IsType<UIPopupTerm>(SuperView.current.GetCurPopup());
		term.OnCheckBtn();
		term.OnOkBtn();
		UILogin.current.OnBtnGuestLogin();
		// The wait is long because the update view's download runs before the main view and its
		// alert appear.
		Assert.True(TestGame.RunUntil(() => UIMain.current != null && TestGame.Alert() != null, 60));
		TestGame.RunFrames(5);
		((UIPopupAlert2)SuperView.current.GetCurPopup()).OnBtnOK();
		TestGame.RunFrames(5);
		((UIAttendancePopup)SuperView.current.GetCurPopup()).OnBtnClose();
		// Every test that uses this starts with exactly one view and no popup.
		Assert.Equal(0, SuperView.current.GetPopupCount());
		return SuperView.current;
	}

	[Fact]
	public void TheBackKeyClosesThePopupThenTheViewThenAsksToQuitAndDropsRepeatsWithinAFifthOfASecond()
	{
		SuperView sv = ToMain();
		UIMain.current.OnBtnLobby();
		TestGame.RunFrames(2);
		UILobby.current.OnBtnOption();
		TestGame.RunFrames(7);
		// The first press closes the option popup and leaves the main and lobby views.
		Escape();
		Assert.Equal(0, sv.GetPopupCount());
		Assert.Equal(2, sv.GetViewCount());
		// A second press one frame later counts as a repeat and is dropped.
		Escape();
		Assert.Equal(2, sv.GetViewCount());
		// After six more frames the repeat window has passed, so the next press pops the lobby.
		TestGame.RunFrames(6);
		Escape();
		Assert.Equal(1, sv.GetViewCount());
		Assert.IsType<UIMain>(sv.GetCurView());
		TestGame.RunFrames(7);
		// With only the main view left, the back key opens the quit popup instead of popping a
		// view.
		Escape();
		UIPopupQuit popup = Assert.IsType<UIPopupQuit>(sv.GetCurPopup());
		Assert.Equal(1, sv.GetViewCount());

		// The quit popup's buttons: the invite link pays its event, quit quits.
		TestGame.RunFrames(7);
		popup.OnBtnKakaoLink();
		TestGame.RunFrames(2);
		Assert.Contains("CallKakaoLink <Message>Play with me</Message>", NativePluginStandIn.Calls);
		Assert.True(TestGame.RunUntil(() => TestGame.Alert() == "[Invite a friend] You got 500 gold!"));
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Statistics.ContainsKey("KAKAO_LINK_TOTAL")));
		popup.OnBtnQuit();
		TestGame.RunFrames(2);
		// The quit button shows up only as the host's quit request.
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void ATallScreenMatchesTheCanvasWidthAndScalesByAThird()
	{
		TestGame.Fresh();
		Screen.SetResolution(1080, 2400, false);
		Assert.True(TestGame.RunUntil(() => SuperView.current != null));
		// At 1080 by 2400 the canvas matches width (0); at 1080 by 1920 below it matches height
		// (1).
		Assert.Equal(0f, DataManager.fCanvasMatch);
		Vector2 scale = SuperView.current.GetScreenScale();
		Assert.Equal(0.333f, scale.x, 3);
		Assert.Equal(0.333f, scale.y, 3);
		// No frame runs after the change, so GetScreenScale itself re-reads the screen and updates
		// the match value.
		Screen.SetResolution(1080, 1920, false);
		scale = SuperView.current.GetScreenScale();
		Assert.Equal(1f, DataManager.fCanvasMatch);
		Assert.Equal(0.4167f, scale.x, 3);
		Assert.Equal(0.4167f, scale.y, 3);
	}

	static bool BannerShown()
	{
		return AdStandIn.LastBanner != null && AdStandIn.LastBanner.Visible && !AdStandIn.LastBanner.Destroyed;
	}

	[Fact]
	public void TheBannerShowsOnTheMainViewOnlyWithoutAPopup()
	{
		ToMain(true);
		UIMain.current.OnBtnOption();
		TestGame.RunFrames(3);
		// Any popup over the main view hides the banner.
		Assert.False(BannerShown());
		UIPopupOption.current.OnPopupClosed();
		TestGame.RunFrames(3);
		Assert.True(BannerShown());
		UIMain.current.OnBtnSelectHero();
		TestGame.RunFrames(3);
		// A view pushed over the main view hides it as well, and going back shows it again.
		Assert.False(BannerShown());
		Escape();
		TestGame.RunFrames(3);
		Assert.True(BannerShown());
	}

	// The option popup's log-out asks with two buttons, and its OK tells the log-out with one.
	[Fact]
	public void TheAlertAnswersOkOnlyAfterItsCloseAnimationAndCancelOrBackDoNothing()
	{
		SuperView sv = ToMain();
		UIMain.current.OnBtnOption();
		TestGame.RunFrames(7);
		UIPopupOption.current.OnBtnLogout();
		TestGame.RunFrames(1);
		UIPopupAlert2 alert = (UIPopupAlert2)sv.GetCurPopup();
		Assert.Equal(new[] { false, true }, Array.ConvertAll(alert.m_objType, o => o.activeSelf));	// two buttons
		alert.OnBtnCancel();		// ignored while it opens
		TestGame.RunFrames(5);
		Assert.Same(alert, sv.GetCurPopup());
		// After five frames the alert has opened, and cancel closes it, leaving the option popup
		// on top.
		alert.OnBtnCancel();
		TestGame.RunFrames(5);
		Assert.Same(UIPopupOption.current, sv.GetCurPopup());

		UIPopupOption.current.OnBtnLogout();
		TestGame.RunFrames(6);
		alert = (UIPopupAlert2)sv.GetCurPopup();
		alert.OnBtnOK();
		// The second tap is ignored, and the alert stays on top until its close animation ends.
		alert.OnBtnOK();
		Assert.Same(alert, sv.GetCurPopup());
		TestGame.RunFrames(5);
		Assert.Equal(Language.GetString("LOGOUT_SUCCESS"), TestGame.Alert());
		// The option popup and the log-out notice.
		Assert.Equal(2, sv.GetPopupCount());
		Assert.Equal(new[] { true, false }, Array.ConvertAll(((UIPopupAlert2)sv.GetCurPopup()).m_objType, o => o.activeSelf));	// one button
		TestGame.RunFrames(6);
		// The back key closes only the notice.
		Escape();
		TestGame.RunFrames(5);
		Assert.Same(UIPopupOption.current, sv.GetCurPopup());
		// A stored user number remains after the log-out.
		Assert.True(PlayerPrefs.GetInt("USER_NO", 0) > 0);
	}
}
