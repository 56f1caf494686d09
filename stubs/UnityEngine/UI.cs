// Stand-in for the Unity engine: UnityEngine.UI. The components keep their state and raise their
// events; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        Material mat;

        /// <summary>A graphic with no material of its own uses the default one.</summary>
        public virtual Material material { get { return mat ?? (mat = new Material { name = "Default UI Material" }); } set { mat = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        /// <summary>
        /// Does nothing in this stub. In Unity it resizes the rect to the sprite's own pixel size.
        /// </summary>
        public void SetNativeSize() { }
        /// <summary>
        /// Does nothing in this stub. In Unity it marks layout, vertices and material for
        /// rebuilding.
        /// </summary>
        public void SetAllDirty() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        float fill = 1f;

        public Sprite sprite { get; set; }
        /// <summary>
        /// In this stub the override is the sprite itself, so setting it replaces the sprite. In
        /// Unity the override is kept apart and shown in place of the sprite while it is set.
        /// </summary>
        public Sprite overrideSprite { get { return sprite; } set { sprite = value; } }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public bool preserveAspect { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    /// <summary>The view is the scroll rect's own rect (Unity's scroll view stretches its Viewport
    /// over it); with no anchors or layout pass here, the content's anchored position is the offset
    /// of its lower left corner from the view's.</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform contentRect;

        /// <summary>The content is the viewport's child "Content", as Unity's scroll view holds it.</summary>
        public RectTransform content
        {
            get { return contentRect ?? (contentRect = (RectTransform)transform.Find("Viewport/Content")); }
            set { contentRect = value; }
        }

        RectTransform viewportRect;

        public RectTransform viewport
        {
            get { return viewportRect ?? (viewportRect = (RectTransform)transform.Find("Viewport")); }
            set { viewportRect = value; }
        }

        /// <summary>As Unity has them: how far the view's lower left corner is into the content, over
        /// the length of content the view can't hold (0 left or bottom, 1 right or top; a content no
        /// longer than the view gives 0 or 1); setting one moves the content.</summary>
        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(0, value); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(1, value); } }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;

        float Hidden(int axis) { return content.sizeDelta[axis] - ((RectTransform)transform).sizeDelta[axis]; }

        float GetNormalized(int axis)
        {
            float into = -content.anchoredPosition[axis];
            return Hidden(axis) > 0 ? into / Hidden(axis) : into > 0 ? 1 : 0;
        }

        void SetNormalized(int axis, float value)
        {
            Vector2 p = content.anchoredPosition;
            p[axis] = -value * Hidden(axis);
            content.anchoredPosition = p;
        }

        bool dragging;
        Vector2 pointerStart, contentStart;

        /// <summary>A drag moves the content with the pointer along the axes that scroll (no elastic
        /// pull back at the ends, no inertia).</summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            dragging = true;
            pointerStart = eventData.position;
            contentStart = content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging) return;
            Vector2 p = contentStart + eventData.position - pointerStart;
            if (!horizontal) p.x = content.anchoredPosition.x;
            if (!vertical) p.y = content.anchoredPosition.y;
            content.anchoredPosition = p;
            onValueChanged.Invoke(new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition));
        }

        public virtual void OnEndDrag(PointerEventData eventData) { dragging = false; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        string content = "";

        public virtual string text { get { return content; } set { content = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        /// <summary>
        /// Estimated as character count times font size. Unity measures the laid-out text with the
        /// font.
        /// </summary>
        public float preferredWidth { get { return content.Length * fontSize; } }
        public float preferredHeight { get { return fontSize * 1.2f * (1 + content.Split('\n').Length - 1); } }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Transition transition { get; set; } = Transition.ColorTint;
        public SpriteState spriteState { get; set; }
        /// <summary>Unset, it is the Image on the same object, as a button or toggle made in the
        /// editor holds its own Image as its target graphic.</summary>
        public Image image
        {
            get
            {
                if (targetGraphic == null) targetGraphic = GetComponent<Image>();
                return targetGraphic as Image;
            }
            set { targetGraphic = value; }
        }
        public virtual bool IsInteractable() { return interactable; }
        public virtual void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>
        /// Any pointer button clicks here. Unity's Button responds only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;
        ToggleGroup toggleGroup;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic { get; set; }

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null) toggleGroup.UnregisterToggle(this);
                toggleGroup = value;
                if (value != null)
                {
                    value.RegisterToggle(this);
                    if (on) value.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn { get { return on; } set { Set(value, true); } }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        void Set(bool value, bool notify)
        {
            if (on == value) return;
            if (!value && toggleGroup != null && !toggleGroup.allowSwitchOff && toggleGroup.OnlyOn(this)) return;
            on = value;
            if (value && toggleGroup != null) toggleGroup.NotifyToggleOn(this);
            if (notify) onValueChanged.Invoke(on);
        }

        /// <summary>
        /// Any pointer button flips the toggle here. Unity's Toggle responds only to the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void UnregisterToggle(Toggle t) { toggles.Remove(t); }
        internal bool OnlyOn(Toggle t) { foreach (Toggle o in toggles) if (o != t && o.isOn) return false; return t.isOn; }

        public void NotifyToggleOn(Toggle t)
        {
            foreach (Toggle o in toggles.ToArray()) if (o != t && o.isOn) o.isOn = false;
        }

        public bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }

        public IEnumerable<Toggle> ActiveToggles() { return toggles.FindAll(t => t.isOn); }

        public void SetAllTogglesOff()
        {
            bool keep = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in toggles.ToArray()) t.isOn = false;
            allowSwitchOff = keep;
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        string content = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public OnChangeEvent onValueChange { get { return onValueChanged; } set { onValueChanged = value; } }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }
        public InputType inputType { get; set; }
        public LineType lineType { get; set; }
        public Graphic placeholder { get; set; }
        public Text textComponent { get; set; }
        public bool isFocused { get; private set; }
        public bool readOnly { get; set; }

        public string text { get { return content; } set { SetText(value, true); } }

        public void SetTextWithoutNotify(string value) { SetText(value, false); }

        void SetText(string value, bool notify)
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (value == content) return;
            content = value;
            if (notify) onValueChanged.Invoke(content);
        }

        /// <summary>What the player's `type` command does: the text as typed, then the end of editing.</summary>
        public void TypeText(string value)
        {
            text = value;
            onEndEdit.Invoke(content);
        }

        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }
    }
}
