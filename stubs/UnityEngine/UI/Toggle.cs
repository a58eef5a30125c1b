// Stand-in for UnityEngine.UI's Toggle: an on/off control; setting a different isOn raises
// onValueChanged with the new value.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool m_isOn;
        ToggleEvent m_onValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get { return m_onValueChanged; } set { m_onValueChanged = value; } }

        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                m_onValueChanged.Invoke(value);
            }
        }
    }
}
