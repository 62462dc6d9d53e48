// Stand-in for Unity's engine (UnityEngine).
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
    }
}
