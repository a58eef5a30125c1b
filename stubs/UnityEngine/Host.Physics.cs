// Host surface (used by the tests and the example only): contacts between objects, delivered as the
// engine's physics would, and where WWW requests to a host name go.
using UnityEngine;

namespace EngineHost
{
    public static partial class Host
    {
        // OnCollisionEnter2D on a's and b's MonoBehaviours, each with a Collision2D describing the other.
        public static void Collide(GameObject a, GameObject b, Vector2 point) { Contact("OnCollisionEnter2D", a, b, point); }

        // OnCollisionExit2D likewise.
        public static void EndCollide(GameObject a, GameObject b, Vector2 point) { Contact("OnCollisionExit2D", a, b, point); }

        // OnTriggerEnter2D on a with b's Collider2D and on b with a's (a side whose other has none gets nothing).
        public static void Trigger(GameObject a, GameObject b)
        {
            Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
            if (cb != null) Send(a, "OnTriggerEnter2D", cb);
            if (ca != null) Send(b, "OnTriggerEnter2D", ca);
        }

        // Requests to `host` go to baseUrl's scheme, host and port (path and query kept); null unmaps it.
        public static void MapHost(string host, string baseUrl) { WWW.MapHost(host, baseUrl); }

        static void Contact(string message, GameObject a, GameObject b, Vector2 point)
        {
            Collision2D toA = new Collision2D(b, point), toB = new Collision2D(a, point);
            Send(a, message, toA);
            Send(b, message, toB);
        }

        static void Send(GameObject target, string message, object value)
        {
            if (target != null && target.activeInHierarchy)
                target.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}
