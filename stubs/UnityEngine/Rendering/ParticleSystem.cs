// Stand-in for UnityEngine's ParticleSystem: keeps the start size and start colour set on it.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float m_startSize = 1f;
        Color m_startColor = Color.white;

        public float startSize { get { return m_startSize; } set { m_startSize = value; } }
        public Color startColor { get { return m_startColor; } set { m_startColor = value; } }
    }
}
