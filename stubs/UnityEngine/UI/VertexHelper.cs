// Stand-in for UnityEngine.UI's VertexHelper and UnityEngine's UIVertex: a real list of UI vertices
// (position, colour, uv) that mesh effects read and change.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();

        public int currentVertCount { get { return verts.Count; } }

        public void AddVert(UIVertex v) { verts.Add(v); }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        }

        // The vertices in the order they were added.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(verts);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }

        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
    }
}
