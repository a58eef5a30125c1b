// Stand-in for UnityEngine's Collision2D and ContactPoint2D: what a contact tells one object about
// the other (built by the host, see Host.Physics.cs).
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        Vector2 m_point;

        internal ContactPoint2D(Vector2 point) { m_point = point; }

        public Vector2 point { get { return m_point; } }
    }

    public class Collision2D
    {
        internal Collision2D(GameObject other, Vector2 point)
        {
            gameObject = other;
            transform = other.transform;
            collider = other.GetComponent<Collider2D>();
            rigidbody = other.GetComponent<Rigidbody2D>();
            contacts = new ContactPoint2D[] { new ContactPoint2D(point) };
        }

        public GameObject gameObject { get; private set; }
        public Transform transform { get; private set; }
        public Collider2D collider { get; private set; }
        public Rigidbody2D rigidbody { get; private set; }
        public ContactPoint2D[] contacts { get; private set; }
    }
}
