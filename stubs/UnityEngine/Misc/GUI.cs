// Stand-in for UnityEngine's immediate-mode GUI, GUIStyle, GUIStyleState and GUIContent: styles keep
// their background; GUI draws nothing.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Box(Rect position, GUIContent content, GUIStyle style) { }
    }

    public class GUIStyle
    {
        readonly GUIStyleState m_normal = new GUIStyleState();

        public GUIStyleState normal { get { return m_normal; } }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public class GUIContent
    {
        static readonly GUIContent s_none = new GUIContent();

        public static GUIContent none { get { return s_none; } }
    }
}
