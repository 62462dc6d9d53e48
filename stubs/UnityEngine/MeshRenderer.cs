// Stand-in for Unity's engine (UnityEngine).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
