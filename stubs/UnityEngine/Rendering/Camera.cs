// Stand-in for UnityEngine's Camera: an orthographic camera over Screen.width x Screen.height;
// Camera.main is the live camera on the object tagged MainCamera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float m_orthographicSize = 5f;
        float m_nearClipPlane = 0.3f;

        public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
        public float nearClipPlane { get { return m_nearClipPlane; } set { m_nearClipPlane = value; } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c != null && c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>
        /// Unity applies the camera's rotation and projection; here the camera is taken as
        /// orthographic and unrotated, looking along +z.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = Screen.width, h = Screen.height;
            Vector3 p = transform.position;
            return new Vector3(
                p.x + (position.x / w * 2f - 1f) * m_orthographicSize * (w / h),
                p.y + (position.y / h * 2f - 1f) * m_orthographicSize,
                p.z + position.z);
        }
    }
}
