// Stand-in for Unity's engine (UnityEngine).
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
}
