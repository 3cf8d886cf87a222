using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Sets up the scene as Unity would load it: the camera, the scene objects the code finds by name,
/// the SuperView prefab holding one prefab per screen, and last the app object (AppManager.Awake
/// starts the launch). Prefabs are templates; the engine fills their engine-typed fields with blank
/// placeholders, and this fills what a prefab's author would have set: the arrays (sized by the
/// highest index the code uses), the fields of the game's own component types, and the game
/// components the code reaches on child objects.
/// </summary>
public static class SceneSetup
{
	// {type, array field, size, component on each element (null = by element type); for strings, the name format ({0} = 1..size)}
	static readonly object[][] s_arrArraySizes = new object[][] {
		new object[] { "UIAlbum", "CGBtns", 5, null },
		new object[] { "UIAlbum", "VoiceBtns", 6, null },
		new object[] { "UIAlbum", "CharaImagesResName", 20, null },
		new object[] { "UIAlbum", "AlbumSumnailResName", 25, "illust{0}" },
		new object[] { "UIAlbum", "AlbumSumnailLockResName", 25, "album_lock" },
		new object[] { "UIAlbum", "VoiceImages", 12, null },
		new object[] { "UIAlbum", "HiddenSprites", 8, null },
		new object[] { "UISelectHero", "Btns", 5, null },
		new object[] { "UISelectHero", "BtnActor5", 2, null },
		new object[] { "UISelectHero", "LocalTexts", 3, null },
		new object[] { "UILovePoint", "m_textLovePoints", 5, null },
		new object[] { "UIPopupCoupon", "UGUITexts", 2, null },
		new object[] { "UIPopupAlert2", "m_objType", 2, null },
		new object[] { "UIPopupTip", "m_strPageItems", 2, "tip{0}" },
		new object[] { "UIPopupNotice", "m_objNotices", 2, null },
		new object[] { "UIPopupOption", "Alrambtns", 2, null },
		new object[] { "UIPopupOption", "BtnImages", 4, null },
		new object[] { "UIPopupOption", "optionTexts", 12, null },
		new object[] { "UIPopupShareEventItem", "Actors", 2, typeof(PreviewActor) },
		new object[] { "UIPopupShareEventItem", "HideObjects", 1, null },
		new object[] { "UISubStoryPopup", "SubStoryBtns", 6, null },
		new object[] { "UISubStoryPopup", "Icons", 6, null },
		new object[] { "UISubStoryPopup", "LocalTexts", 1, null },
		new object[] { "UIUpdate", "AvatarSprite1", 4, null },
		new object[] { "UIUpdate", "AvatarSprite2", 4, null },
		new object[] { "UIUpdate", "AvatarSprite3", 4, null },
		new object[] { "UIUpdate", "AvatarSprite4", 4, null },
		new object[] { "UIUpdate", "AvatarSprite5", 4, null },
		new object[] { "UIUpdate", "AvatarTopsprites", 20, null },
		new object[] { "UIUpdate", "AvatarProfilesprites", 20, null },
		new object[] { "UIUpdate", "LoadMention1", 1, null },
		new object[] { "UIUpdate", "LoadMention2", 1, null },
		new object[] { "UIUpdate", "LoadMention3", 1, null },
		new object[] { "UIUpdate", "LoadMention4", 1, null },
		new object[] { "UIUpdate", "LoadMention5", 1, null },
		new object[] { "UIPopupDiceResult", "m_sprItems", 5, null },
		new object[] { "UIPopupDev", "m_ifInputs", 4, null },
		new object[] { "UIGame", "m_actors", 5, null },
		new object[] { "SceneInfoManager", "TitleImgs", 5, null },
		new object[] { "PrologProfileManager", "Profiles", 20, null },
		new object[] { "UIPackagePopup", "m_btnTabs", 2, null },
		new object[] { "EventBtnItem", "Layout", 2, null },
		new object[] { "HUSprite", "SpriteImages", 2, null },
		new object[] { "UIShop", "SelectedSprites", 20, null },
		new object[] { "UIShop", "NotSelectedSprites", 20, null },
	};

	// {type, field holding an object, path below it ("#n" = GetChild(n)), game component the code gets there}
	static readonly object[][] s_arrChildComponents = new object[][] {
		new object[] { "UIPopupEnding", "Btns", "", typeof(HUAlphaAnimation) },
		new object[] { "UIPopupEvent", "EventScrollItem", "", typeof(ResLoader) },
		new object[] { "UIPopupAlert2", "m_objPanel", "", typeof(HScaleAnimation) },
		new object[] { "UIPopupDiceResult", "m_objPanel", "", typeof(HScaleAnimation) },
		new object[] { "UISelectHero", "DatePopup", "Avatar/#0/#1", typeof(HFrameAnimation) },
		new object[] { "PrologProfileManager", "Face", "", typeof(HFrameAnimation) },
		new object[] { "UIShop", "Item", "#0", typeof(HScaleAnimation) },
	};

