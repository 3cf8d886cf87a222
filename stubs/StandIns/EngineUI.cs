// Stand-in for the Unity engine: rendering and audio components and assets (UnityEngine), uGUI (UnityEngine.UI), UnityEngine.Events,
// UnityEngine.EventSystems, immediate-mode GUI (GUILayout); plain state holders, nothing is drawn or played (an Animator only sends its clip's events).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 a_arg0);

	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> m_listeners = new List<Delegate>();
		public void RemoveAllListeners() { m_listeners.Clear(); }
		/// <summary>
		/// Always 0 in this stub, unlike Unity, which counts the listeners set up in the Inspector;
		/// listeners added with AddListener are not counted in either.
		/// </summary>
		public int GetPersistentEventCount() { return 0; }
		internal UnityEventBase Copy()
		{
			UnityEventBase e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			e.m_listeners.AddRange(m_listeners);
			return e;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction a_call) { m_listeners.Add(a_call); }
		public void Invoke() { foreach (Delegate d in m_listeners.ToArray()) ((UnityAction)d)(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke(T0 a_arg) { foreach (Delegate d in m_listeners.ToArray()) ((UnityAction<T0>)d)(a_arg); }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour { }
	public class UIBehaviour : MonoBehaviour { }
	public class BaseEventData { public BaseEventData(EventSystem a_eventSystem) { } }
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem a_eventSystem) : base(a_eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
	}
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData a_data); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData a_data); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData a_data); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData a_data); }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}

namespace UnityEngine.Networking
{
	public class UnityWebRequest { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public virtual void SetNativeSize() { }
	}
	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
		public override void SetNativeSize()
		{
			if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class Selectable : UIBehaviour
	{
		private Image m_image;
		public bool interactable { get; set; } = true;
		public Image image { get { return m_image ?? (m_image = GetComponent<Image>()); } set { m_image = value; } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		private float m_fValue;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; } = 0f;
		public float maxValue { get; set; } = 1f;
		public float value
		{
			get { return m_fValue; }
			set { float f = Mathf.Clamp(value, minValue, maxValue); if (f == m_fValue) return; m_fValue = f; onValueChanged.Invoke(f); }
		}
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class ScrollRect : UIBehaviour, IDragHandler
	{
		public RectTransform content { get; set; }
		// Moves the content by the drag (no inertia, no elastic bounds).
		public void OnDrag(PointerEventData a_data) { if (content != null) content.localPosition += (Vector3)a_data.delta; }
	}

	public class ContentSizeFitter : UIBehaviour { }

	public class CanvasScaler : UIBehaviour
	{
		public float matchWidthOrHeight { get; set; }
	}
}

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D a_texture, Rect a_rect, Vector2 a_pivot)
		{
			return new Sprite { texture = a_texture, rect = a_rect, pivot = a_pivot, name = a_texture != null ? a_texture.name : "" };
		}
		/// <summary>
		/// The pixels-per-unit argument is ignored here, unlike Unity, which uses it to scale the
		/// sprite into world units.
		/// </summary>
		public static Sprite Create(Texture2D a_texture, Rect a_rect, Vector2 a_pivot, float a_fPixelsPerUnit) { return Create(a_texture, a_rect, a_pivot); }
		internal static Sprite Blank(string a_strName)
		{
			Sprite s = Create(new Texture2D(100, 100) { name = a_strName }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
			s.name = a_strName;
			return s;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int a_nWidth, int a_nHeight) { width = a_nWidth; height = a_nHeight; }

		// Reads a PNG's size from its header; anything else is refused as Unity refuses unreadable data.
		public bool LoadImage(byte[] a_data)
		{
			// Only the width and height are taken from the header and no pixels are decoded; a
			// JPEG is refused too, unlike Unity, which loads JPG as well as PNG.
			if (a_data == null || a_data.Length < 24 || a_data[0] != 0x89 || a_data[1] != 'P' || a_data[2] != 'N' || a_data[3] != 'G')
			{
				width = 8; height = 8;
				return false;
			}
			width = (a_data[16] << 24) | (a_data[17] << 16) | (a_data[18] << 8) | a_data[19];
			height = (a_data[20] << 24) | (a_data[21] << 16) | (a_data[22] << 8) | a_data[23];
			return true;
		}
	}

