// Stand-in for Unity's engine (UnityEngine): see LocalUser.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser
        {
            get { return new LocalUser(); }
        }
    }
}
