// Stand-in for Unity's engine (UnityEngine): resumes a coroutine at the end of the frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
