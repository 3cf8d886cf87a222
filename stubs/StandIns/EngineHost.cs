// Stand-in for the Unity engine (UnityEngine): the player loop that Unity runs (life cycle, frames, coroutines, Instantiate/Destroy,
// prefab placeholders), driven by the start and the tests through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class EngineHost
	{
		private static string s_strDataFolder;
		private static string s_strResourcesFolder;
		private static string s_strServerUrl;
		private static readonly List<GameObject> s_objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		private static readonly List<Animator> s_animators = new List<Animator>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static int s_nFrame;
		private static Vector2? s_pressPos;
		private static bool s_bDragging;

		public static string DataFolder
		{
			get { return s_strDataFolder ?? (s_strDataFolder = Environment.GetEnvironmentVariable("ENGINE_DATA_DIR") ?? Path.GetFullPath("run-data")); }
			set { s_strDataFolder = value; PlayerPrefs.s_prefs = null; }
		}
		public static string ResourcesFolder
		{
			get { return s_strResourcesFolder ?? (s_strResourcesFolder = FindResources(AppContext.BaseDirectory) ?? FindResources(Directory.GetCurrentDirectory()) ?? "Resources"); }
			set { s_strResourcesFolder = value; }
		}
		public static string ServerUrl
		{
			get { return s_strServerUrl ?? Environment.GetEnvironmentVariable("GAME_SERVER_URL"); }
			set { s_strServerUrl = value; }
		}
		public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;
		public static bool InternetReachable { get; set; } = true;
		public static string LastOpenedURL { get; internal set; }
		public static List<string> LogLines { get; } = new List<string>();
		public static bool QuitRequested { get; internal set; }
		/// <summary>The phone's installed apps (package names): none unless a test adds one.</summary>
		public static List<string> InstalledPackages { get; } = new List<string>();

		private static string FindResources(string a_strDir)
		{
			for (DirectoryInfo d = new DirectoryInfo(a_strDir); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return Path.Combine(d.FullName, "Resources");
			return null;
		}

		// ---- host controls ----
		public static GameObject CreatePrefab(string a_strName)
		{
			GameObject go = new GameObject(a_strName, true);
			go.m_bPlaceholder = true;
			return go;
		}
		public static void PressKey(KeyCode a_key) { Input.s_pendingKeys.Add(a_key); }
		public static void SetTouches(params Touch[] a_touches) { Input.s_pendingTouches = a_touches; }
		public static void SetMouse(Vector3 a_pos, bool a_bDown) { Input.s_pendingMousePos = a_pos; Input.s_bPendingMouse = a_bDown; }
		public static void Pause(bool a_bPause)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (Object.Alive(mb)) CallMessage(mb, "OnApplicationPause", a_bPause);
			NativePluginStandIn.AppPaused(a_bPause);
		}

		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray()) DestroyNow(go);
			s_objects.Clear(); s_behaviours.Clear(); s_animators.Clear(); s_coroutines.Clear(); s_destroys.Clear();
			Time.Reset();
			s_nFrame = 0;
			Input.Reset();
			s_pressPos = null; s_bDragging = false;
			QuitRequested = false; LastOpenedURL = null;
			SystemLanguage = SystemLanguage.English; InternetReachable = true;
			Screen.width = 450; Screen.height = 800; Screen.sleepTimeout = SleepTimeout.SystemSetting;
			lock (LogLines) LogLines.Clear();
			InstalledPackages.Clear();
			PlayerPrefs.s_prefs = null;
		}

		public static bool RunUntil(Func<bool> a_cond, float a_fMaxSeconds = 10f, float a_fDeltaTime = 1 / 30f)
		{
			float fElapsed = 0;
			while (!a_cond() && !QuitRequested && fElapsed < a_fMaxSeconds)
			{
				RunFrame(a_fDeltaTime);
				fElapsed += a_fDeltaTime;
			}
			return a_cond();
		}

		public static void RunFrame(float a_fDeltaTime = 1 / 30f)
		{
			s_nFrame++;
			Time.Advance(a_fDeltaTime);
			Input.BeginFrame();
			DeliverPointer();
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_bStarted && Object.Alive(mb) && mb.isActiveAndEnabled)
				{
					mb.m_bStarted = true;
					CallMessage(mb, "Start");
				}
			// FixedUpdate is never called here, because a frame runs only Update, LateUpdate and
			// OnGUI. In Unity, FixedUpdate runs on its own fixed time step, zero or more times per
			// frame.
			CallAll("Update");
			StepCoroutines(false);
			foreach (Animator an in s_animators.ToArray())
				if (Object.Alive(an) && an.isActiveAndEnabled) an.Step(Time.deltaTime);
			CallAll("LateUpdate");
			// OnGUI is called once per frame here. Unity calls it at least twice per frame (a
			// Layout event and a Repaint event), plus once more for each input event.
			CallAll("OnGUI");
			StepCoroutines(true);
			ProcessDestroys();
			Input.EndFrame();
			foreach (Coroutine co in s_coroutines.ToArray())
				if (co.m_wait is WWW www && !www.isDone) { www.Wait(200); break; }
		}

		// GUILayout starts afresh for each call, so each behaviour's OnGUI lays its buttons out from the screen's top-left.
		private static void CallAll(string a_strMethod)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_bStarted && Object.Alive(mb) && mb.isActiveAndEnabled) { GUILayout.s_fTop = 0; CallMessage(mb, a_strMethod); }
		}

		// ---- pointer presses and drags, as the event system sends them (no hit test: every active handler under a canvas) ----
		private static void DeliverPointer()
		{
			bool bTouch = Input.touchCount > 0;
			bool bDown = bTouch ? Input.GetTouch(0).phase < TouchPhase.Ended : Input.GetMouseButton(0);
			bool bSeen = bTouch || bDown || Input.GetMouseButtonUp(0);
			Vector2 pos = bTouch ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
			PointerEventData data = new PointerEventData(null) { position = pos, delta = s_pressPos.HasValue ? pos - s_pressPos.Value : Vector2.zero };
			if (bDown && !s_pressPos.HasValue)
				foreach (MonoBehaviour mb in UnderCanvas(typeof(IPointerDownHandler))) CallMessage(mb, "OnPointerDown", data);
			if (!bDown && s_pressPos.HasValue)
				foreach (MonoBehaviour mb in UnderCanvas(typeof(IPointerUpHandler))) CallMessage(mb, "OnPointerUp", data);
			// A drag starts on the first frame that the held pointer moves by any amount, and no
			// OnBeginDrag or OnInitializePotentialDrag is sent. Unity's event system waits until
			// the pointer has moved past its drag threshold in pixels, then sends OnBeginDrag
			// before the first OnDrag.
			if (s_pressPos.HasValue && bSeen && data.delta != Vector2.zero)
			{
				s_bDragging = true;
				foreach (MonoBehaviour mb in UnderCanvas(typeof(IDragHandler))) CallMessage(mb, "OnDrag", data);
			}
			if (!bDown && s_bDragging)
				foreach (MonoBehaviour mb in UnderCanvas(typeof(IEndDragHandler))) CallMessage(mb, "OnEndDrag", data);
			s_bDragging &= bDown;
			s_pressPos = bDown ? pos : (Vector2?)null;
		}

		private static List<MonoBehaviour> UnderCanvas(Type a_handler)
		{
			List<MonoBehaviour> lt = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (a_handler.IsInstanceOfType(mb) && mb.isActiveAndEnabled)
					for (Transform t = mb.transform; t != null; t = t.m_parent)
						if (t.m_go.m_components.Exists(c => c is Canvas && !c.m_bDestroyed)) { lt.Add(mb); break; }
			return lt;
		}

		// ---- messages ----
		private static MethodInfo FindMethod(Type a_type, string a_strName, int a_nArgs)
		{
			Dictionary<string, MethodInfo> dic;
			if (!s_methods.TryGetValue(a_type, out dic)) s_methods[a_type] = dic = new Dictionary<string, MethodInfo>();
			string strKey = a_strName + "/" + a_nArgs;
			MethodInfo mi;
			if (dic.TryGetValue(strKey, out mi)) return mi;
			for (Type t = a_type; mi == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == a_strName && m.GetParameters().Length == a_nArgs && !m.IsGenericMethodDefinition) { mi = m; break; }
			return dic[strKey] = mi;
		}

		private static bool Invoke(Component a_c, MethodInfo a_mi, object[] a_args)
		{
			try
			{
				object ret = a_mi.Invoke(a_c, a_args);
				if (ret is IEnumerator e && a_c is MonoBehaviour mb) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex) { Debug.LogError(ex.InnerException.ToString()); }
			catch (Exception ex) { Debug.LogError(ex.ToString()); }
			return true;
		}

		internal static void CallMessage(Component a_c, string a_strMethod, params object[] a_args)
		{
			if (!(a_c is MonoBehaviour)) return;
			MethodInfo mi = FindMethod(a_c.GetType(), a_strMethod, a_args.Length);
			if (mi != null) Invoke(a_c, mi, a_args);
		}

		internal static void SendMessage(GameObject a_go, string a_strMethod, bool a_bHasArg, object a_arg)
		{
			bool bFound = false;
			foreach (Component c in a_go.m_components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_bDestroyed) continue;
				MethodInfo mi = a_bHasArg ? FindMethod(c.GetType(), a_strMethod, 1) : null;
				if (mi != null) { bFound = Invoke(c, mi, new object[] { a_arg }); continue; }
				mi = FindMethod(c.GetType(), a_strMethod, 0);
				if (mi != null) bFound = Invoke(c, mi, new object[0]);
			}
			if (!bFound) Debug.LogError("SendMessage " + a_strMethod + " has no receiver!");
		}

		// ---- objects ----
		internal static void Register(GameObject a_go) { s_objects.Add(a_go); }

		internal static GameObject FindObject(string a_strName)
		{
			foreach (GameObject go in s_objects)
				if (!go.m_bDestroyed && go.name == a_strName && go.activeInHierarchy && !go.IsTemplate) return go;
			return null;
		}

		internal static GameObject FindMainCamera()
		{
			// An object named "Main Camera" is found even when it lacks the MainCamera tag, and
			// the Camera component is not checked for being enabled. Unity's Camera.main looks
			// only for an enabled camera tagged MainCamera.
			foreach (GameObject go in s_objects)
				if (!go.m_bDestroyed && (go.tag == "MainCamera" || go.name == "Main Camera") && go.activeInHierarchy && !go.IsTemplate
					&& go.GetComponent<Camera>() != null) return go;
			return null;
		}

		internal static Component AddComponent(GameObject a_go, Type a_type)
		{
			Component c = (Component)Activator.CreateInstance(a_type, true);
			c.m_go = a_go;
			a_go.m_components.Add(c);
			// On a template, the component is not woken, so it gets no Awake or OnEnable. Any
			// public or SerializeField engine-typed fields still null are filled with made-up
			// sprites, clips, textures, child objects or components. A real Unity prefab keeps
			// such references null when they were never assigned.
			if (a_go.IsTemplate) FillPlaceholders(c);
			else if (a_go.activeInHierarchy) Wake(c);
			return c;
		}

		private static void Wake(Component a_c)
		{
			if (a_c.m_bAwoken || a_c.m_bDestroyed) return;
			a_c.m_bAwoken = true;
			if (a_c is Animator an) s_animators.Add(an);
			if (!(a_c is MonoBehaviour mb)) return;
			s_behaviours.Add(mb);
			CallMessage(mb, "Awake");
			if (mb.m_bEnabled && !mb.m_bDestroyed && mb.m_go.activeInHierarchy) CallMessage(mb, "OnEnable");
		}

		internal static void ActiveChanged(GameObject a_go, bool a_bNow) { ActiveChanged(a_go, a_bNow, true); }
		private static void ActiveChanged(GameObject a_go, bool a_bNow, bool a_bRoot)
		{
			if (!a_bRoot && !a_go.m_bActiveSelf) return;
			foreach (Component c in a_go.m_components.ToArray())
			{
				if (a_bNow && !c.m_bAwoken) Wake(c);
				else if (c is Behaviour b && b.m_bEnabled && c.m_bAwoken && !c.m_bDestroyed) CallMessage(c, a_bNow ? "OnEnable" : "OnDisable");
			}
			foreach (Transform ch in a_go.transform.m_children.ToArray()) ActiveChanged(ch.m_go, a_bNow, false);
		}

		// ---- placeholders (what a prefab would hold) ----
		internal static bool IsEngineType(Type a_type)
		{
			return a_type.Namespace != null && a_type.Namespace.StartsWith("UnityEngine") && a_type.Assembly == typeof(EngineHost).Assembly;
		}

		internal static Transform MakePlaceholderChild(Transform a_parent, string a_strName)
		{
			GameObject go = new GameObject(a_strName);
			go.m_bPlaceholder = true;
			go.transform.SetParent(a_parent, false);
			return go.transform;
		}

		internal static Component AddBlank(GameObject a_go, Type a_type)
		{
			if (a_type == typeof(Component) || a_type == typeof(Behaviour) || a_type == typeof(MonoBehaviour)) return null;
			if (a_type == typeof(UnityEngine.UI.Graphic) || a_type == typeof(UnityEngine.UI.MaskableGraphic)) a_type = typeof(UnityEngine.UI.Image);
			else if (a_type == typeof(Renderer)) a_type = typeof(SpriteRenderer);
			else if (a_type == typeof(UnityEngine.UI.Selectable)) a_type = typeof(UnityEngine.UI.Button);
			if (!typeof(Component).IsAssignableFrom(a_type) || a_type.IsAbstract) return null;
			return AddComponent(a_go, a_type);
		}

		private static void FillPlaceholders(Component a_c)
		{
			for (Type t = a_c.GetType(); t != null && !IsEngineType(t) && t.Assembly != typeof(EngineHost).Assembly; t = t.BaseType)
				foreach (FieldInfo fi in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					Type ft = fi.FieldType;
					if (!fi.IsPublic && !fi.IsDefined(typeof(SerializeField), false)) continue;
					if (!ft.IsClass || ft.IsArray || !IsEngineType(ft) || fi.GetValue(a_c) != null) continue;
					object val = null;
					if (ft == typeof(Sprite)) val = Sprite.Blank(fi.Name);
					else if (ft == typeof(AudioClip)) val = new AudioClip(fi.Name, 1f);
					else if (ft == typeof(Texture) || ft == typeof(Texture2D)) val = new Texture2D(100, 100) { name = fi.Name };
					else if (ft == typeof(GameObject)) val = MakePlaceholderChild(a_c.transform, fi.Name).gameObject;
					else if (typeof(Transform).IsAssignableFrom(ft)) val = MakePlaceholderChild(a_c.transform, fi.Name);
					else if (typeof(Component).IsAssignableFrom(ft)) val = AddBlank(MakePlaceholderChild(a_c.transform, fi.Name).gameObject, ft);
					else if (!typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null) val = Activator.CreateInstance(ft);
					if (val != null) fi.SetValue(a_c, val);
				}
		}

		// ---- Instantiate ----
		internal static Object Clone(Object a_original, Vector3? a_pos, Quaternion? a_rot)
		{
			if (!Object.Alive(a_original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = a_original as GameObject ?? (a_original as Component)?.gameObject;
			if (src == null)
			{
				Object o = (Object)Activator.CreateInstance(a_original.GetType(), true);
				CopyFields(a_original, o, new Dictionary<object, object>());
				o.name = a_original.name + "(Clone)";
				return o;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<KeyValuePair<Component, Component>> comps = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(src, null, map, comps);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = a_pos ?? src.transform.position;
			copy.transform.localRotation = a_rot ?? src.transform.rotation;
			foreach (KeyValuePair<Component, Component> kv in comps) CopyFields(kv.Key, kv.Value, map);
			if (copy.activeInHierarchy) ActiveChanged(copy, true);
			return (Object)map[a_original];
		}

		private static GameObject CopyTree(GameObject a_src, Transform a_parent, Dictionary<object, object> a_map, List<KeyValuePair<Component, Component>> a_comps)
		{
			GameObject go = new GameObject(a_src.name);
			go.m_bActiveSelf = a_src.m_bActiveSelf;
			go.m_bPlaceholder = a_src.m_bPlaceholder;
			go.tag = a_src.tag;
			if (a_parent != null) { go.transform.m_parent = a_parent; a_parent.m_children.Add(go.transform); }
			go.transform.CopyFrom(a_src.transform);
			a_map[a_src] = go;
			a_map[a_src.transform] = go.transform;
			foreach (Component c in a_src.m_components)
			{
				if (c is Transform || c.m_bDestroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_go = go;
				go.m_components.Add(nc);
				a_map[c] = nc;
				a_comps.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform ch in a_src.transform.m_children)
				if (!ch.m_go.m_bDestroyed) CopyTree(ch.m_go, go.transform, a_map, a_comps);
			return go;
		}

		private static void CopyFields(object a_src, object a_dst, Dictionary<object, object> a_map)
		{
			// Every instance field of the component's own classes is copied, private and
			// non-serialized ones included. Arrays are cloned, Lists are rebuilt, and other
			// reference objects are shared between the original and the clone. Unity's Instantiate
			// copies only serialized fields and gives each clone its own copy of serializable
			// plain class instances.
			for (Type t = a_src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo fi in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					fi.SetValue(a_dst, CopyValue(fi.GetValue(a_src), a_map));
			if (a_src is Behaviour b) ((Behaviour)a_dst).m_bEnabled = b.m_bEnabled;
		}

		private static object CopyValue(object a_val, Dictionary<object, object> a_map)
		{
			if (a_val == null) return null;
			object mapped;
			if (a_val is Object && a_map.TryGetValue(a_val, out mapped)) return mapped;
			if (a_val is Array arr)
			{
				Array na = (Array)arr.Clone();
				for (int i = 0; i < na.Length; i++)
				{
					object e = na.GetValue(i);
					if (e is Object && a_map.TryGetValue(e, out mapped)) na.SetValue(mapped, i);
				}
				return na;
			}
			if (a_val is UnityEngine.Events.UnityEventBase ev) return ev.Copy();
			Type t = a_val.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)a_val) nl.Add(e is Object && a_map.TryGetValue(e, out mapped) ? mapped : e);
				return nl;
			}
			return a_val;
		}

		// ---- Destroy ----
		internal static void Destroy(Object a_obj, float a_fDelay)
		{
			if (Object.Alive(a_obj)) s_destroys.Add(new KeyValuePair<Object, float>(a_obj, Time.time + a_fDelay));
		}

		private static void ProcessDestroys()
		{
			for (int n = 0; n < 100; n++)
			{
				List<KeyValuePair<Object, float>> due = s_destroys.FindAll(kv => kv.Value <= Time.time + 1e-4f);
				if (due.Count == 0) return;
				s_destroys.RemoveAll(kv => kv.Value <= Time.time + 1e-4f);
				foreach (KeyValuePair<Object, float> kv in due) DestroyNow(kv.Key);
			}
		}

		private static void DestroyNow(Object a_obj)
		{
			if (!Object.Alive(a_obj)) return;
			if (a_obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
			if (a_obj is Component c)
			{
				DestroyComponent(c, c.m_go.activeInHierarchy);
				c.m_go.m_components.Remove(c);
				return;
			}
			if (!(a_obj is GameObject go)) { a_obj.m_bDestroyed = true; return; }
			bool bActive = go.activeInHierarchy;
			Transform parent = go.transform.m_parent;
			DestroyTree(go, bActive);
			if (parent != null) parent.m_children.Remove(go.transform);
		}

		private static void DestroyTree(GameObject a_go, bool a_bActive)
		{
			if (a_go.m_bDestroyed) return;
			foreach (Component c in a_go.m_components.ToArray()) DestroyComponent(c, a_bActive);
			a_go.m_bDestroyed = true;
			s_objects.Remove(a_go);
			foreach (Transform ch in a_go.transform.m_children.ToArray()) DestroyTree(ch.m_go, a_bActive && ch.m_go.m_bActiveSelf);
		}

		private static void DestroyComponent(Component a_c, bool a_bActive)
		{
			if (a_c.m_bDestroyed) return;
			if (a_c.m_bAwoken)
			{
				if (a_bActive && a_c is Behaviour b && b.m_bEnabled) CallMessage(a_c, "OnDisable");
				CallMessage(a_c, "OnDestroy");
			}
			a_c.m_bDestroyed = true;
			if (a_c is Animator an) s_animators.Remove(an);
			if (a_c is MonoBehaviour mb) { s_behaviours.Remove(mb); StopAllCoroutines(mb); }
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour a_owner, IEnumerator a_routine)
		{
			if (a_routine == null) return null;
			if (!Object.Alive(a_owner) || !a_owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (Object.Alive(a_owner) ? a_owner.name : "") + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = a_owner };
			co.m_stack.Push(a_routine);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutine(Coroutine a_co)
		{
			if (a_co == null) return;
			a_co.m_bDone = true;
			s_coroutines.Remove(a_co);
		}

		internal static void StopAllCoroutines(MonoBehaviour a_owner)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (co.m_owner == (object)a_owner) StopCoroutine(co);
		}

		private static bool IsWaiting(Coroutine a_co, bool a_bEndOfFrame)
		{
			object w = a_co.m_wait;
			if (w is WaitForEndOfFrame) return !a_bEndOfFrame;
			if (a_co.m_nFrame == s_nFrame) return true;
			if (w == null) return a_bEndOfFrame;
			if (a_bEndOfFrame) return true;
			if (w is float fUntil) return Time.time < fUntil;
			if (w is WWW www) return !www.isDone;
			if (w is Coroutine inner) return !inner.m_bDone;
			return false;
		}

		private static void StepCoroutines(bool a_bEndOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_bDone) continue;
				if (!Object.Alive(co.m_owner) || !co.m_owner.gameObject.activeInHierarchy) { StopCoroutine(co); continue; }
				if (!IsWaiting(co, a_bEndOfFrame)) Step(co);
			}
		}

		private static void Step(Coroutine a_co)
		{
			while (a_co.m_stack.Count > 0 && !a_co.m_bDone)
			{
				IEnumerator e = a_co.m_stack.Peek();
				bool bMore;
				try { bMore = e.MoveNext(); }
				catch (Exception ex) { Debug.LogError(ex.ToString()); bMore = false; a_co.m_stack.Clear(); break; }
				if (!bMore) { a_co.m_stack.Pop(); a_co.m_wait = null; continue; }
				object cur = e.Current;
				if (cur is IEnumerator nested) { a_co.m_stack.Push(nested); continue; }
				if (cur is WaitForSeconds wfs) cur = Time.time + wfs.m_fSeconds;
				a_co.m_wait = cur;
				a_co.m_nFrame = s_nFrame;
				return;
			}
			a_co.m_bDone = true;
			s_coroutines.Remove(a_co);
		}
	}
}
