// Stand-in for UnityEngine.UI's Graphic, Text and Image: UI elements that keep their colour, text
// and sprite, placed by their RectTransform.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        Color m_color = Color.white;

        public virtual Color color { get { return m_color; } set { m_color = value; } }
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }

    public class Text : Graphic
    {
        string m_text = "";
        int m_fontSize = 14;

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public int fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
    }

    public class Image : Graphic
    {
        Sprite m_sprite;

        public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
    }
}
