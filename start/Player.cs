using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts.Synonia.Grid;
using net.priririx.lines2k;
using UnityEngine;
using UnityEngine.UI;
using GridBoard = Assets.Scripts.Synonia.Grid.Grid;

namespace Lines2K.Start
{
    /// <summary>
    /// The player's side of the host: runs Unity's player loop frame by frame and turns each typed
    /// command into the input that the scene would get.
    /// </summary>
    public class Player
    {
        public const float FrameTime = 0.02f;

        public readonly GameScene Scene;

        public Player(GameScene scene)
        {
            Scene = scene;
        }

        public void Frame()
        {
            PlayerLoop.RunFrame(FrameTime);
        }

        /// <summary>
        /// Runs one typed command; returns what it shows (empty for most commands).
        /// </summary>
        public string Run(string line)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return string.Empty;
            var output = string.Empty;
            switch (words[0])
            {
                case "show":
                    output = Show();
                    break;
                case "tap":
                    output = Tap(words.Length > 1 ? words[1] : string.Empty);
                    break;
                case "drag":
                    return Drag(words.Skip(1).ToArray());
                case "key":
                    Input.SimulateKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    break;
                case "wait":
                    var frames = (int)Math.Ceiling(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime);
                    for (var i = 1; i < frames; i++) Frame();
                    break;
                case "pause":
                    PlayerLoop.SetApplicationPause(true);
                    break;
                case "resume":
                    PlayerLoop.SetApplicationPause(false);
                    break;
                default:
                    output = "Unknown command: " + words[0];
                    break;
            }
            Frame();
            return output;
        }

        /// <summary>
        /// The board that takes input now: the running tutorial lesson, else the game's board.
        /// </summary>
        public GridBoard Board
        {
            get
            {
                var lesson = Scene.Lessons.FirstOrDefault(l => l.gameObject.activeInHierarchy);
                return lesson != null ? lesson.GetComponent<GridBoard>() : Scene.Grid;
            }
        }

        /// <summary>
        /// A tap is also a touch: pointer 0 is down in the frame of the click and up in the next.
        /// </summary>
        private string Tap(string name)
        {
            var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.interactable);
            if (button == null) return "No button " + name + " to tap";
            var clicked = true;
            Input.SimulateMouseButton(0, true);
            Deliver(() => clicked = button.SimulateClick());
            Frame();
            Input.SimulateMouseButton(0, false);
            return clicked ? string.Empty : "No button " + name + " to tap";
        }

        /// <summary>
        /// Runs a click or pointer handler; as Unity's event system does, an exception that it
        /// throws is logged and the game goes on.
        /// </summary>
        private static void Deliver(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Presses on the first cell, moves over the others in order and releases, delivering the
        /// tiles' pointer handlers as the scene's pointer events do, a frame each.
        /// </summary>
        private string Drag(string[] cells)
        {
            var tiles = Board.GridItemsGameObjects;
            GameObject first = null;
            foreach (var cell in cells)
            {
                var xy = cell.Split(',');
                int x = int.Parse(xy[0]), y = int.Parse(xy[1]);
                var tile = x >= 0 && y >= 0 && x < tiles.GetLength(0) && y < tiles.GetLength(1) ? tiles[x, y] : null;
                // As in Unity, pointer events reach only an active tile whose collider is on.
                if (tile == null || !tile.activeInHierarchy || !tile.GetComponent<CircleCollider2D>().enabled)
                {
                    Frame();
                    return "No tile at " + cell;
                }
                Input.SimulateMousePosition(tile.transform.position);
                if (first == null)
                {
                    first = tile;
                    Input.SimulateMouseButton(0, true);
                    Deliver(tile.GetComponent<GridItem>().GridItemMouseDown);
                }
                else
                {
                    Deliver(tile.GetComponent<GridItem>().GridItemMouseEnter);
                }
                Frame();
            }
            Input.SimulateMouseButton(0, false);
            if (first != null) first.SendMessage("OnMouseUp");
            Frame();
            return string.Empty;
        }

        public string Show()
        {
            var rm = ResourceManager.Instance;
            var text = new StringBuilder();
            text.AppendLine("State: " + Scene.GameManager.GetGameState());
            text.AppendLine("Score: " + rm.CurrentScore + "  Best: " + rm.BestScore + "  Stars: " + rm.Stars
                + "  Undo: " + (rm.Undo.IsUseCountdown ? "refill in " + rm.Undo.PrintTime : rm.Undo.Count + " steps"));
            text.AppendLine("Power-ups: x2 " + rm.X2PowerUp.Cost + (rm.X2PowerUp.IsUse ? " (armed)" : "")
                + "  hammer " + rm.HammerPowerUp.Cost + (rm.HammerPowerUp.IsUse ? " (armed)" : "")
                + "  shuffle " + rm.ShufflePowerUp.Cost);
            var tiles = Board.GridItemsGameObjects;
            text.AppendLine("Board" + (Board == Scene.Grid ? ":" : " (" + Board.name + "):"));
            for (var y = tiles.GetLength(1) - 1; y >= 0; y--)
            {
                for (var x = 0; x < tiles.GetLength(0); x++)
                {
                    var item = tiles[x, y] != null ? tiles[x, y].GetComponent<GridItem>() : null;
                    var cell = item == null || item.Number == 0 ? "." : item.Number + (item.Star ? "*" : "") + (Pulsing(item.transform) ? "~" : "");
                    text.Append(cell.PadLeft(6));
                }
                text.AppendLine();
            }
            foreach (var screen in Scene.Screens.Where(s => s.activeInHierarchy))
            {
                var texts = screen.GetComponentsInChildren<Text>(false)
                    .Where(t => !string.IsNullOrEmpty(t.text) && Nearest(t.transform) == screen)
                    .Select(t => t.text);
                text.AppendLine("[" + screen.name + "] " + string.Join(" | ", texts));
            }
            var hand = Board.transform.Find("PointingHand(Clone)");
            if (Board != Scene.Grid && hand != null && hand.gameObject.activeInHierarchy)
                text.AppendLine("Hand: " + NearestCell(tiles, hand.position));
            var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.interactable).Select(b => b.name + (PulsingOnScreen(b.transform) ? "~" : ""));
            text.Append("Buttons: " + string.Join(", ", buttons));
            return text.ToString();
        }

        /// <summary>
        /// A tile or button whose scale is off 1 at this moment, as a hint or a pulse makes it.
        /// </summary>
        private static bool Pulsing(Transform transform)
        {
            return transform.localScale != Vector3.one;
        }

        /// <summary>
        /// A button whose scale on screen is off 1: its own scale or that of a parent, as the undo hint pulses its step panel.
        /// </summary>
        private static bool PulsingOnScreen(Transform transform)
        {
            for (; transform != null; transform = transform.parent)
                if (Pulsing(transform)) return true;
            return false;
        }

        private static string NearestCell(GameObject[,] tiles, Vector3 position)
        {
            var nearest = string.Empty;
            var distance = float.MaxValue;
            for (var x = 0; x < tiles.GetLength(0); x++)
                for (var y = 0; y < tiles.GetLength(1); y++)
                {
                    if (tiles[x, y] == null) continue;
                    var d = Vector2.Distance(tiles[x, y].transform.position, position);
                    if (d >= distance) continue;
                    distance = d;
                    nearest = x + "," + y;
                }
            return nearest;
        }

        private GameObject Nearest(Transform transform)
        {
            while (transform != null && !Scene.Screens.Contains(transform.gameObject))
                transform = transform.parent;
            return transform != null ? transform.gameObject : null;
        }
    }
}
