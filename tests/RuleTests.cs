/*
 * Checks single game rules on a Player from Game.Launched or Game.Start, driven by the same typed
 * commands as the job tests. Boards are laid out cell by cell through SetBoard and Cells, and
 * Numbers reads them back as a column-by-row array, so a move's result can be compared whole.
 * Other helpers read the three power-up costs, find screens by name and parse the language files.
 * One walks up to the solution folder so the source can be scanned for text keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using Assets.Scripts.Synonia;
using Assets.Scripts.Synonia.Grid;
using Lines2K.Start;
using net.priririx.lines2k;
using Synonia.Data;
using Synonia.GUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lines2K.Tests
{
    /// <summary>
    /// The rules that the jobs rest on, through the game's own code in the scene that the start
    /// builds. Boards are set up by writing tile numbers, so no test depends on the random spawns.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void AChainMergesIntoThePowerOfTwoMultipleOfItsFirstNumberNotAboveItsSum()
        {
            var player = Game.Launched();
            // Column 0 holds three 2s in rows 0 to 2 and column 1 four 4s in rows 0 to 3, with 64
            // elsewhere, so each column gives one chain.
            SetBoard(player, (x, y) => x == 0 && y < 3 ? 2 : x == 1 && y < 4 ? 4 : 64);
            var last = player.Board.GridItemsGameObjects[0, 2];
            player.Do("drag 0,0 0,1 0,2", "wait 2");
            // 3 × 2 = 6 rounds down to 4; the last tile of the chain is kept and falls to the bottom.
            Assert.Same(last, player.Board.GridItemsGameObjects[0, 0]);
            Assert.Equal(4, player.Tile(0, 0));
            // The 64 from (0,3) falls two rows into (0,1) once rows 1 and 2 of the chain empty.
            Assert.Equal(64, player.Tile(0, 1));
            player.Do("drag 1,0 1,1 1,2 1,3", "wait 2");
            // Four 4s sum to 16, already a power-of-two multiple of 4, so nothing is rounded down.
            Assert.Equal(16, player.Tile(1, 0));
        }

        [Fact]
        public void AChainScoresByItsFirstNumberAndLengthAndRaisesTheBestScoreOnlyWhenPassed()
        {
            var player = Game.Launched();
            var rm = ResourceManager.Instance;
            // At 10 the best score stays above the first chain's 4 and is left alone; the second
            // chain's 32 brings the total to 36, which replaces it.
            rm.BestScore = 10;
            SetBoard(player, (x, y) => x == 0 && y < 3 ? 2 : x == 1 && y < 4 ? 4 : 64);
            player.Do("drag 0,0 0,1 0,2", "wait 2");
            Assert.Equal(4, rm.CurrentScore);
            Assert.Equal(10, rm.BestScore);
            player.Do("drag 1,0 1,1 1,2 1,3", "wait 2");
            Assert.Equal(4 + 32, rm.CurrentScore);
            Assert.Equal(36, rm.BestScore);
        }

        [Fact]
        public void AFullBoardIsOverOnlyWhenNoTwoNeighboursAreEqual()
        {
            var player = Game.Launched();
            var grid = player.Scene.Grid;
            player.SetBoardWithoutPairs();
            Assert.True(grid.CheckGameOver());
            var top = player.Tile(4, 4);
            // Copying the cell below into (4,4) makes one vertical pair. Restoring it and copying
            // (1,0) into (0,0) then makes one horizontal pair, so each direction is checked alone.
            player.SetTile(4, 4, player.Tile(4, 3));
            Assert.False(grid.CheckGameOver());
            player.SetTile(4, 4, top);
            player.SetTile(0, 0, player.Tile(1, 0));
            Assert.False(grid.CheckGameOver());
        }

        [Fact]
        public void AnExceptionThrownByATappedHandlerIsLoggedAndTheGameGoesOn()
        {
            var player = Game.Launched();
            player.SetBoardWithoutPairs();
            // The first pairless board is revived by the video; the second goes straight to
            // NoMoreMoves, as the next assert checks.
            player.Do("drag 0,0", "wait 4", "tap ReviveVideoButton", "wait 3");
            player.SetBoardWithoutPairs();
            player.Do("drag 0,0", "wait 4");
            Assert.Equal(GameState.NoMoreMoves, player.Scene.GameManager.GetGameState());
            // The undo history holds one board, so Grid.RevertToPrevState throws.
            Assert.Contains("Error: System.", player.Logged("tap NoMoreMovesUndoButton"));
            // Show still prints the state line, so frames keep running after the logged exception.
            Assert.Contains("State: ", player.Show());
        }

        [Fact]
        public void TheBackKeyClosesTheTopOverlayElseStepsTheStateBack()
        {
            var player = Game.Launched();
            var gm = player.Scene.GameManager;
            // Escape in Play pauses and records Play as the previous state; a second Escape
            // returns to it.
            player.Do("key Escape", "wait 0.5");
            Assert.Equal(GameState.Pause, gm.GetGameState());
            Assert.Equal(GameState.Play, gm.GetPrevGameState());
            player.Do("key Escape", "wait 0.5");
            Assert.Equal(GameState.Play, gm.GetGameState());

            // RestartButton opens MessagePopup; Escape closes that popup and leaves the state at
            // Play.
            player.Do("tap RestartButton", "wait 1", "key Escape", "wait 1");
            Assert.False(Window(player, "MessagePopup").activeSelf);
            Assert.Equal(GameState.Play, gm.GetGameState());

            player.Do("key Escape", "wait 0.5", "tap PauseSettingsButton", "wait 0.5");
            Assert.Equal(GameState.Settings, gm.GetGameState());
            Assert.Equal(GameState.Pause, gm.GetPrevGameState());
            // From Settings, entered from Pause, Escape steps back to Pause.
            player.Do("key Escape", "wait 1");
            Assert.Equal(GameState.Pause, gm.GetGameState());

            // A change within 0.2 s of the last one is dropped.
            gm.SetGameState(GameState.Play);
            // No time passes between the two calls, so Play, set after the 1 s wait, is kept and
            // Shop is dropped.
            gm.SetGameState(GameState.Shop);
            Assert.Equal(GameState.Play, gm.GetGameState());
        }

        [Fact]
        public void PowerUpsCostStarsRaiseAllCostsAndResetOnRestart()
        {
            // Every saved cell is 64 except (2,2), which is 2, and the game starts with 100 stars.
            var player = LaunchedOnBoard(100, (x, y) => x == 2 && y == 2 ? 2 : 64);
            var rm = ResourceManager.Instance;
            player.Do("tap PowerUpX2Button", "wait 0.5");
            // The tap only arms X2; stars are taken and IsUse cleared once the tile is dragged.
            Assert.True(rm.X2PowerUp.IsUse);
            player.Do("drag 2,2", "wait 2");
            Assert.Equal(4, player.Tile(2, 2));
            Assert.False(rm.X2PowerUp.IsUse);
            Assert.Equal(90, rm.Stars);
            // One use raises every cost by 5: 10, 15 and 20 become 15, 20 and 25.
            Assert.Equal(new[] { 15, 20, 25 }, Costs());

            player.Do("tap RestartButton", "wait 1", "tap MessagePopupYesButton", "wait 2");
            Assert.Equal(new[] { 10, 15, 20 }, Costs());

            rm.Stars = 9;
            // With 9 stars below X2's cost of 10, the tap opens ShopStars instead of arming and
            // takes nothing.
            player.Do("tap PowerUpX2Button", "wait 1");
            Assert.False(rm.X2PowerUp.IsUse);
            Assert.True(Window(player, "ShopStars").activeSelf);
            Assert.Equal(9, rm.Stars);
            // A power-up that the stars do not cover shows in the panel's not-available colour.
            Assert.Equal(new Color32(153, 153, 153, 255), (Color32)player.Scene.PowerUpPanel.transform.Find("PowerUpX2Button").GetComponent<Image>().color);

            // A stars shop button grants 25 stars only for a video watched to the end.
            PublishingService.Instance.WatchedToTheEnd = false;
            player.Run("tap ShopStarsBuy0Button");
            Assert.Equal(9, rm.Stars);
            PublishingService.Instance.WatchedToTheEnd = true;
            player.Run("tap ShopStarsBuy0Button");
            // The watched video adds 25 to the 9 stars: 34.
            Assert.Equal(34, rm.Stars);
        }

        [Fact]
        public void UndoStepsRunOutIntoAFourHourCountdownAndRefill()
        {
            var player = Game.Start();
            var undo = player.Scene.Undo;
            // A fresh start has 3 steps. The first two uses leave TIME_USE_LAST_UNDO unwritten, so
            // it reads as the default "0"; the third, reaching 0, stores the current Unix time.
            undo.UseUndo();
            undo.UseUndo();
            Assert.Equal(1, undo.Count);
            Assert.Equal("0", PlayerPrefs.GetString("TIME_USE_LAST_UNDO", "0"));
            undo.UseUndo();
            Assert.Equal(0, undo.Count);
            Assert.InRange(Now() - double.Parse(PlayerPrefs.GetString("TIME_USE_LAST_UNDO")), 0, 5);
            Assert.True(undo.IsUseCountdown);
            // The countdown prints as a TimeSpan near 4 hours, 14400 s; the range allows for the
            // seconds since the use.
            Assert.InRange(TimeSpan.Parse(undo.PrintTime).TotalSeconds, 14395, 14400);
            undo.ResetCount();
            Assert.Equal(3, undo.Count);
            Assert.False(undo.IsUseCountdown);

            PlayerPrefs.SetInt("COUNT_UNDO", 0);
            // A saved count of 0 with the last use an hour ago leaves about 10800 s. A use 14401 s
            // ago is past 4 hours, so the count is back to 3.
            PlayerPrefs.SetString("TIME_USE_LAST_UNDO", (Now() - 3600).ToString());
            undo = Game.Start(true).Scene.Undo;
            Assert.Equal(0, undo.Count);
            Assert.InRange(TimeSpan.Parse(undo.PrintTime).TotalSeconds, 10795, 10800);
            PlayerPrefs.SetString("TIME_USE_LAST_UNDO", (Now() - 14401).ToString());
            Assert.Equal(3, Game.Start(true).Scene.Undo.Count);
        }

        [Fact]
        public void TheBoardIsSavedAfterAMoveAndALaterStartLoadsIt()
        {
            var player = Game.Launched();
            var before = ResourceManager.Instance.GridValues_0;
            // Column 0 has three 2s under two 8s, and each other column x holds 1 << (3 + x), from
            // 16 at x = 1 to 128 at x = 4.
            SetBoard(player, (x, y) => x == 0 && y < 3 ? 2 : 1 << (3 + x));
            player.Do("drag 0,0 0,1 0,2", "wait 3");
            var board = Numbers(player);
            foreach (var cell in Cells())
                Assert.Equal(board[cell.x, cell.y], ResourceManager.Instance.GridValues_0["Desk" + cell.x + "_" + cell.y]);
            // The move pushes the board saved before SetBoard into GridValues_1.
            Assert.Equal(before, ResourceManager.Instance.GridValues_1);

            var later = Game.Start(true);
            // The later launch needs 5 s of loading and the welcome-back window closed before the
            // board is read.
            later.Do("wait 5", "tap WelcomeBackContinueButton", "wait 1");
            Assert.Equal(board, Numbers(later));
        }

        [Fact]
        public void SkinColoursComeFromTheNumberOrItsLeadingDigitAndInvertedSkinsSwapThem()
        {
            // The second argument picks the skin, 0 or 2 here; the one-argument form follows
            // CurrentSkin, as the last assert shows.
            var skins = Game.Start().Scene.GameSkins;
            AssertColor(0.949f, 0.694f, 0.475f, skins.GetColorForNumber(2, 0));
            // Missing numbers take the first entry with their leading digit, 0.05 darker a digit.
            AssertColor(0.949f - 0.15f, 0.694f - 0.15f, 0.475f - 0.15f, skins.GetColorForNumber(256, 0));
            // 256 has three digits, so the entry for 2 is darkened by 0.15. 1024 has four, so the
            // first entry led by 1 is darkened by 0.2.
            AssertColor(0.965f - 0.2f, 0.369f - 0.2f, 0.231f - 0.2f, skins.GetColorForNumber(1024, 0));
            AssertColor(1f, 1f, 1f, skins.GetBackgroundColorForNumber(8, 0));
            // Pastel is inverted: white numbers on the number's colour.
            AssertColor(1f, 1f, 1f, skins.GetColorForNumber(8, 2));
            AssertColor(0.882f, 0.745f, 0.906f, skins.GetBackgroundColorForNumber(8, 2));
            AssertColor(1f - 0.15f, 0.804f - 0.15f, 0.824f - 0.15f, skins.GetBackgroundColorForNumber(256, 2));
            ResourceManager.Instance.CurrentSkin = 2;
            AssertColor(1f, 1f, 1f, skins.GetColorForNumber(8));
        }

        [Fact]
        public void ATutorialLessonRestartsOnTheForbiddenResultOrOutOfMovesAndEndsOnItsTarget()
        {
            var player = Game.Start();
            player.Do("wait 4");
            var original = Numbers(player);
            // The two-tile merge of (1,2) and (2,2) restarts the lesson within 4 s with its
            // starting numbers.
            player.Do("drag 1,2 2,2", "wait 4");
            Assert.Equal("Lesson1", player.Board.name);
            Assert.Equal(original, Numbers(player));

            // Another merge changes the board; repeating the first one then restarts the lesson
            // again.
            player.Do("drag 3,2 4,2", "wait 2");
            Assert.NotEqual(original, Numbers(player));
            player.Do("drag 1,2 2,2", "wait 4");
            Assert.Equal("Lesson1", player.Board.name);
            Assert.Equal(original, Numbers(player));

            player.Do("drag 1,2 2,2 3,2 4,2", "wait 1");
            Assert.Equal("Lesson2", player.Board.name);
        }

        [Fact]
        public void EveryTextKeyIsInBothLanguagesAndSmartTextsShowTheirValue()
        {
            var player = Game.Launched();
            var en = Language("en");
            var ru = Language("ru-RU");
            // Only texts whose names carry the SText or SBText marker are localized.
            var texts = Resources.FindObjectsOfTypeAll<Text>().Where(t => t.name.Contains("SText") || t.name.Contains("SBText")).ToList();
            var keys = texts.Select(Key).ToList();
            var src = Path.Combine(Root(), "src");
            foreach (var file in Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories))
                keys.AddRange(Regex.Matches(File.ReadAllText(file), @"(?:GetTextValue|GetSting)\(""(\w+)""\)").Select(m => m.Groups[1].Value));
            keys.AddRange(player.Scene.GameSkins.GetSkinsList.Select(s => "Skin" + s.Name));
            keys.AddRange((List<string>)typeof(ScorePanel).GetField("_addScoreStrings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player.Scene.ScorePanel));
            // Comparing with an empty array makes a failure list every key absent from en or
            // ru-RU.
            Assert.Equal(new string[0], keys.Distinct().Where(k => !en.ContainsKey(k) || !ru.ContainsKey(k)));

            // A TextMesh named with the big-text marker is localized and upper-cased too.
            var mesh = new GameObject("SBText Skins").AddComponent<TextMesh>();
            var meshes = typeof(LocalizationManager).GetField("_textMeshGameObjects", BindingFlags.NonPublic | BindingFlags.Instance);
            // The manager's private mesh array is replaced with the new TextMesh, so the language
            // change reaches it.
            meshes.SetValue(player.Scene.Localization, new[] { mesh });

            AssertTexts(texts, en);
            // English is checked first, then Russian after the settings language button.
            player.Do("tap SettingsButton", "wait 1", "tap SettingsLanguageButton", "wait 1");
            AssertTexts(texts, ru);
            Assert.Equal(ru["Skins"].ToUpper(), mesh.text);
        }

        private static void AssertTexts(List<Text> texts, Dictionary<string, string> language)
        {
            foreach (var text in texts)
            {
                var value = language[Key(text)];
                Assert.Equal(text.name.Contains("SBText") ? value.ToUpper() : value, text.text);
            }
        }

        private static string Key(Text text)
        {
            // SBText is looked for first because it does not contain "SText"; "SBText Skins" gives
            // "Skins".
            return text.name.Replace(text.name.Contains("SBText") ? "SBText" : "SText", "").Replace(" ", "");
        }

        private static Dictionary<string, string> Language(string code)
        {
            // Each language file is a flat JSON object of key to text, loaded from Languages/ plus
            // the code.
            return JsonSerializer.Deserialize<Dictionary<string, string>>(Resources.Load<TextAsset>("Languages/" + code).text);
        }

        private static string Root()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Lines2K.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>
        /// A later launch whose saved board holds the given numbers.
        /// </summary>
        private static Player LaunchedOnBoard(int stars, Func<int, int, int> number)
        {
            Game.Launched(stars);
            ResourceManager.Instance.GridValues_0 = Cells().ToDictionary(c => "Desk" + c.x + "_" + c.y, c => number(c.x, c.y));
            var player = Game.Start(true);
            // Same loading wait and welcome-back tap as a later launch, so the board is playable
            // when returned.
            player.Do("wait 5", "tap WelcomeBackContinueButton", "wait 1");
            return player;
        }

        private static IEnumerable<(int x, int y)> Cells()
        {
            for (var x = 0; x < GameScene.Columns; x++)
                for (var y = 0; y < GameScene.Rows; y++)
                    yield return (x, y);
        }

        private static void SetBoard(Player player, Func<int, int, int> number)
        {
            foreach (var cell in Cells()) player.SetTile(cell.x, cell.y, number(cell.x, cell.y));
        }

        private static int[,] Numbers(Player player)
        {
            var numbers = new int[GameScene.Columns, GameScene.Rows];
            foreach (var cell in Cells())
                numbers[cell.x, cell.y] = player.Board.GridItemsGameObjects[cell.x, cell.y] != null ? player.Tile(cell.x, cell.y) : 0;
            return numbers;
        }

        private static int[] Costs()
        {
            var rm = ResourceManager.Instance;
            return new[] { rm.X2PowerUp.Cost, rm.HammerPowerUp.Cost, rm.ShufflePowerUp.Cost };
        }

        private static GameObject Window(Player player, string name)
        {
            // First throws when no screen has that name.
            return player.Scene.Screens.First(s => s.name == name);
        }

        private static double Now()
        {
            return Helpers.GetCurrentUnixTimestamp();
        }

        private static void AssertColor(float r, float g, float b, Color color)
        {
            // Channels are compared to 3 decimal places; alpha is not checked.
            Assert.Equal(r, color.r, 3);
            Assert.Equal(g, color.g, 3);
            Assert.Equal(b, color.b, 3);
        }
    }
}
