// Stand-in for Unity UI Extensions' ColorPickerControl: CurrentColor raises onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions.ColorPicker
{
    [Serializable]
    public class ColorChangedEvent : UnityEvent<Color>
    {
    }

    public class ColorPickerControl : MonoBehaviour
    {
        [SerializeField] private Color m_CurrentColor = Color.white;
        [SerializeField] private ColorChangedEvent m_OnValueChanged = new ColorChangedEvent();

        public ColorChangedEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        /// <summary>
        /// The picked colour, alpha included. Setting a different one raises onValueChanged with it.
        /// </summary>
        public Color CurrentColor
        {
            get { return m_CurrentColor; }
            set
            {
                if (m_CurrentColor == value)
                    return;

                m_CurrentColor = value;
                m_OnValueChanged.Invoke(m_CurrentColor);
            }
        }
    }
}
