// Stand-in for Unity's engine (UnityEngine): no physics; enabled says whether it takes touches.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }
}
