using System;
using UnityEngine;

namespace Lines2K.Start
{
    /// <summary>
    /// Starts the game as Unity's player would: builds the scene, runs its first frame, then takes
    /// one typed command a line from standard input; the end of input saves and quits.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var player = new Player(GameScene.Build());
            player.Frame();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var output = player.Run(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            PlayerPrefs.Save();
        }
    }
}
