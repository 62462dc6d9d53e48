// Stand-in for the PriveLio framework (PriveLio.Context): one of the game centre's leaderboards
// that SocialPlatformBase lists.
namespace PriveLio.Context
{
    public class Leaderboard
    {
        /// <summary>
        /// The id that scores are reported under.
        /// </summary>
        public readonly string id;

        public Leaderboard(string id)
        {
            this.id = id;
        }

        public override string ToString()
        {
            return id;
        }
    }
}
