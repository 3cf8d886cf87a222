using AvocadoSDK_Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WidgetTests
{
	static Sprite Spr(int a_nWidth) { return Sprite.Create(new Texture2D(a_nWidth, 40), new Rect(0, 0, a_nWidth, 40), Vector2.zero); }
	static T Make<T>() where T : Component
	{
		GameObject objPrefab = EngineHost.CreatePrefab(typeof(T).Name);
		return Object.Instantiate(objPrefab.AddComponent<T>().gameObject).GetComponent<T>();
	}
	static void Frames(int a_nCount) { TestGame.RunFrames(a_nCount); }
	static void Wait(System.Func<bool> a_funcDone) { Assert.True(TestGame.RunUntil(a_funcDone)); }
	static void Mouse(float a_fX, bool a_bDown, int a_nFrames) { EngineHost.SetMouse(new Vector3(a_fX, 50, 0), a_bDown); Frames(a_nFrames); }

	[Fact]
	public void WidgetsAndTheSdkDemoFollowTheirInputs()
	{
		TestGame.Fresh(false, false);
		HButton button = new GameObject("btn").AddComponent<SpriteRenderer>().gameObject.AddComponent<HButton>();
		button.SpriteImages = new[] { Spr(100), Spr(100) };
		button.SetTouchPolygonAutoUpdate(false);
		button.SetTouchRect(new Rect(0, 0, 100, 100));
		button.SetLongTouchRecTime(0.2f);
		System.Collections.Generic.List<string> ltEvents = new System.Collections.Generic.List<string>();
		button.SetCallbackFunc(() => ltEvents.Add("down"), () => ltEvents.Add("touch"), () => ltEvents.Add("up"), () => ltEvents.Add("long"));
		Mouse(150, true, 3); Mouse(150, false, 1);
		Assert.Empty(ltEvents);
		Mouse(50, true, 15); Mouse(50, false, 1);
		Assert.Equal(new[] { "down", "touch" }, ltEvents.GetRange(0, 2));
		Assert.Single(ltEvents, "long");
		Assert.Equal("up", ltEvents[ltEvents.Count - 1]);
		button.SetButtonToggleMode(true);
		Mouse(50, true, 1); Mouse(50, false, 1);
		Assert.True(button.GetButtonToggleActive());

		HButtonToggle toggle = Make<HButtonToggle>();
		toggle.gameObject.AddComponent<Button>();
		toggle.SprSpriteOn = Spr(1); toggle.SprSpriteOff = Spr(2);
		bool? bOn = null; toggle.Callback = (bSpriteOn, objToggle) => bOn = bSpriteOn;
		Frames(1);
		toggle.GetComponent<Button>().onClick.Invoke();
		Assert.True(bOn == true && toggle.ImageTarget.sprite == toggle.SprSpriteOn);

		HGauge gauge = new GameObject("gauge").AddComponent<SpriteRenderer>().gameObject.AddComponent<HGauge>();
		gauge.SpriteGauge = Spr(300); gauge.CurrentGauge = 0.5f; gauge.ObjectCursor = new GameObject("cursor");
		ContentsSizeReloader reloader = Make<ContentsSizeReloader>();
		reloader.Delay = 0.5f;
		Language.LANGUAGE_TYPE = 3;
		LanguageSelector selector = Make<LanguageSelector>();
		selector.LanguageImages = new[] { Spr(1), Spr(2), Spr(3), Spr(4) };
		selector.LanguageResNames = new string[0];
		selector.LanguageStrings = new[] { "ko", "en", "tw", "jp" };
		new GameObject("RandomPopup").AddComponent<UIRandomPopup>().DestroyPopup();
		new GameObject("Sample").AddComponent<Sample>();
		Frames(1);
		Assert.Equal(150f, gauge.SpriteRendererObject.sprite.rect.width);
		Assert.Equal(1.5f, gauge.ObjectCursor.transform.localPosition.x);
		Assert.False(reloader.contentSizeFilter.enabled);
		Assert.Same(selector.LanguageImages[3], selector.TargetImage.sprite);
		Assert.Equal("jp", selector.TargetText.text);
		Assert.Null(GameObject.Find("RandomPopup"));
		Frames(20);
		Assert.True(reloader.contentSizeFilter.enabled);

		System.Func<int> funcLogs = () => EngineHost.LogLines.FindAll(l => l.StartsWith("[AvocadoSDK] SendALog")).Count;
		Assert.True(AvocadoSDK_Unity_Plugin.Initialized && AvocadoSDK_Unity_Plugin.GetFlagABanner() && funcLogs() == 1);
		EngineHost.ClickGUI("Send Log");
		EngineHost.ClickGUI("Show Notice");
		Frames(1);
		Assert.Equal(2, funcLogs());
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