	// Components that sit on a screen's own object beside it.
	static readonly object[][] s_arrExtraComponents = new object[][] {
		new object[] { "UILobby", typeof(UIDice) },
		new object[] { "SceneInfoManager", typeof(Animator) },
		new object[] { "UILobby", typeof(Canvas) },
		new object[] { "UIDate", typeof(Canvas) },
	};

	// Game component types whose fields hold a separate prefab (instantiated by the code) rather than a child.
	static readonly Type[] s_arrPrefabTypes = new Type[] {
		typeof(HView), typeof(InAppBtnItem), typeof(EventBtnItem), typeof(PackageItem), typeof(MessageVoiceItem),
		typeof(SceneInfoManager), typeof(PrologProfileManager),
	};

	// Fields a prefab's author leaves empty: the tip's pages are plain Images.
	static readonly string[] s_arrEmptyFields = new string[] { "HPageView.PageItem" };

	static readonly Dictionary<Type, Component> s_dicPrefabs = new Dictionary<Type, Component>();

	/// <summary>
	/// Holder whose engine-typed fields the engine fills with blanks on a template.
	/// </summary>
	class BlankHolder : MonoBehaviour
	{
		public Sprite spr;
		public AudioClip clip;
		public Texture2D tex;
	}
	static BlankHolder s_blank;

	public static void Build() {
		s_dicPrefabs.Clear();
		s_blank = EngineHost.CreatePrefab("Blanks").AddComponent<BlankHolder>();

		GameObject objCamera = Instantiate(EngineHost.CreatePrefab("Main Camera"), "Main Camera", typeof(Camera), typeof(HCamera));
		objCamera.tag = "MainCamera";

		new GameObject("2CatsManager").AddComponent<Common2catManager>();
		Instantiate(EngineHost.CreatePrefab("TopBar"), "TopBar", typeof(TopViewManager));
		Instantiate(EngineHost.CreatePrefab("Message View"), "Message View", typeof(MessageListView));

		SuperView superView = (SuperView)GetPrefab(typeof(SuperView));
		// The animations whose events the code waits for: the prologue card's end lets its tap through; the update view's avatar changes and blinks.
		Animate(superView.m_objViewGame.m_objProlog.gameObject, 1f, false, new AnimationEvent { functionName = "OnCilck", time = 1f });
		Animate(superView.m_objViewUpdate.m_animationCallback.gameObject, 3f, true,
			new AnimationEvent { functionName = "OnAnimationCallback", stringParameter = "OnChangeAvatar", time = 0.1f },
			new AnimationEvent { functionName = "OnAnimationCallback", stringParameter = "OnStartBlinkEye", time = 1.5f });

		GameObject objApp = EngineHost.CreatePrefab("AppManager");
		Fill(objApp.AddComponent<AdManager>());
		Fill(objApp.AddComponent<SoundManager>());
		AppManager appManager = objApp.AddComponent<AppManager>();
		appManager.m_objSuperView = superView;
		Fill(appManager);
		UnityEngine.Object.Instantiate(objApp).name = "AppManager";
	}

	/// <summary>
	/// An instance of a filled template with the given components, named as in the scene.
	/// </summary>
	static GameObject Instantiate(GameObject a_objTemplate, string a_strName, params Type[] a_types) {
		foreach(Type t in a_types)
			Fill(a_objTemplate.AddComponent(t));
		GameObject obj = UnityEngine.Object.Instantiate(a_objTemplate);
		obj.name = a_strName;
		return obj;
	}

