/*
 * Drives the game scene through typed text commands ("tap", "key", "wait", "drag") sent to a
 * Player, then checks ResourceManager, PlayerPrefs, the game state and named screen objects. The
 * helpers at the end read and write the board through Grid.GridItemsGameObjects, look up screens
 * and labels by name, and parse the text of Show for tiles and buttons whose entry ends in a
 * tilde. Several tests change Stars or PlayerPrefs directly between commands, so each change must
 * come before the taps that read it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Synonia;
using Assets.Scripts.Synonia.Grid;
using Lines2K.Start;
using net.priririx.lines2k;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lines2K.Tests
{
    /// <summary>
    /// One test a job of DESIGN.md for jobs 8 to 15 (skins, settings, navigation, rating, hints,
    /// developer panel, intro panels, persistence), through the scene that the start builds and
    /// the typed commands.
    /// </summary>
    public class ShopAndSettingsJobTests
    {
        /// <summary>
        /// xUnit builds a new instance for every fact, so each test starts with the English UI
        /// culture set here.
        /// </summary>
        public ShopAndSettingsJobTests()
        {
            // A first launch takes the phone's language; these tests start in English.
            System.Globalization.CultureInfo.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
        }

        [Fact]
        public void TheCarouselShopSellsASkinForHundredStarsAndTheBoardTakesItsColours()
        {
            // Starting from 150 stars, the 100-star price of the skin leaves the 50 checked below.
            var player = Game.Launched(150);
            // One tap on Next moves the carousel from skin 0 to skin 1 before the purchase.
            player.Do("key Escape", "wait 1", "tap PauseMenuButton", "wait 1", "tap MenuSkinsCarouselButton", "wait 1",
                "tap UIShopNextButton", "tap UIShopBuyButton", "wait 1");
            Assert.Equal(50, ResourceManager.Instance.Stars);
            Assert.Equal(1, PlayerPrefs.GetInt("Skin_1"));
            Assert.Equal(1, ResourceManager.Instance.CurrentSkin);
            Assert.Equal(GameState.Play, player.Scene.GameManager.GetGameState());
            var tile = Item(player, 2, 2);
            var round = tile.transform.Find("Graphic/Round").GetComponent<SpriteRenderer>();
            // The colour must match skin 1 and also differ from skin 0, so the check cannot pass
            // by chance.
            Assert.Equal(player.Scene.GameSkins.GetColorForNumber(tile.Number, 1), round.color);
            Assert.NotEqual(player.Scene.GameSkins.GetColorForNumber(tile.Number, 0), round.color);
            // The bought skin has its own colour for 512.
            player.Run("wait 1");
            // Tiles (0,0) and (1,0) get 256 and every other tile gets 2 << ((x + 2y) % 5), because
            // + and % bind tighter than <<; for example (2,1) gives 2 << 4 = 32. The drag below
            // merges the two 256 tiles into a 512 at (1,0).
            SetBoard(player, (x, y) => x < 2 && y == 0 ? 256 : 2 << (x + 2 * y) % 5);
            Assert.DoesNotContain("Color for 512", player.Logged("drag 0,0 1,0", "wait 2"));
            Assert.Equal(player.Scene.GameSkins.GetColorForNumber(512, 1), Item(player, 1, 0).transform.Find("Graphic/Round").GetComponent<SpriteRenderer>().color);

            // With every skin owned, the random skin takes no stars.
            player.Do("key Escape", "wait 1", "tap PauseMenuButton", "wait 1", "tap MenuSkinsCarouselButton", "wait 1");
            // Stars are reset and every skin id is marked owned, so the random purchase below has
            // nothing left to buy.
            ResourceManager.Instance.Stars = 150;
            for (var id = 0; id < player.Scene.GameSkins.GetSkinsList.Count; id++) PlayerPrefs.SetInt("Skin_" + id, 1);
            var log = player.Logged("tap UIShopRandomButton", "wait 1", "tap UIShopGetRandomButton", "wait 1");
            Assert.DoesNotContain("Exception", log);
            Assert.Equal(150, ResourceManager.Instance.Stars);
        }

        [Fact]
        public void TheDialogShopAppliesAnOwnedSkinAndOnlyNoticesALockedOne()
        {
            var player = Game.Launched();
            // Only skin 1 is owned. Two taps on Next pass it, so the selection that follows hits a
            // locked skin.
            PlayerPrefs.SetInt("Skin_1", 1);
            player.Do("key Escape", "wait 1", "tap PauseMenuButton", "wait 1", "tap MenuSkinsDialogButton", "wait 2",
                "tap ShopPanelNextButton", "wait 1", "tap ShopPanelNextButton", "wait 1", "tap ShopPanelSelectControl", "wait 0.5");
            // The notice appears but CurrentSkin stays 0. A Back tap then returns to the owned
            // skin 1, which is applied and closes the panel.
            Assert.Contains("Open this skin first", player.Show());
            Assert.Equal(0, ResourceManager.Instance.CurrentSkin);
            player.Do("wait 2", "tap ShopPanelBackButton", "wait 1", "tap ShopPanelSelectControl", "wait 1");
            Assert.Equal(1, ResourceManager.Instance.CurrentSkin);
            Assert.False(Screen(player, "ShopPanel").activeSelf);
        }

        [Fact]
        public void SettingsToggleSoundAndMusicAndSwitchTheLanguage()
        {
            var player = Game.Launched();
            player.Do("tap SettingsButton", "wait 1", "tap SettingsSoundButton", "tap SettingsMusicButton");
            Assert.Equal(GameState.Settings, player.Scene.GameManager.GetGameState());
            // The default of 1 makes a missing key fail, so the assertion proves a 0 was stored.
            Assert.Equal(0, PlayerPrefs.GetInt("Sound", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("Music", 1));
            // The label is fetched once, before the switch, so the later assertions check that the
            // same Text object is updated in place.
            var title = Label("SBText Settings");
            Assert.Equal("SETTINGS", title.text);
            player.Run("tap SettingsLanguageButton");
            // The first tap stores "ru-RU" and the second stores "en", so two taps bring the
            // language back to English.
            Assert.Equal("ru-RU", PlayerPrefs.GetString("Language"));
            Assert.Equal("НАСТРОЙКИ", title.text);
            Assert.Equal("МЕНЮ", Label("SBText Menu").text);
            player.Do("tap SettingsSoundButton", "tap SettingsLanguageButton");
            Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
            Assert.Equal("en", PlayerPrefs.GetString("Language"));
            Assert.Equal("SETTINGS", title.text);
        }

        [Fact]
        public void TheBackKeyClosesTheTopOverlayElseStepsBackAndRestartAsksFirst()
        {
            var player = Game.Launched();
            var game = player.Scene.GameManager;
            // Each column x holds 2 << x in every row, so vertical neighbours are always equal,
            // and dragging (0,0) to (0,1) merges two 2 tiles to earn a score.
            SetBoard(player, (x, y) => 2 << x);
            player.Do("drag 0,0 0,1", "wait 2", "key Escape", "wait 1", "tap PauseSettingsButton", "wait 1");
            Assert.Equal(GameState.Settings, game.GetGameState());
            // From the settings opened via pause, Escape returns to Pause, not to Play.
            player.Do("key Escape", "wait 1");
            Assert.Equal(GameState.Pause, game.GetGameState());
            player.Do("tap PauseMenuButton", "wait 1", "tap MenuShopButton", "wait 1");
            Assert.True(Screen(player, "Skins").activeSelf);
            player.Do("key Escape", "wait 1");
            Assert.Equal(GameState.Menu, game.GetGameState());
            player.Do("tap MenuPlayButton", "wait 1", "tap RestartButton", "wait 1");
            Assert.True(Screen(player, "MessagePopup").activeSelf);
            // Escape only closes the restart popup: the game stays in Play and the score is kept.
            player.Do("key Escape", "wait 1");
            Assert.False(Screen(player, "MessagePopup").activeSelf);
            Assert.Equal(GameState.Play, game.GetGameState());
            Assert.NotEqual(0, ResourceManager.Instance.CurrentScore);
            // Filling the board with 1024 makes the restart visible, since neither 1024 nor an
            // empty 0 may remain afterwards.
            SetBoard(player, (x, y) => 1024);
            player.Do("tap RestartButton", "wait 1", "tap MessagePopupYesButton", "wait 2");
            Assert.Equal(GameState.Play, game.GetGameState());
            Assert.Equal(0, ResourceManager.Instance.CurrentScore);
            Assert.DoesNotContain(Numbers(player), n => n == 1024 || n == 0);
        }

        [Fact]
        public void TheRateAppDialogAndTheRateUsWindowKeepTheAnswer()
        {
            var player = Game.Launched();
            player.Do("key Escape", "wait 1", "tap PauseMenuButton", "wait 1", "tap MenuRateAppButton", "tap RateAppFeedbackButton");
            Assert.Equal(1, PlayerPrefs.GetInt("Vote"));
            Assert.False(Screen(player, "RateAppDialogPanel").activeSelf);
            // No equal neighbours: a tap ends the game; revive and no-more-moves declined, the game-over window.
            player.Do("tap MenuPlayButton", "wait 1");
            // Horizontal neighbours differ by 1 in the exponent and vertical ones by 2, both mod
            // 5, so no two adjacent tiles are ever equal.
            SetBoard(player, (x, y) => 2 << (x + 2 * y) % 5);
            // A drag with a single cell acts as a tap.
            player.Do("drag 0,0", "wait 4", "tap ReviveCloseButton", "wait 1", "tap NoMoreMovesNewGameButton", "wait 3",
                "tap GameOverRateButton", "wait 1");
            Assert.Contains(".onRate()", player.Logged("tap RateUsYesButton", "wait 1"));
            Assert.Equal(2, ResourceManager.Instance.RateUsValue);
            Assert.False(Screen(player, "RateUs").activeSelf);
        }

        [Fact]
        public void AnIdlePlayerSeesAMatchingPairPulseInTheShowAndATapPutsItOff()
        {
            var player = Game.Launched(100);
            // One merge leaves a board to undo to; then no equal neighbours but the pair (3,3)-(3,4).
            SetBoard(player, (x, y) => x < 2 && y == 0 ? 4 : 2 << (x + 2 * y) % 5);
            player.Do("drag 0,0 1,0", "wait 3");
            // 64 goes at (3,3) and (3,4). The pattern elsewhere never exceeds 32, so this is the
            // only equal pair.
            SetBoard(player, (x, y) => x == 3 && y >= 3 ? 64 : 2 << (x + 2 * y) % 5);
            // 130 steps of 0.1 s give about 13 seconds of idling.
            var marked = Idle(player, 130, false);
            // The same tiles are marked on many steps, so duplicates are removed and the result
            // sorted before comparing.
            Assert.Equal(new[] { "3,3", "3,4" }, marked.Where(m => m.Contains(',')).Distinct().OrderBy(m => m));
            // Few moves left and stars enough: the hint pulses a power-up button, not the undo.
            Assert.Contains(marked, m => m.StartsWith("PowerUp"));
            Assert.DoesNotContain("UndoButton~", marked);
            // After a tap, a second for a pulse under way to end; then taps every second keep the tiles still.
            player.Do("tap DeveloperTapArea", "wait 1");
            // With a tap every second, no tile may be marked on any step.
            Assert.DoesNotContain(Idle(player, 80, true), m => m.Contains(','));
            // Stars short of x2 and undo steps left: the undo step panel pulses, marking its button.
            ResourceManager.Instance.Stars = 0;
            marked = Idle(player, 130, false);
            Assert.Contains("UndoButton~", marked);
            Assert.DoesNotContain(marked, m => m.StartsWith("PowerUp"));
        }

        /// <summary>
        /// What `show` marks every 0.1 s of the given count, tapping once a second when asked.
        /// </summary>
        private static List<string> Idle(Player player, int count, bool tapping)
        {
            var marked = new List<string>();
            for (var i = 0; i < count; i++)
            {
                // A tapping step replaces that step's 0.1 s wait, so 80 steps with taps cover 72
                // waits.
                player.Run(tapping && i % 10 == 0 ? "tap DeveloperTapArea" : "wait 0.1");
                marked.AddRange(Marked(player.Show()));
            }
            return marked;
        }

        /// <summary>
        /// The tiles (as "x,y") and buttons that `show` marks as off scale 1.
        /// </summary>
        private static IEnumerable<string> Marked(string show)
        {
            // Trailing whitespace is trimmed so that EndsWith("~") sees the marker.
            var lines = show.Split('\n').Select(l => l.TrimEnd()).ToList();
            var board = lines.FindIndex(l => l.StartsWith("Board"));
            // The rows after the "Board" header are printed top first, so printed row r maps to y
            // = Rows - 1 - r.
            for (var row = 0; row < GameScene.Rows; row++)
            {
                var cells = lines[board + 1 + row].Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
                for (var x = 0; x < cells.Length; x++)
                    if (cells[x].EndsWith("~")) yield return x + "," + (GameScene.Rows - 1 - row);
            }
            // The last line of the show is taken as the button list, which follows "Buttons: " and
            // is split on ", ".
            foreach (var button in lines.Last().Substring("Buttons: ".Length).Split(", "))
                if (button.EndsWith("~")) yield return button;
        }

        [Fact]
        public void TenTapsOpenTheDeveloperPanelThatDoublesEveryTileAndHides()
        {
            var player = Game.Launched();
            // Nine taps must leave the panel hidden; the tenth tap opens it.
            for (var i = 0; i < 9; i++) player.Run("tap DeveloperTapArea");
            var panel = Screen(player, "DeveloperPanel");
            Assert.False(panel.activeSelf);
            player.Run("tap DeveloperTapArea");
            Assert.True(panel.activeSelf);
            var before = Numbers(player);
            // The star flag is set before doubling to check that the doubled tile keeps it.
            Item(player, 2, 2).Star = true;
            player.Do("tap DeveloperDoublesButton", "wait 1");
            // Both arrays come from the same grid order, so the comparison is tile by tile.
            Assert.Equal(before.Select(n => n * 2), Numbers(player));
            Assert.True(Item(player, 2, 2).Star);
            player.Run("tap DeveloperHideButton");
            Assert.False(panel.activeSelf);
        }

        [Fact]
        public void ALaterLaunchShowsTheLogoWhileLoadingAndSlidesInTheMoreGamesButton()
        {
            // A first session is played and finished so that the launch below counts as a later
            // launch.
            Game.Start().Do("wait 4", "drag 1,2 2,2 3,2 4,2", "wait 4", "drag 1,2 2,2 3,2 4,2", "wait 3");
            var player = Game.Start(true);
            var logo = player.Scene.LogoObject;
            var more = (RectTransform)Screen(player, "MoreGamesPanel").transform.GetChild(0);
            // Two seconds in, the game is still loading and the logo is shown, while the
            // more-games panel stays hidden.
            player.Run("wait 2");
            Assert.Equal(GameState.Loading, player.Scene.GameManager.GetGameState());
            Assert.True(logo.activeSelf);
            Assert.True(logo.transform.Find("NewLogo2KImage").localScale.x > 0.5f);
            Assert.Contains("[LogoPanel] Tallerel Games", player.Show());
            Assert.Equal(new Vector2(-108, 0), ((RectTransform)logo.transform.Find("LogoPanel/Logo2KImage")).anchoredPosition);
            Assert.False(more.gameObject.activeSelf);
            // The logo text has grown before the panel collapses, and the collapse ends before the logo goes.
            player.Run("wait 1.9");
            Assert.Equal(Vector2.one, (Vector2)logo.transform.Find("NewLogoText").localScale);
            player.Run("wait 0.25");
            Assert.True(logo.activeSelf);
            Assert.Equal(0f, logo.transform.localScale.y);
            player.Run("wait 0.2");
            Assert.False(logo.activeSelf);
            Assert.True(more.gameObject.activeSelf);
            Assert.Equal(new Vector2(0, 90), more.anchoredPosition);
        }

        [Fact]
        public void BoardScoreStarsSkinSettingsAndUndoSurviveARestart()
        {
            var player = Game.Launched(100);
            SetBoard(player, (x, y) => 2 << x);
            // One merge and one undo, then music off, a language switch and a random skin. The
            // final "pause" ends the session.
            player.Do("drag 0,0 0,1", "wait 2", "tap UndoButton", "wait 2",
                "tap SettingsButton", "wait 1", "tap SettingsMusicButton", "tap SettingsLanguageButton", "tap SettingsCloseButton", "wait 1",
                "key Escape", "wait 1", "tap PauseMenuButton", "wait 1", "tap MenuSkinsCarouselButton", "wait 1",
                "tap UIShopRandomButton", "wait 1", "tap UIShopGetRandomButton", "wait 1", "pause");
            var rm = ResourceManager.Instance;
            var board = Numbers(player);
            // Anonymous types compare by value, member by member, so this snapshot and the one at
            // the end are equal only if every field matches.
            var saved = new { rm.CurrentScore, rm.BestScore, rm.Stars, rm.CurrentSkin, rm.Undo.Count };
            // The random skin spends all 100 stars, and the undo history holds 2 entries.
            Assert.True(saved.CurrentScore > 0 && saved.Stars == 0 && saved.CurrentSkin > 0 && saved.Count == 2, saved.ToString());
            // A new process: PlayerPrefs rereads its file, so what the session did not save is lost.
            PlayerPrefs.FilePath = string.Empty;
            // The result is discarded; only the effect of the call matters.
            PlayerPrefs.HasKey(string.Empty);
            player = Game.Start(true);
            // The relaunch waits out loading, then continues from the welcome-back panel.
            player.Do("wait 5", "tap WelcomeBackContinueButton", "wait 1");
            rm = ResourceManager.Instance;
            Assert.Equal(board, Numbers(player));
            Assert.Equal(saved, new { rm.CurrentScore, rm.BestScore, rm.Stars, rm.CurrentSkin, rm.Undo.Count });
            Assert.Equal(1, PlayerPrefs.GetInt("Skin_" + saved.CurrentSkin));
            Assert.Equal(0, PlayerPrefs.GetInt("Music"));
            Assert.Equal("НАСТРОЙКИ", Label("SBText Settings").text);
        }

        private static GridItem Item(Player player, int x, int y)
        {
            // The grid array is indexed [x, y], with y counting upward as in Marked.
            return player.Scene.Grid.GridItemsGameObjects[x, y].GetComponent<GridItem>();
        }

        /// <summary>
        /// Numbers are written straight onto the tiles, with no merge commands, and number(x, y) is
        /// called once per cell.
        /// </summary>
        private static void SetBoard(Player player, System.Func<int, int, int> number)
        {
            var tiles = player.Scene.Grid.GridItemsGameObjects;
            for (var x = 0; x < tiles.GetLength(0); x++)
                for (var y = 0; y < tiles.GetLength(1); y++)
                    Item(player, x, y).Number = number(x, y);
        }

        private static int[] Numbers(Player player)
        {
            // Cast enumerates the 2D array with the last index fastest, so the order is the same
            // on every call and arrays from two calls can be compared.
            return player.Scene.Grid.GridItemsGameObjects.Cast<GameObject>().Select(t => t.GetComponent<GridItem>().Number).ToArray();
        }

        private static GameObject Screen(Player player, string name)
        {
            // Single throws if no screen, or more than one, has the name.
            return player.Scene.Screens.Single(s => s.name == name);
        }

        private static Text Label(string name)
        {
            // FindObjectsOfTypeAll also returns inactive objects, so labels on hidden screens are
            // found; First throws if none match.
            return Resources.FindObjectsOfTypeAll<Text>().First(t => t.name == name);
        }
    }
}
