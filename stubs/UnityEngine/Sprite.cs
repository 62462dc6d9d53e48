// Stand-in for Unity's engine (UnityEngine): a blank sprite; no art is loaded.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
