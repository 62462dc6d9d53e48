// Stand-in support shared by the HOTween and DOTween stand-ins (no such class in either library):
// the hidden object's script that steps a runner's tweens once a frame.
using UnityEngine;

namespace TweenCore
{
    internal sealed class TweenDriver : MonoBehaviour
    {
        internal TweenRunner runner;

        void Update()
        {
            if (runner != null)
                runner.Step();
        }
    }
}
