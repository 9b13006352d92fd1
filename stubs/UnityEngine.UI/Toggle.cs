// Stand-in for Unity UI's Toggle: isOn raises onValueChanged only on a change; a group keeps one on.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        /// <summary>
        /// With a group, while this toggle and the group are active and enabled, turning this
        /// toggle on turns the group's others off, and the one toggle that is on can't be turned
        /// off by itself.
        /// </summary>
        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (GroupApplies() && m_IsOn)
                    m_Group.NotifyToggleOn(this);
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;

                m_IsOn = value;
                if (GroupApplies())
                {
                    if (m_IsOn)
                    {
                        m_Group.NotifyToggleOn(this);
                    }
                    else if (!m_Group.AnyTogglesOn())
                    {
                        m_IsOn = true;
                        return;
                    }
                }
                m_OnValueChanged.Invoke(m_IsOn);
            }
        }

        bool GroupApplies()
        {
            return m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled;
        }
    }
}
