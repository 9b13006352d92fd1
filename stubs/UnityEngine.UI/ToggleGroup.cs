// Stand-in for Unity UI's ToggleGroup: of the active toggles that name it as their group, one is on.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        /// <summary>
        /// Turns off every other active toggle of this group (each raises its own onValueChanged).
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in Object.FindObjectsOfType<Toggle>())
            {
                if (other != toggle && other.group == this && other.isOn)
                    other.isOn = false;
            }
        }

        public bool AnyTogglesOn()
        {
            foreach (Toggle other in Object.FindObjectsOfType<Toggle>())
            {
                if (other.group == this && other.isOn)
                    return true;
            }
            return false;
        }
    }
}
