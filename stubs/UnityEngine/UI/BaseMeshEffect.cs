// Stand-in for UnityEngine.UI's BaseMeshEffect: a component that changes a UI element's vertices.
namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
