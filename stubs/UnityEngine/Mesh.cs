// Stand-in for Unity's engine (UnityEngine): a mesh, blank; nothing is drawn.
namespace UnityEngine
{
    public class Mesh : Object
    {
    }
}
