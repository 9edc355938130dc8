// Stand-in for the game's Google Play Games integration (GameServicesIntegration), written from
// the game's calls: the player is never signed in, and scores and achievements are only logged.
using UnityEngine;

namespace net.priririx.lines2k
{
    public class GameServicesIntegration
    {
        private static GameServicesIntegration instance;

        public static GameServicesIntegration Instance => instance ??= new GameServicesIntegration();

        /// <summary>A new session (PlayerLoop.Reset) gets a new instance.</summary>
        static GameServicesIntegration()
        {
            UnityEngine.PlayerLoop.OnReset += () => instance = null;
        }

        /// <summary>Always false: there is no Google Play Games account here.</summary>
        public bool IsAuthenticated => false;

        public void ReportScore(long score)
        {
            Debug.Log($"GameServicesIntegration: ReportScore({score}) (not signed in, not sent)");
        }

        public void ReportAchievement(string achievementId)
        {
            Debug.Log($"GameServicesIntegration: ReportAchievement({achievementId}) (not signed in, not sent)");
        }
    }
}
