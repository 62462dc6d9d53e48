// Stand-in for Unity's engine (UnityEngine): the mesh a renderer would draw.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}
