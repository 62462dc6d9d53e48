// Stand-in for Unity's engine (UnityEngine): the game-centre user is signed in only when the
// setting social.signedIn in GAME_HOME/settings.txt is true.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    internal sealed class LocalUser : ILocalUser
    {
        public bool authenticated
        {
            get { return Simulation.Setting("social.signedIn") == "true"; }
        }
    }
}
