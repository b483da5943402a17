// Stand-in for Unity's UI ScrollRect, written for this project: it keeps the normalized scroll position (0-1, as after Unity clamps it) and moves nothing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [SerializeField] private float m_HorizontalPosition;
        [SerializeField] private float m_VerticalPosition = 1f;


        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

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
            // Fires at once on each change here; Unity's ScrollRect invokes onValueChanged from
            // LateUpdate after the content has moved.
            m_OnValueChanged.Invoke(normalizedPosition);
        }
    }
}
