// Stand-in for UnityEngine's Renderer, SpriteRenderer and LineRenderer: they keep what is set on them
// (materials, sprite, colour, line points); bounds come from the transform and the sprite.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_enabled = true;
        Material m_sharedMaterial;
        [NonSerialized] Material m_instance; // the copy this renderer made for `material`

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        public Material sharedMaterial { get { return m_sharedMaterial; } set { m_sharedMaterial = value; } }

        // The first read gives this renderer its own copy of the shared material and uses it from then on.
        public Material material
        {
            get
            {
                if (m_instance == null || !ReferenceEquals(m_instance, m_sharedMaterial))
                {
                    m_instance = m_sharedMaterial != null ? new Material(m_sharedMaterial) : new Material((Shader)null);
                    m_sharedMaterial = m_instance;
                }
                return m_instance;
            }
            set { m_sharedMaterial = value; m_instance = null; }
        }

        // Centred on the transform; the size is the world scale times the drawn size in local units.
        public Bounds bounds
        {
            get
            {
                Vector3 s = Bounds.WorldScale(transform), local = LocalSize();
                return new Bounds(transform.position, new Vector3(s.x * local.x, s.y * local.y, s.z * local.z));
            }
        }

        internal virtual Vector3 LocalSize() { return new Vector3(1f, 1f, 1f); }
    }

    public class SpriteRenderer : Renderer
    {
        Sprite m_sprite;
        Color m_color = Color.white;

        public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
        public Color color { get { return m_color; } set { m_color = value; } }

        internal override Vector3 LocalSize()
        {
            if (m_sprite == null) return base.LocalSize();
            Rect r = m_sprite.rect;
            return new Vector3(r.width / m_sprite.pixelsPerUnit, r.height / m_sprite.pixelsPerUnit, 0f);
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[2];

        public int positionCount
        {
            get { return m_positions.Length; }
            set { Array.Resize(ref m_positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_positions[index]; }
    }
}
