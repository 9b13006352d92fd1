// Stand-in for Unity UI's Scrollbar: value and handle size in 0..1.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;

        /// <summary>
        /// The handle's share of the bar, 0..1 (a health bar shows its fraction here).
        /// </summary>
        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// The handle's position, 0..1.
        /// </summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }
}
