// Stand-in for Unity's engine (UnityEngine): an animator that only keeps the state it was told to
// play; nothing is animated.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string State { get; private set; }

        public void Play(string stateName)
        {
            State = stateName;
        }
    }
}
