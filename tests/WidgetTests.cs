using System.Collections.Generic;
using AvocadoSDK_Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Components that no screen of the game holds (their prefabs are not here): each on an object as its prefab would hold it.
public class WidgetTests
{
	// An instance of a prefab that holds the given components and a T, its references blank placeholders as the engine fills them.
	static T Instance<T>(params System.Type[] a_arrOthers) where T : Component
	{
		GameObject objPrefab = EngineHost.CreatePrefab(typeof(T).Name);
		foreach (System.Type type in a_arrOthers)
			objPrefab.AddComponent(type);
		objPrefab.AddComponent<T>();
		// Returns the T on the instantiated copy, not the one on the prefab.
		return Object.Instantiate(objPrefab).GetComponent<T>();
	}

	// The mouse at (a_fX, a_fY), in pixels from the screen's lower-left, held or not for a_nFrames frames.
	static void Mouse(float a_fX, float a_fY, bool a_bDown, int a_nFrames)
	{
		EngineHost.SetMouse(new Vector3(a_fX, a_fY, 0), a_bDown);
		TestGame.RunFrames(a_nFrames);
	}

	static int SdkLines(string a_strStart)
	{
		return EngineHost.LogLines.FindAll(l => l.StartsWith(a_strStart)).Count;
	}

	[Fact]
	public void TheSdkDemoSendsALogAtItsStartAndOnItsButtonAndShowsTheNoticeOnlyWhileTheBannerFlagIsSet()
	{
		TestGame.Fresh(false, false);
		// One frame is enough for the demo's start to send its log.
		new GameObject("Sample").AddComponent<Sample>();
		TestGame.RunFrames(1);
		Assert.Equal(1, SdkLines("[AvocadoSDK] SendALog"));
		// 800 pixels high: "Send Log" is the top 150, "Show Notice" the 150 below it.
		Mouse(150, 725, true, 1);
		// Y 725 lies between 650 and 800, inside the top button.
		Mouse(150, 725, false, 1);
		Assert.Equal(2, SdkLines("[AvocadoSDK] SendALog"));
		// Y 575 lies between 500 and 650, inside the button below.
		Mouse(150, 575, true, 1);
		Mouse(150, 575, false, 1);
		Assert.Equal(1, SdkLines("[AvocadoSDK] ShowANotice"));
		// Reset clears the plugin's state, after which the notice button logs nothing and the log
		// count stays at 2.
		AvocadoSDK_Unity_Plugin.Reset();
		Mouse(150, 575, true, 1);
		Mouse(150, 575, false, 1);
		Assert.Equal(1, SdkLines("[AvocadoSDK] ShowANotice"));
		Assert.Equal(2, SdkLines("[AvocadoSDK] SendALog"));
	}

