// Stand-in for Unity UI's Scrollbar: its handle size, a share of the bar in 0..1.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Size = 0.2f;

        /// <summary>
        /// The handle's share of the bar, 0..1 (a health bar shows its fraction here).
        /// </summary>
        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }
    }
}
