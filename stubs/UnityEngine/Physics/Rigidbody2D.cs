// Stand-in for UnityEngine's Rigidbody2D: keeps velocity, gravity scale, mass and the kinematic flag;
// position is the transform's x/y; AddForce changes the velocity. No body moves by itself.
namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        Vector2 m_velocity;
        float m_gravityScale = 1f;
        float m_mass = 1f;
        bool m_isKinematic;

        public Vector2 velocity { get { return m_velocity; } set { m_velocity = value; } }
        public float gravityScale { get { return m_gravityScale; } set { m_gravityScale = value; } }
        public float mass { get { return m_mass; } set { m_mass = value; } }
        public bool isKinematic { get { return m_isKinematic; } set { m_isKinematic = value; } }

        public Vector2 position
        {
            get { Vector3 p = transform.position; return new Vector2(p.x, p.y); }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // Force acts for one fixed step; Impulse at once. A kinematic body takes no force.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_isKinematic) return;
            float k = (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f) / m_mass;
            m_velocity = new Vector2(m_velocity.x + force.x * k, m_velocity.y + force.y * k);
        }
    }
}
