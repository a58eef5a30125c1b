// Stand-in for UnityEngine's Collider2D, BoxCollider2D and CircleCollider2D: shapes that report
// their world bounds; contacts are delivered by the host, not detected.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        bool m_isTrigger;

        public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, new Vector3(0f, 0f, 0f)); } }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 m_size = new Vector2(1f, 1f);

        public Vector2 size { get { return m_size; } set { m_size = value; } }

        /// <summary>
        /// Unity grows the bounds to enclose a rotated box and applies its offset; here rotation is
        /// ignored and there is no offset.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = Bounds.WorldScale(transform);
                return new Bounds(transform.position, new Vector3(m_size.x * s.x, m_size.y * s.y, 0f));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        float m_radius = 0.5f;

        public float radius { get { return m_radius; } set { m_radius = value; } }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = Bounds.WorldScale(transform);
                float d = 2f * m_radius * System.Math.Max(s.x, s.y);
                return new Bounds(transform.position, new Vector3(d, d, 0f));
            }
        }
    }
}
