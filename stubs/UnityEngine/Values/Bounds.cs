// Stand-in for UnityEngine's Bounds: an axis-aligned box (centre and size) as renderers and
// colliders report it; plus the world scale of a transform that those sizes are measured with.
namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 m_center, m_size;

        public Bounds(Vector3 center, Vector3 size) { m_center = center; m_size = size; }

        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public Vector3 size { get { return m_size; } set { m_size = value; } }
        public Vector3 extents { get { return new Vector3(m_size.x / 2f, m_size.y / 2f, m_size.z / 2f); } }
        public Vector3 min { get { return m_center - extents; } }
        public Vector3 max { get { return m_center + extents; } }

        // The product of the local scales up the parent chain (rotation left out), as absolute values.
        internal static Vector3 WorldScale(Transform t)
        {
            float x = 1f, y = 1f, z = 1f;
            for (; t != null; t = t.parent)
            {
                Vector3 s = t.localScale;
                x *= s.x; y *= s.y; z *= s.z;
            }
            return new Vector3(System.Math.Abs(x), System.Math.Abs(y), System.Math.Abs(z));
        }
    }
}
