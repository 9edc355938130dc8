using System.IO;
using DG.Tweening;
using Lines2K.Start;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Lines2K.Tests
{
    /// <summary>
    /// A fresh start of the game for each test: empty PlayerPrefs in a file of its own, a new
    /// player loop and the scene as the start program builds it.
    /// </summary>
    public static class Game
    {
        public static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "lines2k-tests", "PlayerPrefs.json");

        public static Player Start(bool keepProgress = false)
        {
            PlayerPrefs.FilePath = PrefsFile;
            if (!keepProgress) PlayerPrefs.DeleteAll();
            PlayerLoop.Reset();
            DOTween.KillAll();
            UnityPurchasing.ResetForTest();
            var player = new Player(GameScene.Build());
            player.Frame();
            return player;
        }

        /// <summary>
        /// A start that skips the tutorial, as a later launch does, and waits until the saved or
        /// new board is in Play.
        /// </summary>
        public static Player Launched(int stars = 0)
        {
            PlayerPrefs.FilePath = PrefsFile;
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("START_COUNT", 1);
            PlayerPrefs.SetInt("STARS", stars);
            var player = Start(true);
            player.Run("wait 5");
            return player;
        }

        public static void Do(this Player player, params string[] commands)
        {
            foreach (var command in commands) player.Run(command);
        }
    }
}