	[Fact]
	public void AButtonClicksOnAPressReleasedInsideItsAreaAndReportsALongPress()
	{
		TestGame.Fresh(false, false);
		HButton button = Instance<HButton>();
		Sprite sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.zero);
		button.SpriteImages = new Sprite[] { sprite, sprite };
		button.SetTouchPolygonAutoUpdate(false);
		// Touches count only inside 0..100 on both axes, so x 150 below is outside.
		button.SetTouchRect(new Rect(0, 0, 100, 100));
		button.SetLongTouchRecTime(0.2f);
		List<string> ltEvents = new List<string>();
		button.SetCallbackFunc(null, null, () => ltEvents.Add("click"), () => ltEvents.Add("long"));
		Mouse(150, 50, true, 2);
		Mouse(150, 50, false, 1);
		Assert.Empty(ltEvents);
		Mouse(50, 50, true, 2);
		Mouse(50, 50, false, 1);
		Assert.Equal(new[] { "click" }, ltEvents);
		// Fifteen frames outlast the 0.2 s long-press time, so "long" fires while held and the
		// release still clicks.
		Mouse(50, 50, true, 15);
		Mouse(50, 50, false, 1);
		Assert.Equal(new[] { "click", "long", "click" }, ltEvents);
	}

	[Fact]
	public void ARotatedButtonsOutlineTurnsOnceAroundItsCentreAndAFingerLiftedOutsideEndsThePress()
	{
		TestGame.Fresh(false, false);
		new GameObject("Main Camera").AddComponent<Camera>();
		HButton button = Instance<HButton>();
		Sprite sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.zero);
		button.SpriteImages = new Sprite[] { sprite, sprite };
		// A bar 200 wide and 20 high around the button's centre, the screen's centre (225, 400), turned a quarter.
		button.VectorTouchAreaFromCenter = true;
		button.VectorTouchArea = new Vector2[] { new Vector2(-100, -10), new Vector2(100, -10), new Vector2(100, 10), new Vector2(-100, 10) };
		// This is a quarter turn about z, so the bar becomes 20 wide and 200 high: x 215..235, y
		// 300..500, which contains (225, 480).
		button.transform.rotation = new Quaternion(0, 0, 0.7071068f, 0.7071068f);
		List<string> ltEvents = new List<string>();
		button.SetCallbackFunc(null, null, () => ltEvents.Add("click"), null);
		button.SetTouchUpFunc(() => ltEvents.Add("up"));
		Mouse(225, 480, true, 1);
		Mouse(225, 480, false, 1);
		Assert.Equal(new[] { "click", "up" }, ltEvents);

		// Turns mouse checking off, so the button reads the touches set below.
		HButton.HUIBUTTON_CHECK_MOUSE = false;
		ltEvents.Clear();
		EngineHost.SetTouches(new Touch { fingerId = 0, position = new Vector2(225, 480), phase = TouchPhase.Began });
		TestGame.RunFrames(1);
		// X 400 is outside the 215..235 strip, so the press ends with "up" and no click.
		EngineHost.SetTouches(new Touch { fingerId = 0, position = new Vector2(400, 480), phase = TouchPhase.Moved });
		TestGame.RunFrames(2);
		Assert.Equal(new[] { "up" }, ltEvents);
	}

	[Fact]
	public void AToggleFlipsItsSpriteOnAClickAndReportsTheState()
	{
		TestGame.Fresh(false, false);
		HButtonToggle toggle = Instance<HButtonToggle>(typeof(Button));
		bool bReported = false;
		toggle.Callback = (b, t) => bReported = b;
		// On its first frame the toggle shows its off sprite.
		TestGame.RunFrames(1);
		Assert.Same(toggle.SprSpriteOff, toggle.ImageTarget.sprite);
		// The Button's click runs synchronously, flipping the sprite and passing true to the
		// callback.
		toggle.GetComponent<Button>().onClick.Invoke();
		Assert.Same(toggle.SprSpriteOn, toggle.ImageTarget.sprite);
		Assert.True(bReported);
	}

	[Fact]
	public void AGaugeShowsThePartOfItsSpriteThatItsValueGives()
	{
		TestGame.Fresh(false, false);
		HGauge gauge = Instance<HGauge>();
		gauge.CurrentGauge = 0.25f;
		TestGame.RunFrames(1);
		// The placeholder sprite is 100 by 100, and a value of 0.25 keeps 25 of its width and all
		// of its height.
		Assert.Equal(25f, gauge.SpriteRendererObject.sprite.rect.width);
		Assert.Equal(100f, gauge.SpriteRendererObject.sprite.rect.height);
		// The cursor moves to the value itself.
		Assert.Equal(0.25f, gauge.ObjectCursor.transform.localPosition.x);
	}

	[Fact]
	public void TheSizeReloaderSwitchesItsFitterBackOnAfterItsDelay()
	{
		TestGame.Fresh(false, false);
		ContentsSizeReloader reloader = Instance<ContentsSizeReloader>();
		reloader.Delay = 0.5f;
		// Ten frames fall inside the 0.5 s delay, and by twenty the fitter is on again.
		TestGame.RunFrames(10);
		Assert.False(reloader.contentSizeFilter.enabled);
		TestGame.RunFrames(10);
		Assert.True(reloader.contentSizeFilter.enabled);
	}

	[Fact]
	public void AnEventCardLoadsItsUrlIntoItsImageAndKeepsItForAnEmptyEntry()
	{
		TestGame.Fresh(true, false);
		EventCardPageItem card = Instance<EventCardPageItem>(typeof(Image), typeof(ResLoader));
		// The resLoader field is wired by hand to the ResLoader added above.
		card.resLoader = card.GetComponent<ResLoader>();
		Image image = card.GetComponent<Image>();
		card.OnUpdateItem(TestGame.Server.Url + "/img/card1.png");
		Assert.True(TestGame.RunUntil(() => image.sprite != null));
		Sprite sprite = image.sprite;
		// An empty entry leaves the loaded sprite in place.
		card.OnUpdateItem("");
		TestGame.RunFrames(2);
		Assert.Same(sprite, image.sprite);
	}
}
