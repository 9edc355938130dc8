// Stand-in for the game's analytics service (GameAnalytics), written from the game's calls: each
// Track... call logs one line with its arguments and sends nothing.
using UnityEngine;

namespace net.priririx.lines2k
{
    /// <summary>
    /// Instance creates one shared object on first use and drops it when PlayerLoop.OnReset fires.
    /// Every Track call formats its arguments into a single line, and Log prints that line through
    /// Debug.Log with a "GameAnalytics: " prefix.
    /// </summary>
    public class GameAnalytics
    {
        private static GameAnalytics instance;

        public static GameAnalytics Instance => instance ??= new GameAnalytics();

        /// <summary>A new session (PlayerLoop.Reset) gets a new instance.</summary>
        static GameAnalytics()
        {
            UnityEngine.PlayerLoop.OnReset += () => instance = null;
        }

        public void TrackNewPlayStart(string mode)
        {
            Log($"TrackNewPlayStart({mode})");
        }

        public void TrackNewPlayFinished(string mode, int maxElement, int freePowerUpUseCount, int undoUsedCount)
        {
            Log($"TrackNewPlayFinished({mode}, {maxElement}, {freePowerUpUseCount}, {undoUsedCount})");
        }

        public void TrackPlayProgress(string mode, int value)
        {
            Log($"TrackPlayProgress({mode}, {value})");
        }

        public void TrackPowerUpClick(string powerUp)
        {
            Log($"TrackPowerUpClick({powerUp})");
        }

        public void TrackPowerUpUse(string powerUp)
        {
            Log($"TrackPowerUpUse({powerUp})");
        }

        public void TrackRV(string placement)
        {
            Log($"TrackRV({placement})");
        }

        public void TrackRVImpression(string placement)
        {
            Log($"TrackRVImpression({placement})");
        }

        public void TrackRVComplete(string placement)
        {
            Log($"TrackRVComplete({placement})");
        }

        public void TrackInterstitial()
        {
            Log("TrackInterstitial()");
        }

        public void TrackIAPShop()
        {
            Log("TrackIAPShop()");
        }

        public void TrackIAPShopImpression()
        {
            Log("TrackIAPShopImpression()");
        }

        public void TrackUseSkin(string skinName)
        {
            Log($"TrackUseSkin({skinName})");
        }

        public void TrackUnlockSkin(string skinName)
        {
            Log($"TrackUnlockSkin({skinName})");
        }

        private static void Log(string call)
        {
            Debug.Log("GameAnalytics: " + call);
        }
    }
}
