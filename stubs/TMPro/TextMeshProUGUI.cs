// Stand-in for TextMeshPro's TextMeshProUGUI: a UI Graphic showing a string at a font size.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        [SerializeField] private string m_text = string.Empty;
        [SerializeField] private float m_fontSize = 36f;

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }
    }
}
