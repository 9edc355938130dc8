using System.IO;
using Assets.Scripts.Synonia.Grid;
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
        public static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "lines2k-tests-" + System.Environment.ProcessId, "PlayerPrefs.json");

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
        /// A later launch: the first start plays the tutorial through, then the game starts again
        /// on the saved progress with the given stars and waits until it is in Play, the
        /// welcome-back popup closed.
        /// </summary>
        public static Player Launched(int stars = 0)
        {
            var first = Start();
            first.Do("wait 4", "drag 1,2 2,2 3,2 4,2", "wait 4", "drag 1,2 2,2 3,2 4,2", "wait 3");
            PlayerPrefs.SetInt("STARS", stars);
            PlayerPrefs.Save();
            var player = Start(true);
            player.Do("wait 5", "tap WelcomeBackContinueButton", "wait 1");
            return player;
        }

        /// <summary>
        /// Writes numbers on the board's tiles: the tile at (x, y) gets the number.
        /// </summary>
        public static void SetTile(this Player player, int x, int y, int number)
        {
            player.Board.GridItemsGameObjects[x, y].GetComponent<GridItem>().Number = number;
        }

        public static int Tile(this Player player, int x, int y)
        {
            return player.Board.GridItemsGameObjects[x, y].GetComponent<GridItem>().Number;
        }

        /// <summary>
        /// A full board with no equal neighbours: 2 to 32 by (x + 2y) mod 5.
        /// </summary>
        public static void SetBoardWithoutPairs(this Player player)
        {
            for (var x = 0; x < GameScene.Columns; x++)
                for (var y = 0; y < GameScene.Rows; y++)
                    player.SetTile(x, y, 2 << ((x + 2 * y) % 5));
        }

        public static void Do(this Player player, params string[] commands)
        {
            foreach (var command in commands) player.Run(command);
        }

        /// <summary>
        /// Runs the commands and returns what the game logged meanwhile.
        /// </summary>
        public static string Logged(this Player player, params string[] commands)
        {
            var console = System.Console.Out;
            var log = new StringWriter();
            System.Console.SetOut(log);
            try
            {
                player.Do(commands);
            }
            finally
            {
                System.Console.SetOut(console);
            }
            return log.ToString();
        }
    }
}
