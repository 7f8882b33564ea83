// Stand-in for the Unity engine: UnityEngine.UI components as plain state (Button, Toggle, Slider and InputField fire their events).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        public bool raycastTarget = true;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material ?? Canvas.sDefaultMaterial; } set { m_Material = value; } }
        /// <summary>
        /// Graphic with no texture gives null in this stub, where Unity's Graphic falls back to a
        /// built-in white texture.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        public int fontSize = 14;
        public bool supportRichText = true;
        public float lineSpacing = 1;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        string Plain { get { return supportRichText ? System.Text.RegularExpressions.Regex.Replace(m_Text, "<[^>]+>", "") : m_Text; } }
        /// <summary>Width of the longest line, taking a glyph as wide as the font size (half of it for ASCII).</summary>
        public virtual float preferredWidth { get { return Plain.Split('\n').Max(l => l.Sum(c => c < 128 ? fontSize * 0.5f : fontSize)); } }
        /// <summary>
        /// Only explicit newlines count as lines here, with no word wrapping and no font line
        /// metrics. For example, two lines at size 14 with lineSpacing 1 give 28. Unity measures
        /// the wrapped text with the font.
        /// </summary>
        public virtual float preferredHeight { get { return Plain.Split('\n').Length * fontSize * lineSpacing; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        [SerializeField] Sprite m_Sprite;
        Sprite mOverride;
        public Type type;
        public float fillAmount = 1;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return mOverride ?? m_Sprite; } set { mOverride = value; } }
        public override Texture mainTexture { get { return overrideSprite != null ? overrideSprite.texture : null; } }
        public override void SetNativeSize() { if (overrideSprite != null) rectTransform.sizeDelta = overrideSprite.rect.size; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public override Texture mainTexture { get { return m_Texture; } }
        public override void SetNativeSize() { if (m_Texture != null) rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height); }
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public virtual bool IsInteractable() { return m_Interactable; }
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group
        {
            get { return m_Group; }
            set { if (m_Group != null) m_Group.toggles.Remove(this); m_Group = value; if (value != null && IsActive()) OnEnable(); }
        }
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                bool grouped = m_Group != null && IsActive();
                if (grouped && !value && !m_Group.allowSwitchOff && !m_Group.toggles.Any(t => t != this && t.m_IsOn)) return;
                m_IsOn = value;
                if (value && grouped) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }
        protected void OnEnable()
        {
            if (m_Group == null) return;
            if (!m_Group.toggles.Contains(this)) m_Group.toggles.Add(this);
            if (m_IsOn) m_Group.NotifyToggleOn(this);
        }
        protected void OnDisable() { if (m_Group != null) m_Group.toggles.Remove(this); }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff;
        public void NotifyToggleOn(Toggle toggle) { foreach (var t in toggles.ToArray()) if (t != toggle) t.isOn = false; }
        public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        public float minValue, maxValue = 1;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public Text textComponent;
        public int characterLimit;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public bool isFocused { get; private set; }
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isFocused = true; }
        public override void OnDeselect(BaseEventData eventData) { if (isFocused) { isFocused = false; onEndEdit.Invoke(m_Text); } }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        /// <summary>
        /// In this stub these are plain fields, so setting them moves no content. In Unity they are
        /// properties that reposition the content within the viewport.
        /// </summary>
        public float verticalNormalizedPosition = 1, horizontalNormalizedPosition;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        /// <summary>
        /// This stub only holds layout settings and never arranges children. Unity's layout groups
        /// size and place the child RectTransforms.
        /// </summary>
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
    }

    public class HorizontalLayoutGroup : LayoutGroup { public float spacing; }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100), spacing;
    }

    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
        /// <summary>
        /// In this stub the mode and ratio are stored but never applied to the RectTransform,
        /// unlike Unity, which resizes it to keep the ratio.
        /// </summary>
        public AspectMode aspectMode;
        public float aspectRatio = 1;
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        internal static readonly Material sDefaultMaterial = new Material((Shader)null) { name = "Default UI Material" };
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }
}
