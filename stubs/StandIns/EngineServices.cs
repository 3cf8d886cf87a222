// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, Application, Debug, PlayerPrefs (a file in the run's data
// folder), Resources (files under Resources/), JsonUtility (over System.Text.Json), AndroidJavaClass (to NativePluginStandIn; the
// activity's package manager knows the packages in EngineHost.InstalledPackages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;
		internal static void Advance(float a_fDelta)
		{
			deltaTime = a_fDelta * timeScale;
			time += deltaTime;
			realtimeSinceStartup += a_fDelta;
		}
		internal static void Reset() { deltaTime = 0; time = 0; realtimeSinceStartup = 0; timeScale = 1f; }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
		internal static Touch[] s_pendingTouches = new Touch[0];
		internal static Vector3 s_pendingMousePos;
		internal static bool s_bPendingMouse;
		private static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		private static Touch[] s_touches = new Touch[0];
		private static bool s_bMouse, s_bMouseDown, s_bMouseUp;

		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch GetTouch(int a_nIndex) { return s_touches[a_nIndex]; }
		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only button 0 is tracked here, so any other button reads as not pressed, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int a_nButton) { return a_nButton == 0 && s_bMouse; }
		public static bool GetMouseButtonDown(int a_nButton) { return a_nButton == 0 && s_bMouseDown; }
		public static bool GetMouseButtonUp(int a_nButton) { return a_nButton == 0 && s_bMouseUp; }
		public static bool GetKeyDown(KeyCode a_key) { return s_keys.Contains(a_key); }

		internal static void BeginFrame()
		{
			s_keys = new HashSet<KeyCode>(s_pendingKeys);
			s_pendingKeys.Clear();
			s_touches = s_pendingTouches;
			s_pendingTouches = new Touch[0];
			mousePosition = s_pendingMousePos;
			s_bMouseDown = s_bPendingMouse && !s_bMouse;
			s_bMouseUp = !s_bPendingMouse && s_bMouse;
			s_bMouse = s_bPendingMouse;
		}
		internal static void EndFrame() { s_keys.Clear(); s_touches = new Touch[0]; s_bMouseDown = s_bMouseUp = false; }
		internal static void Reset()
		{
			EndFrame();
			s_pendingKeys.Clear(); s_pendingTouches = new Touch[0];
			s_pendingMousePos = Vector3.zero; mousePosition = Vector3.zero; s_bPendingMouse = s_bMouse = false;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 450;
		public static int height { get; internal set; } = 800;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static void SetResolution(int a_nWidth, int a_nHeight, bool a_bFullscreen) { width = a_nWidth; height = a_nHeight; }
	}

	public static class Application
	{
		/// <summary>
		/// Always Android, whatever the host, unlike Unity, which reports the platform the player
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
		public static NetworkReachability internetReachability
		{
			get { return EngineHost.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
		public static string persistentDataPath { get { return Folder("persistent"); } }

		private static string Folder(string a_strName)
		{
			string strPath = Path.Combine(EngineHost.DataFolder, a_strName);
			Directory.CreateDirectory(strPath);
			return strPath;
		}
		public static void OpenURL(string a_strUrl)
		{
			// Nothing is opened: the address is stored on EngineHost and logged, whereas Unity
			// hands it to the system.
			EngineHost.LastOpenedURL = a_strUrl;
			Debug.Log("[OpenURL] " + a_strUrl);
		}
		/// <summary>
		/// Only sets a flag on EngineHost, while Unity ends the player.
		/// </summary>
		public static void Quit() { EngineHost.QuitRequested = true; }
	}

	public static class Debug
	{
		private static void Write(string a_strLine)
		{
			lock (EngineHost.LogLines) EngineHost.LogLines.Add(a_strLine);
			Console.WriteLine(a_strLine);
		}
		public static void Log(object a_msg) { Write(a_msg == null ? "Null" : a_msg.ToString()); }
		/// <summary>
		/// Unity logs errors at error severity without changing the text, but this stub adds an
		/// "[Error] " prefix to the line instead.
		/// </summary>
		public static void LogError(object a_msg) { Write("[Error] " + a_msg); }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> s_prefs;
		private static string FilePath { get { return Path.Combine(EngineHost.DataFolder, "PlayerPrefs.txt"); } }

		// File: one key a line, "type<TAB>escaped key<TAB>escaped value" (type i, f or s).
		private static Dictionary<string, object> Prefs
		{
			get
			{
				if (s_prefs != null) return s_prefs;
				s_prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string strLine in File.ReadAllLines(FilePath))
					{
						string[] arr = strLine.Split('\t');
						if (arr.Length != 3) continue;
						string strKey = Uri.UnescapeDataString(arr[1]), strVal = Uri.UnescapeDataString(arr[2]);
						if (arr[0] == "i") s_prefs[strKey] = int.Parse(strVal);
						else if (arr[0] == "f") s_prefs[strKey] = float.Parse(strVal, System.Globalization.CultureInfo.InvariantCulture);
						else s_prefs[strKey] = strVal;
					}
				return s_prefs;
			}
		}
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Prefs)
			{
				string strType = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string strVal = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				sb.Append(strType).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(strVal)).Append('\n');
			}
			Directory.CreateDirectory(EngineHost.DataFolder);
			File.WriteAllText(FilePath, sb.ToString());
		}
		/// <summary>
		/// Every Set rewrites the whole file at once, while Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		private static void Set(string a_strKey, object a_val) { Prefs[a_strKey] = a_val; Save(); }
		private static T Get<T>(string a_strKey, T a_default) { object o; return Prefs.TryGetValue(a_strKey, out o) && o is T t ? t : a_default; }

		public static void SetInt(string a_strKey, int a_nValue) { Set(a_strKey, a_nValue); }
		public static void SetFloat(string a_strKey, float a_fValue) { Set(a_strKey, a_fValue); }
		public static void SetString(string a_strKey, string a_strValue) { Set(a_strKey, a_strValue ?? ""); }
		public static int GetInt(string a_strKey, int a_nDefault = 0) { return Get(a_strKey, a_nDefault); }
		public static float GetFloat(string a_strKey, float a_fDefault = 0f) { return Get(a_strKey, a_fDefault); }
		public static string GetString(string a_strKey, string a_strDefault = "") { return Get(a_strKey, a_strDefault); }
		public static bool HasKey(string a_strKey) { return Prefs.ContainsKey(a_strKey); }
	}

	public static class Resources
	{
		private static readonly string[] s_textExts = { ".xml", ".txt", ".bytes", ".json" };

		public static Object Load(string a_strPath, Type a_type)
		{
			string strName = Path.GetFileName(a_strPath);
			if (a_type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string strExt in s_textExts)
				{
					string strFile = Path.Combine(EngineHost.ResourcesFolder, a_strPath + strExt);
					if (File.Exists(strFile)) return new TextAsset(strName, File.ReadAllBytes(strFile));
				}
			// Sprites, clips and textures are made for any path without looking for a file, and a
			// GameObject request always goes to EngineHost.CreatePrefab, while Unity's Load
			// returns null when no asset exists.
			if (a_type == typeof(Sprite)) return Sprite.Blank(strName);
			if (a_type == typeof(AudioClip)) return new AudioClip(strName, 1f);
			if (a_type == typeof(Texture) || a_type == typeof(Texture2D)) return new Texture2D(100, 100) { name = strName };
			if (a_type == typeof(GameObject)) return EngineHost.CreatePrefab(strName);
			return null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	// Unity's JsonUtility: public fields and [SerializeField] fields, of any nested [Serializable] class (public or not), arrays and lists.
	public static class JsonUtility
	{
		public static T FromJson<T>(string a_strJson)
		{
			using (JsonDocument doc = JsonDocument.Parse(a_strJson)) return (T)Read(doc.RootElement, typeof(T));
		}

		private static IEnumerable<FieldInfo> Fields(Type a_type)
		{
			foreach (FieldInfo fi in a_type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if ((fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)) && !fi.IsDefined(typeof(NonSerializedAttribute), false)) yield return fi;
		}

		private static object Read(JsonElement a_el, Type a_type)
		{
			if (a_el.ValueKind == JsonValueKind.Null) return a_type.IsValueType ? Activator.CreateInstance(a_type) : null;
			if (a_type == typeof(string)) return a_el.ValueKind == JsonValueKind.String ? a_el.GetString() : a_el.GetRawText();
			if (a_type == typeof(bool)) return a_el.ValueKind == JsonValueKind.True || (a_el.ValueKind == JsonValueKind.Number && a_el.GetDouble() != 0);
			if (a_type.IsEnum) return Enum.ToObject(a_type, (long)a_el.GetDouble());
			if (a_type.IsPrimitive || a_type == typeof(decimal))
			{
				string strNum = a_el.ValueKind == JsonValueKind.String ? a_el.GetString() : a_el.GetRawText();
				double d;
				double.TryParse(strNum, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d);
				return Convert.ChangeType(a_type == typeof(float) || a_type == typeof(double) ? d : Math.Truncate(d), a_type);
			}
			if (a_type.IsArray || (a_type.IsGenericType && a_type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = a_type.IsArray ? a_type.GetElementType() : a_type.GetGenericArguments()[0];
				IList lt = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
				if (a_el.ValueKind == JsonValueKind.Array)
					foreach (JsonElement e in a_el.EnumerateArray()) lt.Add(Read(e, et));
				if (!a_type.IsArray) return lt;
				Array arr = Array.CreateInstance(et, lt.Count);
				lt.CopyTo(arr, 0);
				return arr;
			}
			object obj = Activator.CreateInstance(a_type, true);
			if (a_el.ValueKind != JsonValueKind.Object) return obj;
			foreach (FieldInfo fi in Fields(a_type))
			{
				JsonElement v;
				if (a_el.TryGetProperty(fi.Name, out v)) fi.SetValue(obj, Read(v, fi.FieldType));
			}
			return obj;
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		internal string m_strClass;
		/// <summary>
		/// The arguments are ignored here, while Unity passes them to the Java constructor.
		/// </summary>
		public AndroidJavaObject(string a_strClass, params object[] a_args) { m_strClass = a_strClass; }
		public void CallStatic(string a_strMethod, params object[] a_args) { NativePluginStandIn.CallStatic(m_strClass, a_strMethod, a_args); }
		// UnityPlayer.currentActivity.
		public T GetStatic<T>(string a_strField) { return (T)(object)new AndroidJavaObject("android.app.Activity"); }
		// The activity's getPackageManager, and the package manager's getLaunchIntentForPackage: an intent for an installed package, else null.
		public T Call<T>(string a_strMethod, params object[] a_args)
		{
			if (a_strMethod == "getPackageManager") return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
			return EngineHost.InstalledPackages.Contains((string)a_args[0]) ? (T)(object)new AndroidJavaObject("android.content.Intent") : default(T);
		}
		/// <summary>
		/// An empty body, unlike Unity, whose Dispose releases the Java reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string a_strClass) : base(a_strClass) { }
	}
}
