// Stand-in for Unity UI's Scrollbar: value and handle size in 0..1, onValueChanged only on a change.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private int m_NumberOfSteps = 0;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>
        /// The handle's share of the bar, 0..1 (a health bar shows its fraction here).
        /// </summary>
        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// More than 1 snaps value to that many evenly spaced positions; 0 or 1 leaves it free.
        /// </summary>
        public int numberOfSteps
        {
            get { return m_NumberOfSteps; }
            set
            {
                m_NumberOfSteps = value;
                Set(m_Value);
            }
        }

        /// <summary>
        /// The handle's position, 0..1.
        /// </summary>
        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float v = Mathf.Clamp01(input);
            if (m_NumberOfSteps > 1)
                v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
            if (m_Value == v)
                return;

            m_Value = v;
            m_OnValueChanged.Invoke(m_Value);
        }
    }
}