	/// <summary>
	/// An Animator on the object playing one clip with the events.
	/// </summary>
	static void Animate(GameObject a_obj, float a_fLength, bool a_bLoop, params AnimationEvent[] a_events) {
		AnimationClip clip = new AnimationClip { length = a_fLength, isLooping = a_bLoop, events = a_events };
		a_obj.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new AnimationClip[] { clip } };
	}

	/// <summary>
	/// The prefab of a screen or cell type, made once: named after its class (the gift popup's is "UIPopupGift").
	/// </summary>
	static Component GetPrefab(Type a_type) {
		Component prefab;
		if(s_dicPrefabs.TryGetValue(a_type, out prefab))
			return prefab;
		GameObject obj = EngineHost.CreatePrefab(a_type == typeof(UIGiftPopup) ? "UIPopupGift" : a_type.Name);
		prefab = obj.AddComponent(a_type);
		s_dicPrefabs[a_type] = prefab;
		foreach(object[] extra in s_arrExtraComponents)
			if((string)extra[0] == a_type.Name)
				Fill(obj.AddComponent((Type)extra[1]));
		Fill(prefab);
		return prefab;
	}

	static bool IsPrefabType(Type a_type) {
		foreach(Type t in s_arrPrefabTypes)
			if(t.IsAssignableFrom(a_type))
				return true;
		return false;
	}

	static bool IsGameComponent(Type a_type) {
		return typeof(Component).IsAssignableFrom(a_type) && a_type.Assembly != typeof(GameObject).Assembly;
	}

	/// <summary>
	/// Fills a template component's public null fields that the engine leaves: the arrays of the
	/// table, and fields of the game's component types (a prefab, or a child carrying it).
	/// </summary>
	static void Fill(Component a_c) {
		Type type = a_c.GetType();
		foreach(FieldInfo fi in type.GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			if(fi.GetValue(a_c) != null || fi.IsInitOnly || Array.IndexOf(s_arrEmptyFields, type.Name + "." + fi.Name) >= 0)
				continue;
			Type ft = fi.FieldType;
			if(ft.IsArray) {
				object[] row = FindRow(s_arrArraySizes, type, fi.Name);
				if(row != null)
					fi.SetValue(a_c, MakeArray(a_c.transform, fi.Name, ft.GetElementType(), (int)row[2], row[3]));
			} else if(IsGameComponent(ft) && !ft.IsAbstract) {
				fi.SetValue(a_c, IsPrefabType(ft) ? GetPrefab(ft) : AddChild(a_c.transform, fi.Name, ft));
			}
		}

		foreach(object[] row in s_arrChildComponents) {
			if(!((string)row[0] == type.Name))
				continue;
			object objValue = type.GetField((string)row[1]).GetValue(a_c);
			Transform tran = (objValue is GameObject) ? ((GameObject)objValue).transform : ((Component)objValue).transform;
			foreach(string strPart in ((string)row[2]).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
				tran = strPart.StartsWith("#") ? tran.GetChild(int.Parse(strPart.Substring(1))) : tran.Find(strPart);
			if(tran.gameObject.GetComponent((Type)row[3]) == null)
				Fill(tran.gameObject.AddComponent((Type)row[3]));
		}

		// The carousel's ScrollRect, beside it, moves its Scroll.
		if(a_c is UIShop)
			a_c.gameObject.AddComponent<UnityEngine.UI.ScrollRect>().content = (RectTransform)((UIShop)a_c).Scroll.transform;
	}

	static object[] FindRow(object[][] a_table, Type a_type, string a_strField) {
		for(Type t = a_type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach(object[] row in a_table)
				if((string)row[0] == t.Name && (string)row[1] == a_strField)
					return row;
		return null;
	}

	/// <summary>
	/// A placeholder child (the engine makes it on Find below a template) carrying the component.
	/// </summary>
	static Component AddChild(Transform a_parent, string a_strName, Type a_type) {
		GameObject obj = a_parent.Find(a_strName).gameObject;
		Component c = obj.GetComponent(a_type);
		if(c == null) {
			c = obj.AddComponent(a_type);
			if(IsGameComponent(a_type))
				Fill(c);
		}
		return c;
	}

	static Array MakeArray(Transform a_parent, string a_strName, Type a_elemType, int a_nSize, object a_extra) {
		Type compType = a_extra as Type;
		Array arr = Array.CreateInstance(a_elemType, a_nSize);
		for(int i = 0; i < a_nSize; i++) {
			string strName = a_strName + "_" + i;
			object value = null;
			if(a_elemType == typeof(string))					value = (a_extra is string) ? string.Format((string)a_extra, i + 1) : string.Empty;
			else if(a_elemType == typeof(Sprite))				value = s_blank.spr;
			else if(a_elemType == typeof(AudioClip))			value = s_blank.clip;
			else if(typeof(Texture).IsAssignableFrom(a_elemType))	value = s_blank.tex;
			else if(a_elemType == typeof(GameObject)) {
				GameObject obj = a_parent.Find(strName).gameObject;
				if(compType != null)
					AddChild(a_parent, strName, compType);
				value = obj;
			}
			else if(typeof(Component).IsAssignableFrom(a_elemType)) {
				value = AddChild(a_parent, strName, a_elemType);
				// Each placeholder also has a child, for code that reaches GetChild(0).
				((Component)value).transform.GetChild(0);
			}
			arr.SetValue(value, i);
		}
		return arr;
	}
}
