// Stand-in for Unity's engine (UnityEngine): a mesh's vertices and triangles; nothing is drawn.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
    }
}
