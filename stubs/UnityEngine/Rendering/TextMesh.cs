// Stand-in for UnityEngine's TextMesh: text drawn in the world; keeps its text and colour.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        string m_text = "";
        Color m_color = Color.white;

        public string text { get { return m_text; } set { m_text = value; } }
        public Color color { get { return m_color; } set { m_color = value; } }
    }
}
