// Stand-in for the Google Play Games plugin: activation makes it the platform behind UnityEngine.Social.
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
        }

        public static void Activate()
        {
            SocialStandIn.ActivePlatform = "Google Play Games";
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
