// Stand-in for Unity UI's HorizontalLayoutGroup: spacing, and the preferred width of its row of children.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : UIBehaviour
    {
        [SerializeField] private float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
        }

        /// <summary>
        /// The widths of the active children (their RectTransform rects) laid side by side with
        /// spacing between them.
        /// </summary>
        public float preferredWidth
        {
            get
            {
                float width = 0f;
                int count = 0;
                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform child = transform.GetChild(i);
                    if (!child.gameObject.activeSelf)
                        continue;

                    RectTransform rect = child as RectTransform;
                    if (rect != null)
                        width += rect.rect.width;
                    count++;
                }
                return count == 0 ? 0f : width + m_Spacing * (count - 1);
            }
        }
    }
}
