// Stand-in for Unity's UI InputField and TextMesh Pro's TMP_InputField, written for this project: text, focus and events only, it draws nothing.
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // The body both input fields share in this stand-in.
    public abstract class InputFieldBase : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = string.Empty;

        private bool m_AllowInput;

        public OnValidateInput onValidateInput { get; set; }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // Setting the text runs each character through onValidateInput, as typing does ('\0' rejects it).
        public string text
        {
            get { return m_Text; }
            // Unlike Unity's setter, this applies no character limit or built-in character
            // validation; only onValidateInput filters.
            set
            {
                var sb = new StringBuilder();
                foreach (char c in value ?? string.Empty)
                {
                    char accepted = onValidateInput == null ? c : onValidateInput(sb.ToString(), sb.Length, c);
                    if (accepted != '\0')
                    {
                        sb.Append(accepted);
                    }
                }
                if (sb.ToString() == m_Text)
                {
                    return;
                }
                m_Text = sb.ToString();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>
        /// Input is allowed at once here; Unity's InputField only marks the field for activation,
        /// which happens on its next LateUpdate.
        /// </summary>
        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
            {
                m_AllowInput = true;
            }
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput)
            {
                return;
            }
            m_AllowInput = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }
    }

    public class InputField : InputFieldBase
    {
    }
}
