// Stand-in for Unity's engine (UnityEngine): one pending Invoke or InvokeRepeating.
namespace UnityEngine
{
    internal sealed class Invocation
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal float time;
        internal int frame;
        internal float repeatRate;
        internal bool cancelled;
    }
}
