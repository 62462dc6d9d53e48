// Stand-in for Unity's engine (UnityEngine): the game-centre user.
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}
