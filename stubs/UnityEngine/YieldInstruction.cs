// Stand-in for Unity's engine (UnityEngine): what a coroutine may yield.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
