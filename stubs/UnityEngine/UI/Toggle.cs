// Stand-in for Unity's engine (UnityEngine.UI): a UI toggle; nothing is drawn.
namespace UnityEngine.UI
{
    public class Toggle : Behaviour
    {
    }
}
