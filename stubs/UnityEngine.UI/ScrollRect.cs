// Stand-in for Unity UI's ScrollRect: a scroll position in 0..1 on each axis, moved by setting it or by a drag; onValueChanged only on a change.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        // Where the view stands over the content: x 0 is the left end, y 1 the top, as Unity
        // reports a fresh list. No layout runs here, so the content itself is not moved.
        [NonSerialized] private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        [NonSerialized] private bool m_Dragging;

        public RectTransform content
        {
            get { return m_Content; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { SetNormalizedPosition(new Vector2(value, m_NormalizedPosition.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { SetNormalizedPosition(new Vector2(m_NormalizedPosition.x, value)); }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = isActiveAndEnabled;
        }

        /// <summary>
        /// Moves the view against the drag: content dragged left or up by its spare length (its
        /// size less this object's own, the view) scrolls from one end to the other.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            RectTransform view = transform as RectTransform;
            if (!m_Dragging || m_Content == null || view == null)
                return;

            float spareWidth = m_Content.rect.width - view.rect.width;
            float spareHeight = m_Content.rect.height - view.rect.height;
            Vector2 position = m_NormalizedPosition;
            if (spareWidth > 0f)
                position.x -= eventData.delta.x / spareWidth;
            if (spareHeight > 0f)
                position.y -= eventData.delta.y / spareHeight;
            SetNormalizedPosition(position);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        void SetNormalizedPosition(Vector2 position)
        {
            Vector2 v = new Vector2(Mathf.Clamp01(position.x), Mathf.Clamp01(position.y));
            if (v == m_NormalizedPosition)
                return;

            m_NormalizedPosition = v;
            m_OnValueChanged.Invoke(m_NormalizedPosition);
        }
    }
}
