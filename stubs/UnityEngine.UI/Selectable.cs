// Stand-in for Unity UI's Selectable: the base of the controls a user can use, with interactable.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// True when this control and every enabled CanvasGroup on it or above it are interactable,
        /// as Unity decides whether a click reaches it.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;

            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                    return false;
            }
            return true;
        }
    }
}
