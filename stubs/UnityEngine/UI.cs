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
		public bool overrideSorting;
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
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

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
		public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		/// <summary>Wires a method of a scene object, as the inspector does (the host's scene building).</summary>
		public void AddPersistentListener(Object target, string methodName)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
		}

		public int GetPersistentEventCount() { return m_PersistentCalls.Count; }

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
		[NonSerialized] UnityAction m_Calls;
		public void AddListener(UnityAction call) { m_Calls += call; }
		public void RemoveListener(UnityAction call) { m_Calls -= call; }
		public void RemoveAllListeners() { m_Calls = null; }
		public void Invoke()
		{
			InvokePersistent(new object[0]);
			m_Calls?.Invoke();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] UnityAction<T0> m_Calls;
		public void AddListener(UnityAction<T0> call) { m_Calls += call; }
		public void RemoveListener(UnityAction<T0> call) { m_Calls -= call; }
		public void RemoveAllListeners() { m_Calls = null; }
		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			m_Calls?.Invoke(arg0);
		}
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
		public Vector2 position { get; set; }
		public GameObject pointerPress { get; set; }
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
			get { return FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.isActiveAndEnabled); }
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
			var data = new PointerEventData(current) { pointerPress = go };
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
			var data = new PointerEventData(current) { pointerPress = go };
			foreach (var h in go.GetComponents<IPointerDownHandler>()) Safe(() => h.OnPointerDown(data));
		}

		/// <summary>The pointer is released on the object (the end of a slider's drag).</summary>
		public static void Release(GameObject go)
		{
			var data = new PointerEventData(current) { pointerPress = go };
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
		public float colorMultiplier;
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
					colorMultiplier = 1f,
					fadeDuration = 0.1f,
				};
			}
		}
	}

	/// <summary>CrossFadeColor sets the colour the graphic fades to; it is reached at once.</summary>
	public class Graphic : EventSystems.UIBehaviour
	{
		public Color m_Color = Color.white;
		public bool raycastTarget = true;
		[NonSerialized] Color m_CrossFade = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		/// <summary>The tint the last CrossFadeColor gave.</summary>
		public Color canvasRendererColor { get { return m_CrossFade; } }

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			m_CrossFade = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, m_CrossFade.a);
		}
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			m_CrossFade.a = alpha;
		}
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public enum OriginHorizontal { Left, Right }
		public enum OriginVertical { Bottom, Top }

		public Sprite sprite;
		public Type type = Type.Simple;
		public FillMethod fillMethod = FillMethod.Radial360;
		public float m_FillAmount = 1f;
		public int fillOrigin;
		public bool preserveAspect;

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		public void SetNativeSize()
		{
			if (sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size;
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Text : MaskableGraphic
	{
		public string m_Text = "";
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle = FontStyle.Normal;
		public float lineSpacing = 1f;
		public TextAnchor alignment = TextAnchor.UpperLeft;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }

		/// <summary>The lines the text would wrap to in its width, each a line of fontSize × lineSpacing.</summary>
		public float preferredHeight
		{
			get
			{
				float width = rectTransform == null ? 0f : rectTransform.rect.width;
				int perLine = width <= 0 ? int.MaxValue : Math.Max(1, (int)(width / Math.Max(1, fontSize)));
				int lines = m_Text.Split('\n').Sum(l => Math.Max(1, (l.Length + perLine - 1) / perLine));
				return lines * fontSize * lineSpacing;
			}
		}
		public float preferredWidth
		{
			get { return m_Text.Split('\n').Max(l => l.Length) * fontSize; }
		}
	}

	public class Selectable : EventSystems.UIBehaviour
	{
		public bool m_Interactable = true;
		public ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		public Graphic targetGraphic;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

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

		public ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		public bool m_IsOn = true;
		public ToggleEvent onValueChanged = new ToggleEvent();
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

		public float m_MinValue;
		public float m_MaxValue = 1f;
		public bool m_WholeNumbers;
		public float m_Value;
		public SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
		public float value { get { return m_Value; } set { Set(value, true); } }
		public float normalizedValue
		{
			get { return m_MaxValue == m_MinValue ? 0f : (m_Value - m_MinValue) / (m_MaxValue - m_MinValue); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}
		public void SetValueWithoutNotify(float input) { Set(input, false); }

		void Set(float input, bool send)
		{
			float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (v == m_Value) return;
			m_Value = v;
			if (send) m_OnValueChanged.Invoke(v);
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string m_Text;
			public Sprite m_Image;
			public OptionData() { }
			public OptionData(string text) { m_Text = text; }
			public string text { get { return m_Text; } set { m_Text = value; } }
			public Sprite image { get { return m_Image; } set { m_Image = value; } }
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		public Text captionText;
		public List<OptionData> m_Options = new List<OptionData>();
		public int m_Value;
		public DropdownEvent m_OnValueChanged = new DropdownEvent();

		public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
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
		public void RefreshShownValue()
		{
			if (captionText != null) captionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : "";
		}
		public void AddOptions(List<string> list) { m_Options.AddRange(list.Select(s => new OptionData(s))); RefreshShownValue(); }
		public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
	}

	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		public Text textComponent;
		public Graphic placeholder;
		public int characterLimit;
		public string m_Text = "";
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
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

	public class RectMask2D : EventSystems.UIBehaviour { }
	public class Mask : EventSystems.UIBehaviour { public bool showMaskGraphic = true; }

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	public abstract class LayoutGroup : EventSystems.UIBehaviour
	{
		public RectOffset m_Padding = new RectOffset();
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float m_Spacing;
		public bool childControlHeight;
		public bool childControlWidth;
		public bool childForceExpandHeight = true;
		public bool childForceExpandWidth = true;
		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class ContentSizeFitter : EventSystems.UIBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode verticalFit;
		public FitMode horizontalFit;
	}

	public class CanvasScaler : EventSystems.UIBehaviour
	{
		public Vector2 referenceResolution = new Vector2(540, 960);
	}
}
