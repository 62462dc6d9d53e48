// Stand-in for Unity's engine (UnityEngine): no particles are drawn; it keeps whether it plays.
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public float startLifetime = 1f;
        public Color startColor = Color.white;
        bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Clear()
        {
        }
    }
}
