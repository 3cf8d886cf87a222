using AvocadoSDK_Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WidgetTests
{
	static Sprite Spr(int w) { return Sprite.Create(new Texture2D(w, 40), new Rect(0, 0, w, 40), Vector2.zero); }
	static T Make<T>() where T : Component
	{
		GameObject p = EngineHost.CreatePrefab(typeof(T).Name);
		return Object.Instantiate(p.AddComponent<T>().gameObject).GetComponent<T>();
	}
	static void Frames(int n) { TestGame.RunFrames(n); }
	static void Wait(System.Func<bool> a_cond) { Assert.True(TestGame.RunUntil(a_cond)); }
	static void Mouse(float x, bool down, int frames) { EngineHost.SetMouse(new Vector3(x, 50, 0), down); Frames(frames); }

	[Fact]
	public void WidgetsAndTheSdkDemoFollowTheirInputs()
	{
		TestGame.Fresh(false, false);
		HButton b = new GameObject("btn").AddComponent<SpriteRenderer>().gameObject.AddComponent<HButton>();
		b.SpriteImages = new[] { Spr(100), Spr(100) };
		b.SetTouchPolygonAutoUpdate(false);
		b.SetTouchRect(new Rect(0, 0, 100, 100));
		b.SetLongTouchRecTime(0.2f);
		var ev = new System.Collections.Generic.List<string>();
		b.SetCallbackFunc(() => ev.Add("down"), () => ev.Add("touch"), () => ev.Add("up"), () => ev.Add("long"));
		Mouse(150, true, 3); Mouse(150, false, 1);
		Assert.Empty(ev);
		Mouse(50, true, 15); Mouse(50, false, 1);
		Assert.Equal(new[] { "down", "touch" }, ev.GetRange(0, 2));
		Assert.Single(ev, "long");
		Assert.Equal("up", ev[ev.Count - 1]);
		b.SetButtonToggleMode(true);
		Mouse(50, true, 1); Mouse(50, false, 1);
		Assert.True(b.GetButtonToggleActive());

		HButtonToggle toggle = Make<HButtonToggle>();
		toggle.gameObject.AddComponent<Button>();
		toggle.SprSpriteOn = Spr(1); toggle.SprSpriteOff = Spr(2);
		bool? bOn = null; toggle.Callback = (b, t) => bOn = b;
		Frames(1);
		toggle.GetComponent<Button>().onClick.Invoke();
		Assert.True(bOn == true && toggle.ImageTarget.sprite == toggle.SprSpriteOn);

		HGauge gauge = new GameObject("gauge").AddComponent<SpriteRenderer>().gameObject.AddComponent<HGauge>();
		gauge.SpriteGauge = Spr(300); gauge.CurrentGauge = 0.5f; gauge.ObjectCursor = new GameObject("cursor");
		HCamera cam = new GameObject("cam").AddComponent<Camera>().gameObject.AddComponent<HCamera>();
		cam.SetCameraSize(8f);
		ContentsSizeReloader reloader = Make<ContentsSizeReloader>();
		reloader.Delay = 0.5f;
		Language.LANGUAGE_TYPE = 3;
		LanguageSelector sel = Make<LanguageSelector>();
		sel.LanguageImages = new[] { Spr(1), Spr(2), Spr(3), Spr(4) };
		sel.LanguageResNames = new string[0];
		sel.LanguageStrings = new[] { "ko", "en", "tw", "jp" };
		new GameObject("RandomPopup").AddComponent<UIRandomPopup>().DestroyPopup();
		new GameObject("Sample").AddComponent<Sample>();
		Frames(1);
		Assert.Equal((150f, 1.5f), (gauge.SpriteRendererObject.sprite.rect.width, gauge.ObjectCursor.transform.localPosition.x));
		Assert.Equal(8f, cam.GetComponent<Camera>().orthographicSize);
		Assert.False(reloader.contentSizeFilter.enabled);
		Assert.Equal((sel.LanguageImages[3], "jp"), (sel.TargetImage.sprite, sel.TargetText.text));
		Assert.Null(GameObject.Find("RandomPopup"));
		Frames(20);
		Assert.True(reloader.contentSizeFilter.enabled);

		string strEvent = null;
		new GameObject("anim").AddComponent<AnimationCallback>().CallbackFunc = s => strEvent = s;
		GameObject.Find("anim").SendMessage("OnAnimationCallback", "end");
		Assert.Equal("end", strEvent);

		System.Func<int> logs = () => EngineHost.LogLines.FindAll(l => l.StartsWith("[AvocadoSDK] SendALog")).Count;
		Assert.True(AvocadoSDK_Unity_Plugin.Initialized && AvocadoSDK_Unity_Plugin.GetFlagABanner() && logs() == 1);
		EngineHost.ClickGUI("Send Log");
		EngineHost.ClickGUI("Show Notice");
		Frames(1);
		Assert.Equal(2, logs());
		Assert.Contains("[AvocadoSDK] ShowANotice", EngineHost.LogLines);
	}

	[Fact]
	public void CardsAndItemsDriveTheirScreens()
	{
		TestGame.StartLoggedIn();
		ResManager.shared().StartDownloadAssetBundles();
		Wait(() => ResManager.shared().GetAssetBundleDownloadProgress() >= 100);
		EventCardPageItem page = Make<EventCardPageItem>();
		page.resLoader = page.gameObject.AddComponent<ResLoader>();
		page.OnUpdateItem(TestGame.Server.Url + "/img/c.png");
		Wait(() => page.GetComponent<Image>()?.sprite != null);

		SuperView.current.PushDateView();
		Wait(() => UIDate.current != null);
		CoupleItem couple = new GameObject("couple").AddComponent<CoupleItem>();
		couple.OnPointerDown(null);
		Assert.True(UIDate.current.m_objPreview.activeSelf);
		couple.OnPointerUp(null);
		Assert.False(UIDate.current.m_objPreview.activeSelf);
	}
}
