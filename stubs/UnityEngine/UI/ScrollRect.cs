// Stand-in for Unity's UI ScrollRect, written for this project: it keeps the normalized scroll position (0-1, as after Unity clamps it) and moves nothing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_ScrollSensitivity = 1.0f;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [SerializeField] private float m_HorizontalPosition;
        [SerializeField] private float m_VerticalPosition = 1f;

        private Vector2 m_Velocity;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public float horizontalNormalizedPosition
        {
            get { return m_HorizontalPosition; }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_VerticalPosition; }
            set { SetNormalizedPosition(value, 1); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(m_HorizontalPosition, m_VerticalPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            float clamped = float.IsNaN(value) ? 0f : (value < 0f ? 0f : (value > 1f ? 1f : value));
            if (axis == 0 ? clamped == m_HorizontalPosition : clamped == m_VerticalPosition)
            {
                return;
            }
            if (axis == 0)
            {
                m_HorizontalPosition = clamped;
            }
            else
            {
                m_VerticalPosition = clamped;
            }
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }
    }
}
