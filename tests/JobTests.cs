/*
 * Plays the game's main jobs end to end. Each test gets a Player from Game.Start or Game.Launched
 * and drives it with typed commands ("wait", "drag", "tap", "key") through Run, Do and Logged. It
 * then checks the scene, ResourceManager.Instance and PlayerPrefs. Game.Start() alone gives a
 * first launch in the tutorial; Game.Launched gives a game past it, with its argument as the
 * starting stars, and a following Game.Start(true) is a later launch reading what was saved. Show
 * returns the screen as text lines, and Logged returns what a command logged.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Synonia;
using Assets.Scripts.Synonia.Grid;
using Lines2K.Start;
using net.priririx.lines2k;
using UnityEngine;
using Xunit;

namespace Lines2K.Tests
{
    /// <summary>
    /// One test a job of DESIGN.md, through the scene that the start builds and the typed
    /// commands.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void FirstLaunchPlaysTheTutorialThenGivesAFreshBoardInPlay()
        {
            var player = Game.Start();
            Assert.Equal(GameState.Tutorial, player.Scene.GameManager.GetGameState());
            // The lesson's pointing hand sweeps along the chain to drag.
            player.Run("wait 3.5");
            var hands = new List<string>();
            // The wait sits in the loop's iterator and runs after each sample, so the 30 samples
            // are 0.1 s apart and read about 3 s of the hand's sweep.
            for (var i = 0; i < 30; i++, player.Run("wait 0.1"))
                hands.AddRange(player.Show().Split('\n').Where(line => line.StartsWith("Hand: ")));
            // Distinct drops the frames where the hand rests on one cell, and the string sort puts
            // the four cells of row 2 in the order written.
            Assert.Equal(new[] { "Hand: 1,2", "Hand: 2,2", "Hand: 3,2", "Hand: 4,2" }, hands.Distinct().OrderBy(hand => hand));
            player.Do("drag 1,2 2,2 3,2 4,2", "wait 1");
            Assert.Equal("Lesson2", player.Board.name);
            // The second lesson is cleared by the same chain after 3 s, and the state then turns
            // to Play.
            player.Do("wait 3", "drag 1,2 2,2 3,2 4,2", "wait 3");
            Assert.Equal(GameState.Play, player.Scene.GameManager.GetGameState());
            // The player's board must now be the scene's own Grid object, not a lesson board.
            Assert.Same(player.Scene.Grid, player.Board);
            Assert.True(player.Scene.GameUIObject.activeSelf);
            Assert.Equal(1, ResourceManager.Instance.StartCount);
            Assert.DoesNotContain(player.Board.GridItemsGameObjects.Cast<GameObject>(), tile => tile == null);
        }

        [Fact]
        public void LaterLaunchShowsTheLogoLoadsTheSavedBoardAndWelcomesBack()
        {
            // Its saved board is read before the later launch so it can be compared with what
            // loads.
            Game.Launched();
            var saved = ResourceManager.Instance.GridValues_0;
            PlayerPrefs.SetInt("REACHED_STAR_POPUP_STATUS", 1);
            var player = Game.Start(true);
            // At 1 s the logo still shows in Loading; by 5 s the state is Play and the logo is
            // gone.
            player.Do("wait 1");
            Assert.Equal(GameState.Loading, player.Scene.GameManager.GetGameState());
            Assert.True(player.Scene.LogoObject.activeSelf);
            player.Do("wait 4");
            Assert.Equal(GameState.Play, player.Scene.GameManager.GetGameState());
            Assert.False(player.Scene.LogoObject.activeSelf);
            // Saved cells are keyed "Desk" + x + "_" + y, so Desk3_2 is column 3, row 2.
            Assert.Equal(saved["Desk3_2"], player.Tile(3, 2));
            Assert.True(player.Scene.WelcomeBackWindow.ActiveSelf);
            Assert.True(player.Scene.UIController.ReachedStarPopup.ActiveSelf);
        }

        [Fact]
        public void AMoveMergesScoresRefillsAndIsSavedForUndo()
        {
            var player = Game.Launched();
            player.SetBoardWithoutPairs();
            player.SetTile(0, 0, 16);
            player.SetTile(1, 0, 16);
            // The two 16s are the board's only pair; the tile above (0,0) is kept to check what
            // falls into the emptied cell.
            var above = player.Tile(0, 1);
            // The praise label previews the chain's points while it is built.
            var praise = Resources.FindObjectsOfTypeAll<UnityEngine.UI.Text>().First(t => t.name == "Praise");
            var previews = new List<string>();
            // takeItem fires as each tile joins the chain, so the list gets the label's text once
            // per tile: "0" for one tile, "32" once both are in.
            player.Board.GetComponent<GridInput>().takeItem += (tile, count) => previews.Add(praise.text);
            player.Do("drag 0,0 1,0", "wait 3");
            Assert.Equal(new[] { "0", "32" }, previews);
            // The chain's last tile at (1,0) holds the 32, while (0,0) empties and the tile above
            // drops into it.
            Assert.Equal(32, player.Tile(1, 0));
            Assert.Equal(above, player.Tile(0, 0));
            Assert.DoesNotContain(player.Board.GridItemsGameObjects.Cast<GameObject>(), tile => tile == null);
            Assert.Equal(32, ResourceManager.Instance.CurrentScore);
            Assert.Equal(32, ResourceManager.Instance.BestScore);
            Assert.Contains("Good", player.Show());
            Assert.Equal(32, ResourceManager.Instance.GridValues_0["Desk1_0"]);
        }

        [Fact]
        public void AMergeOf512OpensTheReachedStarPopupWhichGrantsStars()
        {
            var player = Game.Launched();
            player.SetBoardWithoutPairs();
            player.SetTile(0, 0, 256);
            player.SetTile(1, 0, 256);
            var log = player.Logged("drag 0,0 1,0", "wait 2");
            Assert.True(player.Scene.UIController.ReachedStarPopup.ActiveSelf);
            // The merged tile's Graphic/Round sprite must have skin 0's colour for 512, and the
            // move's log must hold no "Color for 512" line.
            var round = player.Board.GridItemsGameObjects[1, 0].transform.Find("Graphic/Round").GetComponent<SpriteRenderer>();
            Assert.Equal(player.Scene.GameSkins.GetColorForNumber(512, 0), round.color);
            Assert.DoesNotContain("Color for 512", log);
            player.Do("tap ReachedStarContinueButton", "wait 2");
            Assert.True(ResourceManager.Instance.Stars > 0);
            Assert.False(player.Scene.UIController.ReachedStarPopup.ActiveSelf);
        }

        [Fact]
        public void GameOverOffersReviveThenNoMoreMovesThenTheGameOverWindowAndRestart()
        {
            var player = Game.Launched();
            player.SetBoardWithoutPairs();
            // A one-tile drag on a pairless board merges nothing, and 4 s later the state is
            // Revive.
            player.Do("drag 0,0", "wait 4");
            Assert.Equal(GameState.Revive, player.Scene.GameManager.GetGameState());
            player.Do("tap ReviveCloseButton", "wait 1");
            Assert.Equal(GameState.NoMoreMoves, player.Scene.GameManager.GetGameState());
            player.Do("tap NoMoreMovesNewGameButton", "wait 2");
            Assert.Equal(GameState.GameOver, player.Scene.GameManager.GetGameState());
            Assert.Contains("[GameOver]", player.Show());
            // A skipped video grants nothing; one watched to the end grants 25 stars.
            PublishingService.Instance.WatchedToTheEnd = false;
            player.Run("tap GameOverStarsButton");
            Assert.Equal(0, ResourceManager.Instance.Stars);
            PublishingService.Instance.WatchedToTheEnd = true;
            // After the skipped video left 0 stars, the watched one is logged as an .onShowVideo()
            // call and grants the 25.
            Assert.Contains(".onShowVideo()", player.Logged("tap GameOverStarsButton"));
            Assert.Equal(25, ResourceManager.Instance.Stars);
            player.Do("tap GameOverRestartButton", "wait 2");
            Assert.Equal(GameState.Play, player.Scene.GameManager.GetGameState());
            Assert.False(player.Scene.Grid.CheckGameOver());
        }

        [Fact]
        public void EachNewMaximumPlaysTheMergeEffect()
        {
            var player = Game.Launched();
            // Boom0 to Boom2 sit under GameplayObject; each round needs one that was inactive
            // before the move to be active 0.5 s after it.
            var booms = Enumerable.Range(0, 3).Select(i => player.Scene.GameplayObject.transform.Find("Boom" + i).gameObject).ToList();
            // Above the spawned numbers (2 to 8), below the 512 of the reached-star popup.
            player.Scene.GridMatch.CurrMaxElement = 16;
            for (var number = 16; number <= 256; number *= 2)
            {
                for (var x = 0; x < GameScene.Columns; x++)
                    for (var y = 0; y < GameScene.Rows; y++)
                        player.SetTile(x, y, x < 2 && y == 0 ? number : 1024);
                var idle = booms.Where(boom => !boom.activeSelf).ToList();
                player.Do("drag 0,0 1,0", "wait 0.5");
                Assert.Contains(idle, boom => boom.activeSelf);
                player.Run("wait 2.5");
            }
        }

        [Fact]
        public void ReviveReshufflesTheSmallTilesOnce()
        {
            var player = Game.Launched();
            player.SetBoardWithoutPairs();
            player.SetTile(4, 4, 64);
            // The one-tile drag reaches Revive on the pairless board, and the video button takes
            // the revive.
            player.Do("drag 0,0", "wait 4", "tap ReviveVideoButton", "wait 3");
            Assert.Equal(GameState.Play, player.Scene.GameManager.GetGameState());
            Assert.Equal(64, player.Tile(4, 4));
            var numbers = player.Board.GridItemsGameObjects.Cast<GameObject>().Select(tile => tile.GetComponent<GridItem>().Number).ToList();
            Assert.DoesNotContain(16, numbers);
            Assert.Equal(5, numbers.Count(number => number == 32));
        }

        [Fact]
        public void PowerUpsDoubleAndRemoveATileForStarsAndGetDearer()
        {
            // The armed power-up is spent on the tile dragged next.
            var player = Game.Launched(100);
            player.SetBoardWithoutPairs();
            player.Do("tap PowerUpX2Button", "drag 2,2", "wait 2");
            // (2 + 4) % 5 = 1 and 2 << 1 = 4, so the doubled tile must read 8; X2's cost of 10
            // leaves 90 stars.
            Assert.Equal(2 * (2 << ((2 + 4) % 5)), player.Tile(2, 2));
            Assert.Equal(90, ResourceManager.Instance.Stars);
            var above = player.Tile(3, 3);
            // The hammer removes (3,2) and the tile from (3,3) falls in. X2's use raised every
            // cost by 5, so the hammer's 20 leaves 70, and two uses put the shuffle at 20 + 5 + 5
            // = 30.
            player.Do("tap PowerUpHammerButton", "drag 3,2", "wait 2");
            Assert.Equal(above, player.Tile(3, 2));
            Assert.Equal(70, ResourceManager.Instance.Stars);
            Assert.Equal(30, ResourceManager.Instance.ShufflePowerUp.Cost);
        }

        [Fact]
        public void UndoGoesBackABoardAndCountsItsSteps()
        {
            var player = Game.Launched();
            player.SetTile(0, 0, 2);
            player.SetTile(0, 1, 2);
            player.Do("drag 0,0 0,1", "wait 3");
            // The merge was saved, so GridValues_1 holds the board from before it.
            var before = ResourceManager.Instance.GridValues_1;
            player.Do("tap UndoButton", "wait 2");
            // Undo spends one of its 3 steps and restores the earlier board on screen and as
            // GridValues_0.
            Assert.Equal(2, ResourceManager.Instance.Undo.Count);
            Assert.Equal(before["Desk4_4"], player.Tile(4, 4));
            Assert.Equal(before, ResourceManager.Instance.GridValues_0);
        }

        [Fact]
        public void EachOpeningOfTheRandomSkinPanelTakesHundredStarsAndUnlocksOneSkin()
        {
            var player = Game.Launched(250);
            player.Do("key Escape", "wait 1", "tap PauseMenuButton", "wait 1", "tap MenuSkinsDialogButton", "wait 2");
            // Escape pauses, and the pause menu leads to the skins dialog; each random opening
            // costs 100 stars, so 250 falls to 150, then to 50.
            player.Do("tap ShopPanelOpenRandomButton", "wait 3");
            Assert.Equal(150, ResourceManager.Instance.Stars);
            player.Do("tap RandomSkinGetButton", "wait 2", "tap ShopPanelOpenRandomButton", "wait 3");
            Assert.Equal(50, ResourceManager.Instance.Stars);
            // After two openings, exactly three of the Skin_ keys for ids 0 to 8 must be 1.
            Assert.Equal(3, Enumerable.Range(0, 9).Count(id => PlayerPrefs.GetInt("Skin_" + id) == 1));
        }
    }
}
