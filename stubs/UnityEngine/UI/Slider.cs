// Stand-in for UnityEngine.UI's Slider: a value kept between minValue and maxValue; a change raises
// onValueChanged with the new value.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float m_minValue = 0f;
        float m_maxValue = 1f;
        float m_value;
        SliderEvent m_onValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_onValueChanged; } set { m_onValueChanged = value; } }

        public float minValue { get { return m_minValue; } set { m_minValue = value; this.value = m_value; } }
        public float maxValue { get { return m_maxValue; } set { m_maxValue = value; this.value = m_value; } }

        /// <summary>
        /// Unlike Unity, no wholeNumbers rounding and no handle or fill update; the clamp and
        /// change-only callback match.
        /// </summary>
        public float value
        {
            get { return m_value; }
            set
            {
                float v = Math.Max(m_minValue, Math.Min(m_maxValue, value));
                if (v == m_value) return;
                m_value = v;
                m_onValueChanged.Invoke(v);
            }
        }
    }
}
