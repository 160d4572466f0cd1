// Stand-in for the Unity engine (not Unity's code): CanvasGroup and the UI components (no rendering).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        float m_Alpha = 1f;
        [SerializeField]
        bool m_Interactable = true, m_BlocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        /// <summary>
        /// Width is a fixed 10 units per character in this stub, unlike Unity, which measures the
        /// laid-out text with its font.
        /// </summary>
        public virtual float preferredWidth { get { return m_Text.Length * 10f; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField]
        bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public virtual bool IsInteractable()
        {
            for (var t = transform; !(t is null); t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable)
                        return false;
            return m_Interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>
        /// The pointer button in eventData is ignored here, unlike Unity, which only clicks for the
        /// left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
                m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        string m_Text = "";
        [SerializeField]
        Text m_TextComponent;
        [SerializeField]
        SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField]
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public bool isFocused { get; private set; }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                if (value != null)
                    value.text = m_Text;
            }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value)
                    return;
                m_Text = value;
                if (m_TextComponent != null)
                    m_TextComponent.text = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Focus is set at once in this stub, unlike Unity, which activates the field on a later
        /// update.
        /// </summary>
        public void ActivateInputField() { isFocused = true; }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        RectTransform m_Content, m_Viewport;
        [SerializeField]
        MovementType m_MovementType = MovementType.Elastic;
        [SerializeField]
        float m_VerticalNormalizedPosition = 1f;
        [SerializeField]
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set
            {
                if (m_VerticalNormalizedPosition == value)
                    return;
                // The value is only stored and sent with x as 0 here, unlike Unity, which moves
                // the content and raises onValueChanged from its late update with the full
                // normalized position.
                m_VerticalNormalizedPosition = value;
                m_OnValueChanged.Invoke(new Vector2(0f, value));
            }
        }
    }
}
