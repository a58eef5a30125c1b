// Stand-in for UnityEngine.UI's Selectable and Button: a control that can be made non-interactive;
// a button's click is the host calling onClick.Invoke().
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        bool m_interactable = true;

        public bool interactable { get { return m_interactable; } set { m_interactable = value; } }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_onClick; } set { m_onClick = value; } }
    }
}
