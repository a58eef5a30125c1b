// Stand-in for UnityEngine's Physics2D: the overlap query the scripts use, answered from the live
// colliders' positions.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        // The live, active, enabled colliders whose transform position lies within radius of point.
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c == null || !c.enabled) continue;
                Vector3 p = c.transform.position;
                float dx = p.x - point.x, dy = p.y - point.y;
                if (dx * dx + dy * dy <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
