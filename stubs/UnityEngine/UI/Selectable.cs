// Stand-in for Unity's UnityEngine.UI Selectable, Button, Slider and InputField, written for this
// project: they hold their state and raise their UnityEvents (a click, a changed value).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        public Image image => m_TargetGraphic as Image;

        protected override void Awake()
        {
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        // Input reaches it only while it and every CanvasGroup above it are interactable.
        internal bool AcceptsInput()
        {
            if (!IsActive() || !m_Interactable)
            {
                return false;
            }

            foreach (var group in GetComponentsInParent<CanvasGroup>())
            {
                if (group.enabled && !group.interactable)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;

        // A finger on the button; code may still call onClick.Invoke() on a non-interactable one.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored here, so a click with any pointer button invokes onClick, while
            // Unity's Button returns early unless eventData.button is the left button.
            if (AcceptsInput())
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float value
        {
            get => m_Value;
            set => Set(value);
        }

        public float normalizedValue
        {
            get => m_MaxValue == m_MinValue ? 0f : (m_Value - m_MinValue) / (m_MaxValue - m_MinValue);
            set => Set(m_MinValue + (m_MaxValue - m_MinValue) * Mathf.Clamp01(value));
        }

        public SliderEvent onValueChanged => m_OnValueChanged;

        private void Set(float input)
        {
            float clamped = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_Value == clamped)
            {
                return;
            }

            m_Value = clamped;
            m_OnValueChanged.Invoke(clamped);
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }
}
