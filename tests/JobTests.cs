using System.Linq;
using Assets.Scripts.Synonia;
using net.priririx.lines2k;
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
            player.Do("wait 4", "drag 0,0 0,1 0,2 0,3", "wait 1");
            Assert.Equal("Lesson2", player.Board.name);
            player.Do("wait 3", "drag 1,0 1,1 1,2 1,3", "wait 3");
            Assert.Equal(GameState.Play, player.Scene.GameManager.GetGameState());
            Assert.Same(player.Scene.Grid, player.Board);
            Assert.True(player.Scene.GameUIObject.activeSelf);
            Assert.Equal(1, ResourceManager.Instance.StartCount);
            Assert.DoesNotContain(player.Board.GridItemsGameObjects.Cast<UnityEngine.GameObject>(), tile => tile == null);
        }
    }
}
