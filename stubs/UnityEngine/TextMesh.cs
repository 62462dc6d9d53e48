// Stand-in for Unity's engine (UnityEngine): a text label; the host's show prints it.
namespace UnityEngine
{
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }
}
