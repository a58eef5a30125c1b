// Stand-in for UnityEngine's Sprite: a region of a texture with its pixels-per-unit.
namespace UnityEngine
{
    public class Sprite : Object
    {
        Texture2D m_texture;
        Rect m_rect;
        float m_pixelsPerUnit;

        Sprite() { }

        public Texture2D texture { get { return m_texture; } }
        public Rect rect { get { return m_rect; } }
        public float pixelsPerUnit { get { return m_pixelsPerUnit; } }

        /// <summary>
        /// The pivot is ignored here; Unity keeps it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite s = new Sprite();
            s.m_texture = texture; s.m_rect = rect; s.m_pixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }
}
