// Stand-in for Unity's UI controls (Selectable, ColorBlock, Button, Toggle, Slider), written for this project: state and events only, it draws nothing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock : IEquatable<ColorBlock>
    {
        [SerializeField] private Color m_NormalColor;
        [SerializeField] private Color m_HighlightedColor;
        [SerializeField] private Color m_PressedColor;
        [SerializeField] private Color m_SelectedColor;
        [SerializeField] private Color m_DisabledColor;
        [SerializeField] private float m_ColorMultiplier;
        [SerializeField] private float m_FadeDuration;

        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
        public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
        public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
        public Color selectedColor { get { return m_SelectedColor; } set { m_SelectedColor = value; } }
        public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
        public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
        public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    m_NormalColor = new Color(1f, 1f, 1f, 1f),
                    m_HighlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
                    m_PressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
                    m_SelectedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
                    m_DisabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f),
                    m_ColorMultiplier = 1f,
                    m_FadeDuration = 0.1f
                };
            }
        }

        public bool Equals(ColorBlock other)
        {
            return normalColor == other.normalColor && highlightedColor == other.highlightedColor &&
                pressedColor == other.pressedColor && selectedColor == other.selectedColor &&
                disabledColor == other.disabledColor && colorMultiplier == other.colorMultiplier &&
                fadeDuration == other.fadeDuration;
        }

        public override bool Equals(object obj)
        {
            return obj is ColorBlock other && Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private bool m_Interactable = true;

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        // Interactable when it is and no enabled CanvasGroup above it (up to one that ignores its parents) says otherwise.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }

            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        stop = true;
                    }
                }
                if (stop)
                {
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Unity's version also skips selection when the navigation mode is None and records that
        /// the pointer is down; this stub has neither.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable() && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
        }

        /// <summary>
        /// These are empty here; Unity's Selectable records pointer-inside, pointer-down and
        /// selection state in them and updates its transition.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        /// <summary>
        /// Unity's Toggle also syncs with its ToggleGroup here, and the group can keep it on; this
        /// stub has no group.
        /// </summary>
        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (sendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public Direction direction
        {
            get { return m_Direction; }
            set { m_Direction = value; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value, true); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value, true); }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private float ClampValue(float input)
        {
            // Unity's Slider clamps with Mathf.Clamp(input, minValue, maxValue) and rounds when
            // wholeNumbers is set. This stub orders the bounds first and never rounds. With
            // minValue 1 and maxValue 0, an input of 0.5 stays 0.5 here, where Unity gives 1.
            float newValue = Math.Clamp(input, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
            return newValue;
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }
    }
}