	public class AudioClip : Object
	{
		internal AudioClip(string a_strName, float a_fLength) { name = a_strName; length = a_fLength; }
		public float length { get; private set; }
	}

	public class TextAsset : Object
	{
		internal TextAsset(string a_strName, byte[] a_bytes) { name = a_strName; bytes = a_bytes; }
		public byte[] bytes { get; private set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
	}

	public class AssetBundle : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop or Pause, even past the clip's length, unlike Unity,
		/// where it turns false once the clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = clip != null; }
	}

	public sealed class AnimationEvent
	{
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public float time { get; set; }
	}

	public class AnimationClip : Object
	{
		public AnimationEvent[] events { get; set; }
		public float length { get; set; }
		public bool isLooping { get; set; }
	}

	public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } }

	// Plays the events of its controller's first clip: each is sent to its GameObject once the clip's time passes it.
	public class Animator : Behaviour
	{
		private float m_fTime;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		internal void Step(float a_fDeltaTime)
		{
			if (runtimeAnimatorController == null) return;
			AnimationClip clip = runtimeAnimatorController.animationClips[0];
			float fEnd = m_fTime + a_fDeltaTime;
			foreach (AnimationEvent e in clip.events)
			{
				// when the event is last due by fEnd: a looping clip's in its latest round
				float fAt = clip.isLooping ? e.time + (float)Math.Floor((fEnd - e.time) / clip.length) * clip.length : e.time;
				if (fAt >= m_fTime && fAt < fEnd) gameObject.SendMessage(e.functionName, e.stringParameter);
			}
			m_fTime = fEnd;
		}
	}

	public class ParticleSystem : Component { }

	public class Renderer : Component
	{
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		public static Camera main
		{
			get
			{
				GameObject go = EngineHost.FindMainCamera();
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}

		// Orthographic camera looking along +z at its position, filling the screen.
		public Vector3 WorldToScreenPoint(Vector3 a_v)
		{
			Vector3 c = transform.position;
			float fHalfH = orthographicSize, fHalfW = orthographicSize * Screen.width / Screen.height;
			return new Vector3((a_v.x - c.x) / fHalfW * Screen.width / 2f + Screen.width / 2f,
				(a_v.y - c.y) / fHalfH * Screen.height / 2f + Screen.height / 2f, a_v.z - c.z);
		}
	}

	public sealed class GUILayoutOption { internal bool m_bWidth; internal float m_fValue; }
	public class GUIStyle
	{
		public GUIStyle(string a_strStyleName) { }
		public int fontSize { get; set; }
	}
	// Lays the buttons of an OnGUI pass out top to bottom from the screen's top-left; a button answers true in the pass of
	// the frame in which the mouse is released inside it (the GUI's y goes from the top, Input.mousePosition's from the bottom).
	public static class GUILayout
	{
		internal static float s_fTop;
		public static bool Button(string a_strText, GUIStyle a_style, params GUILayoutOption[] a_options)
		{
			// The text and style are ignored and only the Width and Height options size the
			// button, so a button given no Width option never answers true, unlike Unity, which
			// sizes it from its content and style.
			float fTop = s_fTop, fWidth = 0, fX = Input.mousePosition.x, fY = Screen.height - Input.mousePosition.y;
			foreach (GUILayoutOption o in a_options)
				if (o.m_bWidth) fWidth = o.m_fValue; else s_fTop += o.m_fValue;
			return Input.GetMouseButtonUp(0) && fX >= 0 && fX < fWidth && fY >= fTop && fY < s_fTop;
		}
		public static GUILayoutOption Width(float a_f) { return new GUILayoutOption { m_bWidth = true, m_fValue = a_f }; }
		public static GUILayoutOption Height(float a_f) { return new GUILayoutOption { m_fValue = a_f }; }
	}
}
