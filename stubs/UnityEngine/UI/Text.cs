// Stand-in for Unity's engine (UnityEngine.UI): a UI text; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public Color color = Color.white;
    }
}
