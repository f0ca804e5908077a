// Stand-in for the engine's UI system: Canvas, CanvasGroup, UnityEvent, the EventSystem and pointer
// handlers, and the UI components (Text, Image, Button, Slider, Toggle, Dropdown, InputField,
// ScrollRect, layout groups). Nothing is drawn; each keeps the state the game and the host read.
// EventSystem.Click is the stand-in's way for the host to click a button as a touch would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.Events
{
	/// <summary>
	/// A call wired in the scene: a target object and a method, kept through Instantiate with the
	/// target pointing at its clone.
	/// </summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
	}

	public abstract class UnityEventBase
	{
		internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		/// <summary>Wires a method of a scene object, as the inspector does (the host's scene building).</summary>
		public void AddPersistentListener(Object target, string methodName)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
		}

		protected void InvokePersistent(object[] dynamicArgs)
		{
			foreach (var call in m_PersistentCalls.ToList())
			{
				if (call.target == null) continue;
				var methods = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => m.Name == call.methodName).ToList();
				var withArg = methods.FirstOrDefault(m => m.GetParameters().Length == dynamicArgs.Length
					&& (dynamicArgs.Length == 0 || m.GetParameters()[0].ParameterType.IsInstanceOfType(dynamicArgs[0])));
				var noArg = methods.FirstOrDefault(m => m.GetParameters().Length == 0);
				var method = withArg ?? noArg;
				if (method == null) throw new MissingMethodException(call.target.GetType().Name, call.methodName);
				try { method.Invoke(call.target, method.GetParameters().Length == 0 ? null : dynamicArgs); }
				catch (TargetInvocationException e) { Runtime.ReportException(e); }
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void Invoke() { InvokePersistent(new object[0]); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke(T0 arg0) { InvokePersistent(new object[] { arg0 }); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	/// <summary>Input reaches the UI only while the scene's EventSystem is enabled.</summary>
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current
		{
			get { return Runtime.FindObjects(typeof(EventSystem)).Cast<EventSystem>().FirstOrDefault(e => e.isActiveAndEnabled); }
		}

		/// <summary>
		/// Whether a touch on the object would reach it: an enabled EventSystem, the object active in
		/// the hierarchy, no CanvasGroup above it blocking raycasts, and, for a Selectable, enabled and
		/// interactable.
		/// </summary>
		public static bool CanClick(GameObject go)
		{
			if (go == null || !go.activeInHierarchy || current == null) return false;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				var g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && (!g.blocksRaycasts || !g.interactable)) return false;
			}
			var s = go.GetComponent<UI.Selectable>();
			return s == null || s.IsInteractable() && s.isActiveAndEnabled;
		}

		/// <summary>
		/// A tap on the object, as a touch would give it: pointer enter and down, up, the click, then
		/// exit. Returns false when the tap cannot reach it (see CanClick).
		/// </summary>
		public static bool Click(GameObject go)
		{
			if (!CanClick(go)) return false;
			var data = new PointerEventData(current);
			foreach (var h in go.GetComponents<IPointerEnterHandler>()) Safe(() => h.OnPointerEnter(data));
			foreach (var h in go.GetComponents<IPointerDownHandler>()) Safe(() => h.OnPointerDown(data));
			foreach (var h in go.GetComponents<IPointerUpHandler>()) Safe(() => h.OnPointerUp(data));
			foreach (var h in go.GetComponents<IPointerClickHandler>()) Safe(() => h.OnPointerClick(data));
			foreach (var h in go.GetComponents<IPointerExitHandler>()) Safe(() => h.OnPointerExit(data));
			return true;
		}

		/// <summary>The pointer goes down on the object (the start of a slider's drag).</summary>
		public static void Press(GameObject go)
		{
			var data = new PointerEventData(current);
			foreach (var h in go.GetComponents<IPointerDownHandler>()) Safe(() => h.OnPointerDown(data));
		}

		/// <summary>The pointer is released on the object (the end of a slider's drag).</summary>
		public static void Release(GameObject go)
		{
			var data = new PointerEventData(current);
			foreach (var h in go.GetComponents<IPointerUpHandler>()) Safe(() => h.OnPointerUp(data));
		}

		static void Safe(Action a)
		{
			try { a(); }
			catch (Exception e) { Runtime.ReportException(e); }
		}
	}
}

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color disabledColor;
		public float fadeDuration;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = Color.white,
					highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
					pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
					disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
					fadeDuration = 0.1f,
				};
			}
		}
	}

	public class Graphic : EventSystems.UIBehaviour
	{
		internal Color m_Color = Color.white;
		/// <summary>The renderer's tint, which CrossFadeColor fades instead of color.</summary>
		[NonSerialized] internal Color m_Tint = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary>Nothing is drawn, so the tint is reached at once.</summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			m_Tint = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, m_Tint.a);
		}
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Filled = 3 }
		public enum FillMethod { Horizontal, Vertical }

		public Sprite sprite;
		public Type type = Type.Simple;
		public FillMethod fillMethod;
		internal float m_FillAmount = 1f;
		public int fillOrigin;

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : MaskableGraphic
	{
		internal string m_Text = "";
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle = FontStyle.Normal;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }

		/// <summary>The lines the text would wrap to in its width (a character as wide as fontSize), each fontSize high.</summary>
		public float preferredHeight
		{
			get
			{
				float width = rectTransform == null ? 0f : rectTransform.rect.width;
				int perLine = width <= 0 ? int.MaxValue : Math.Max(1, (int)(width / Math.Max(1, fontSize)));
				int lines = m_Text.Split('\n').Sum(l => Math.Max(1, (l.Length + perLine - 1) / perLine));
				return lines * fontSize;
			}
		}
	}

	public class Selectable : EventSystems.UIBehaviour
	{
		internal bool m_Interactable = true;
		internal ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		public Graphic targetGraphic;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }

		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				var g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.interactable) return false;
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		internal ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		internal bool m_IsOn = true;
		public ToggleEvent onValueChanged = new ToggleEvent();
		/// <summary>The check mark, shown while the toggle is on.</summary>
		public Graphic graphic;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (graphic != null) graphic.enabled = value;
				onValueChanged.Invoke(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		internal float m_MinValue;
		internal float m_MaxValue = 1f;
		internal bool m_WholeNumbers;
		internal float m_Value;
		internal SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
		public float value { get { return m_Value; } set { Set(value); } }

		void Set(float input)
		{
			float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (v == m_Value) return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			internal string m_Text;
			public string text { get { return m_Text; } set { m_Text = value; } }
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		public Text captionText;
		internal List<OptionData> m_Options = new List<OptionData>();
		internal int m_Value;
		internal DropdownEvent m_OnValueChanged = new DropdownEvent();

		public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } }
		public int value
		{
			get { return m_Value; }
			set
			{
				int v = Mathf.Clamp(value, 0, Math.Max(0, m_Options.Count - 1));
				if (v == m_Value) return;
				m_Value = v;
				RefreshShownValue();
				m_OnValueChanged.Invoke(v);
			}
		}
		void RefreshShownValue()
		{
			if (captionText != null) captionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : "";
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		public Text textComponent;
		internal string m_Text = "";
		public OnChangeEvent onValueChanged = new OnChangeEvent();

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (v == m_Text) return;
				m_Text = v;
				if (textComponent != null) textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : EventSystems.UIBehaviour
	{
		public RectTransform content;
		public RectTransform viewport;
		public bool vertical = true;

		/// <summary>
		/// 0 with the content's bottom at the view's bottom, 1 with its top at the view's top (when
		/// the content is no taller than the view: 1 while its bottom is below the view's bottom).
		/// </summary>
		public float verticalNormalizedPosition
		{
			get
			{
				if (content == null) return 0f;
				float view, cont, hidden = Hidden(out view, out cont);
				if (hidden <= 0) return view > cont ? 1f : 0f;
				return (view - cont) / hidden;
			}
			set
			{
				if (content == null) return;
				float view, cont, hidden = Hidden(out view, out cont);
				content.position += new Vector3(0, view - value * hidden - cont, 0);
			}
		}

		/// <summary>How much taller the content is than the view; view and cont are their bottoms (world y).</summary>
		float Hidden(out float view, out float cont)
		{
			var v = new Vector3[4];
			var c = new Vector3[4];
			(viewport != null ? viewport : (RectTransform)transform).GetWorldCorners(v);
			content.GetWorldCorners(c);
			view = v[0].y;
			cont = c[0].y;
			return (c[1].y - c[0].y) - (v[1].y - v[0].y);
		}
	}

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	public abstract class LayoutGroup : EventSystems.UIBehaviour
	{
		internal RectOffset m_Padding = new RectOffset();
		public RectOffset padding { get { return m_Padding; } }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		internal float m_Spacing;
		public float spacing { get { return m_Spacing; } }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
