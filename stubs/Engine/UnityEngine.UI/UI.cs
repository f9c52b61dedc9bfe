// Stand-in for UnityEngine.UI: the components keep their state and raise their events (Text,
// Image, Button, Toggle and ToggleGroup, Slider, InputField, ScrollRect, CanvasScaler,
// LayoutElement); nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material { get; set; }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        /// <summary>
        /// Does nothing here; Unity resizes the rect to the native pixel size of the sprite or
        /// texture.
        /// </summary>
        public virtual void SetNativeSize() { }
    }
    public class MaskableGraphic : Graphic { }
    public class Material : Object { }

    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMaxSize { get; set; } = 40;
        public float lineSpacing { get; set; } = 1f;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        /// <summary>
        /// A rough size from character count, newlines and font size, with no font measuring or
        /// wrapping, unlike Unity, which lays the text out with the font.
        /// </summary>
        public float preferredWidth { get { return m_Text.Length * fontSize; } }
        public float preferredHeight { get { return (m_Text.Count(c => c == '\n') + 1) * fontSize * lineSpacing; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return m_Override ?? sprite; } set { m_Override = value; } }
        private Sprite m_Override;
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool preserveAspect { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
        public bool interactable = true;
        public Graphic targetGraphic;
        public Transition transition = Transition.ColorTint;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public virtual bool IsInteractable()
        {
            foreach (CanvasGroup g in CanvasGroups()) { if (!g.interactable) return false; if (g.ignoreParentGroups) break; }
            return interactable;
        }
        private IEnumerable<CanvasGroup> CanvasGroups()
        {
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>()) yield return g;
        }
        /// <summary>
        /// Empty here; Unity's Select makes this the current EventSystem's selected object.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button fires here since eventData is ignored; Unity's Button reacts only
            // to the left button.
            if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic;
        private bool m_IsOn;
        private ToggleGroup m_Group;

        public ToggleGroup group
        {
            get { return m_Group; }
            set { m_Group = value; if (m_IsOn && value != null) value.NotifyToggleOn(this); }
        }
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.Others(this).Any(t => t.isOn) && m_Group.Switching != this) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.NotifyToggleOn(this);
                // The checkmark object is shown or hidden here, while Unity leaves it active and
                // cross-fades its alpha.
                if (graphic != null) graphic.gameObject.SetActive(value);
                onValueChanged.Invoke(value);
            }
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button toggles here, while Unity's Toggle reacts only to the left
            // button.
            if (isActiveAndEnabled && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal Toggle Switching;
        internal IEnumerable<Toggle> Members()
        {
            return EngineHost.Loop.AllSceneObjects().SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == this);
        }
        internal IEnumerable<Toggle> Others(Toggle t) { return Members().Where(o => o != t); }
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in Others(toggle).ToArray())
            {
                Switching = t;
                t.isOn = false;
                Switching = null;
            }
        }
        /// <summary>
        /// Empty here: members are found by scanning the scene, so inactive toggles count too,
        /// while Unity's group lists only toggles that registered while enabled.
        /// </summary>
        public void RegisterToggle(Toggle t) { }
        public void UnregisterToggle(Toggle t) { }
    }

    public class Slider : Selectable, IDragHandler
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;
        private float m_Value;
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue
        {
            get { return maxValue == minValue ? 0 : (m_Value - minValue) / (maxValue - minValue); }
            set { this.value = minValue + value * (maxValue - minValue); }
        }
        /// <summary>Dragging sets the value from where the pointer is across the slider's rect, left to right.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !IsInteractable()) return;
            var r = (RectTransform)transform;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(r, eventData.position, eventData.pressEventCamera, out Vector2 local);
            if (r.rect.width > 0) normalizedValue = Mathf.Clamp01((local.x - r.rect.x) / r.rect.width);
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard = 0, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Password = 7 }
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit;
        public ContentType contentType;
        public Graphic placeholder;
        public Text textComponent;
        public bool readOnly;
        private string m_Text = string.Empty;
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_Text) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public Vector2 velocity { get; set; }
        private Vector2 m_Normalized = new Vector2(0, 1);
        public Vector2 normalizedPosition
        {
            get { return m_Normalized; }
            // Only stores the value and raises the event; Unity also moves the content to match.
            set { m_Normalized = value; onValueChanged.Invoke(value); }
        }
        public float horizontalNormalizedPosition
        {
            get { return m_Normalized.x; }
            set { normalizedPosition = new Vector2(value, m_Normalized.y); }
        }
        public float verticalNormalizedPosition
        {
            get { return m_Normalized.y; }
            set { normalizedPosition = new Vector2(m_Normalized.x, value); }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public ScaleMode uiScaleMode = ScaleMode.ScaleWithScreenSize;
        public ScreenMatchMode screenMatchMode;
        public Vector2 referenceResolution = new Vector2(1280, 720);
        public float matchWidthOrHeight;
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
        public bool ignoreLayout;
    }

}
