// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform, coroutine yield types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_bDestroyed;
		private string m_strName = "";

		public virtual string name { get { return m_strName; } set { m_strName = value; } }

		internal static bool Alive(Object a_obj) { return (object)a_obj != null && !a_obj.m_bDestroyed; }

		public static implicit operator bool(Object a_obj) { return Alive(a_obj); }
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null && (object)b == null) return true;
			if ((object)b == null) return !Alive(a);
			if ((object)a == null) return !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object a_obj) { return a_obj is Object o ? this == o : (a_obj == null && !Alive(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static T Instantiate<T>(T a_original) where T : Object { return (T)EngineHost.Clone(a_original, null, null); }
		public static T Instantiate<T>(T a_original, Vector3 a_pos, Quaternion a_rot) where T : Object { return (T)EngineHost.Clone(a_original, a_pos, a_rot); }
		public static void Destroy(Object a_obj) { EngineHost.Destroy(a_obj, 0f); }
		public static void Destroy(Object a_obj, float a_fDelay) { EngineHost.Destroy(a_obj, a_fDelay); }
		/// <summary>
		/// An empty body: the object is not marked in any way, unlike Unity, which keeps it alive
		/// across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object a_obj) { }
	}

	public class Component : Object
	{
		internal GameObject m_go;
		internal bool m_bAwoken;
		internal bool m_bStarted;

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go.transform; } }
		public override string name { get { return m_go.name; } set { m_go.name = value; } }

		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool a_bIncludeInactive) { return m_go.GetComponentsInChildren<T>(a_bIncludeInactive); }
		public void SendMessage(string a_strMethod, object a_arg) { m_go.SendMessage(a_strMethod, a_arg); }
	}

	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;

		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value) return;
				m_bEnabled = value;
				if (m_bAwoken && !m_bDestroyed && m_go.activeInHierarchy && !m_go.IsTemplate)
					EngineHost.CallMessage(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return m_bEnabled && m_go != null && m_go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator a_routine) { return EngineHost.StartCoroutine(this, a_routine); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_bActiveSelf = true;
		internal bool m_bPrefab;        // root of a template made by EngineHost.CreatePrefab
		internal bool m_bPlaceholder;   // Find/GetChild/GetComponent create what is missing
		private Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string a_strName) : this(a_strName, false) { }
		internal GameObject(string a_strName, bool a_bPrefab)
		{
			name = a_strName;
			m_bPrefab = a_bPrefab;
			// Every new object gets a RectTransform here, while Unity gives a plain Transform to a
			// GameObject made with new, so a cast to RectTransform succeeds in this stub where it
			// fails in Unity.
			m_transform = new RectTransform();
			m_transform.m_go = this;
			m_components.Add(m_transform);
			EngineHost.Register(this);
		}

		public Transform transform { get { return m_transform; } }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return m_bActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_go.m_bActiveSelf) return false;
				return true;
			}
		}
		internal bool IsTemplate
		{
			get
			{
				Transform t = m_transform;
				while (t.m_parent != null) t = t.m_parent;
				return t.m_go.m_bPrefab;
			}
		}

		public void SetActive(bool a_bActive)
		{
			if (m_bActiveSelf == a_bActive) return;
			bool bWas = activeInHierarchy;
			m_bActiveSelf = a_bActive;
			if (bWas != activeInHierarchy && !IsTemplate) EngineHost.ActiveChanged(this, !bWas);
		}

		public static GameObject Find(string a_strName) { return EngineHost.FindObject(a_strName); }

		public Component AddComponent(Type a_type) { return EngineHost.AddComponent(this, a_type); }
		public T AddComponent<T>() where T : Component { return (T)EngineHost.AddComponent(this, typeof(T)); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type a_type)
		{
			foreach (Component c in m_components)
				if (!c.m_bDestroyed && a_type.IsInstanceOfType(c)) return c;
			// On a placeholder object a missing engine component is made and returned, where Unity
			// returns null.
			if (m_bPlaceholder && EngineHost.IsEngineType(a_type)) return EngineHost.AddBlank(this, a_type);
			return null;
		}
		public T GetComponentInChildren<T>()
		{
			T[] arr = GetComponentsInChildren<T>(false);
			return arr.Length > 0 ? arr[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool a_bIncludeInactive)
		{
			List<T> lt = new List<T>();
			Collect(m_transform, lt, a_bIncludeInactive);
			return lt.ToArray();
		}
		private static void Collect<T>(Transform a_t, List<T> a_lt, bool a_bInactive)
		{
			if (!a_bInactive && !a_t.m_go.activeInHierarchy) return;
			foreach (Component c in a_t.m_go.m_components)
				if (!c.m_bDestroyed && c is T tc) a_lt.Add(tc);
			foreach (Transform ch in a_t.m_children) Collect(ch, a_lt, a_bInactive);
		}

		public void SendMessage(string a_strMethod) { EngineHost.SendMessage(this, a_strMethod, false, null); }
		public void SendMessage(string a_strMethod, object a_arg) { EngineHost.SendMessage(this, a_strMethod, true, a_arg); }
	}

	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public int childCount { get { return m_children.Count; } }

		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }
		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 a_v) { return position + rotation * Vector3.Scale(lossyScale, a_v); }
		public Vector3 InverseTransformPoint(Vector3 a_v)
		{
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (a_v - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public void SetParent(Transform a_parent) { SetParent(a_parent, true); }
		public void SetParent(Transform a_parent, bool a_bWorldPositionStays)
		{
			if (a_parent == m_parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool bWas = m_go.activeInHierarchy && !m_go.IsTemplate;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = a_parent;
			if (a_parent != null) a_parent.m_children.Add(this);
			if (a_bWorldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = a_parent == null ? Vector3.one : a_parent.lossyScale;
				localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			bool bNow = m_go.activeInHierarchy && !m_go.IsTemplate;
			if (bWas != bNow) EngineHost.ActiveChanged(m_go, bNow);
		}

		public Transform GetChild(int a_nIndex)
		{
			// A placeholder object grows blank children up to the asked index, below 1000, whereas
			// in Unity an index past childCount throws.
			while (m_go.m_bPlaceholder && a_nIndex >= m_children.Count && a_nIndex < 1000)
				EngineHost.MakePlaceholderChild(this, "Child" + m_children.Count);
			return m_children[a_nIndex];
		}
		public Transform Find(string a_strName)
		{
			Transform t = this;
			foreach (string strPart in a_strName.Split('/'))
			{
				Transform found = null;
				foreach (Transform ch in t.m_children)
					if (ch.m_go.name == strPart) { found = ch; break; }
				// On a placeholder, a missing path part is created instead of failing, while
				// Unity's Find returns null for a missing part.
				if (found == null && t.m_go.m_bPlaceholder) found = EngineHost.MakePlaceholderChild(t, strPart);
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		internal virtual void CopyFrom(Transform a_src)
		{
			localPosition = a_src.localPosition; localRotation = a_src.localRotation; localScale = a_src.localScale;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

		internal override void CopyFrom(Transform a_src)
		{
			base.CopyFrom(a_src);
			if (a_src is RectTransform rt) sizeDelta = rt.sizeDelta;
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal int m_nFrame;   // the frame in which it yielded: it resumes in a later one (WaitForEndOfFrame: at this frame's end)
		internal bool m_bDone;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;
		public WaitForSeconds(float a_fSeconds) { m_fSeconds = a_fSeconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
