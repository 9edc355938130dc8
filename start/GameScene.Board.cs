/*
 * Builds the playing board and the tutorial in code. BuildBoard first makes the tile, line, round,
 * star and item-animation prefabs. It then builds the board object, whose Grid, GridInput,
 * GridMatch and GridSpawner share one GameObject, followed by its GridAnimations and the
 * HelpSystem. The prefabs must exist before Board and Animations run, because those methods wire
 * them into the new components. BuildTutorial reuses Board and Animations for each lesson board
 * and fills each lesson's GridTutorial from a JSON text asset.
 */
using System.Collections.Generic;
using Assets.Scripts.Synonia;
using Assets.Scripts.Synonia.Data;
using Assets.Scripts.Synonia.Grid;
using UnityEngine;
using GridBoard = Assets.Scripts.Synonia.Grid.Grid;

namespace Lines2K.Start
{
    /// <summary>
    /// The board (five columns, five rows), its prefabs, the animations, the hint system and the
    /// tutorial lessons.
    /// </summary>
    public partial class GameScene
    {
        /// <summary>
        /// Passed to Grid as _sizeVector2 (5, 5); lesson boards use the same size.
        /// </summary>
        public const int Columns = 5;
        public const int Rows = 5;

        public GridBoard Grid;
        public GridInput GridInput;
        public GridMatch GridMatch;
        public GridAnimations GridAnimations;
        public HelpSystem HelpSystem;
        public TutorialManager Tutorial;
        public readonly List<GridTutorial> Lessons = new List<GridTutorial>();
        public GameObject TutorialUIObject;

        private GameObject _tilePrefab;
        private GameObject _linePrefab;
        private GameObject _roundPrefab;
        private GameObject _starPrefab;
        private GameObject _animationCopy;
        /// <summary>
        /// Every GridAnimations made here: the main board's and one for each lesson.
        /// </summary>
        private readonly List<GridAnimations> _animations = new List<GridAnimations>();

        private void BuildBoard()
        {
            // Prefab order matters: Board reads _tilePrefab and _linePrefab, and Animations reads
            // _starPrefab, _roundPrefab and _animationCopy.
            _tilePrefab = Prefab(Tile());
            _linePrefab = Prefab(Obj("Line", null));
            _linePrefab.AddComponent<LineRenderer>();
            _roundPrefab = Prefab(Obj("RoundCopy", null));
            _roundPrefab.AddComponent<SpriteRenderer>();
            _starPrefab = Prefab(Obj("StarFly", null));
            _starPrefab.AddComponent<SpriteRenderer>();

            _animationCopy = Prefab(Obj("ItemAnimation", null));
            var round = Obj("Round", _animationCopy.transform).AddComponent<SpriteRenderer>();
            var number = Obj("Number", _animationCopy.transform).AddComponent<TextMesh>();
            number.gameObject.AddComponent<MeshRenderer>();
            var star = Obj("Star", _animationCopy.transform, false);
            // The copy's round, number and star children are handed to GridItemAnimation by field
            // name.
            Add<GridItemAnimation>(_animationCopy, "_roundGameObject", round.gameObject, "_numberGameObject", number.gameObject, "_starGameObject", star);

            var animations = Obj("GridAnimations", GameplayObject.transform);
            // A pool of 10 animation copies, all cloned from the _animationCopy template.
            Add<GridPool>(animations, "_poolSize", 10, "_gridItemGameObject", _animationCopy);
            var boomParticles = new GameObject[3];
            for (var i = 0; i < boomParticles.Length; i++)
            {
                boomParticles[i] = Obj("Boom" + i, GameplayObject.transform, false);
                var main = boomParticles[i].AddComponent<ParticleSystem>().main;
                // Disable turns each burst's GameObject off once the system stops.
                main.stopAction = ParticleSystemStopAction.Disable;
            }

            // Only the main board gets the three bursts; lesson boards get an empty array.
            Grid = Board("Grid", GameplayObject.transform, boomParticles);
            // Board added GridInput and GridMatch to the same object as Grid, so GetComponent
            // finds them there.
            GridInput = Grid.GetComponent<GridInput>();
            GridMatch = Grid.GetComponent<GridMatch>();
            // The animation component lives on its own object under the gameplay root but points
            // back at the board.
            GridAnimations = Animations(animations, Grid.gameObject);

            HelpSystem = Add<HelpSystem>(Obj("HelpSystem", GameplayObject.transform),
                "_gridGameObject", Grid.gameObject, "_gameManagerGameObject", GameManager.gameObject, "_timeToHelp", 5f);
        }

        /// <summary>
        /// The tile: round, number, star and not-available children, and its collider.
        /// </summary>
        private static GameObject Tile()
        {
            var tile = Obj("GridItem", null);
            var graphic = Obj("Graphic", tile.transform);
            var round = Obj("Round", graphic.transform);
            round.AddComponent<SpriteRenderer>();
            var number = Obj("Number", graphic.transform);
            number.AddComponent<TextMesh>();
            // The TextMesh needs the MeshRenderer beside it to be drawn.
            number.AddComponent<MeshRenderer>();
            var star = Obj("Star", graphic.transform, false);
            star.AddComponent<SpriteRenderer>();
            var notAvailable = Obj("NotAvailable", graphic.transform, false);
            var collider = tile.AddComponent<CircleCollider2D>();
            Add<GridItem>(tile, "_graphicGameObject", graphic, "_roundGameObject", round, "_numberGameObject", number,
                "_starGameObject", star, "_notAvailableGameObject", notAvailable, "circleCollider", collider);
            return tile;
        }

        /// <summary>
        /// A board object: Grid, GridInput, GridMatch and GridSpawner with its items group, line
        /// group and next-number helper.
        /// </summary>
        private GridBoard Board(string name, Transform parent, GameObject[] boomParticles)
        {
            var board = Obj(name, parent);
            var items = Obj("Items", board.transform);
            var lines = Obj("Lines", board.transform);
            lines.AddComponent<LineRenderer>();
            var helper = Obj("GridHelper", board.transform);
            var helperRound = Obj("Round", helper.transform).AddComponent<SpriteRenderer>();
            // The helper's round starts fully transparent (alpha 0).
            helperRound.color = Rgb(1, 1, 1, 0);
            Add<GridItemHelper>(helper, "_defaultScale", 1.2f, "_paddingColor", Rgb(0.1f, 0.1f, 0.1f, 0));

            // GridMatch is created first so it can be passed to Grid as gridMatch, together with
            // the boom bursts and the sound manager.
            var match = Add<GridMatch>(board, "boomParticles", boomParticles, "soundManager", SoundManager);
            board.AddComponent<GridSpawner>();
            // GridInput draws chains into the lines group using the line prefab, reports to the
            // stars system, and has its block-on-convert flag on with a delta of 0.3.
            Add<GridInput>(board, "_linesGroupGameObject", lines, "_gridHelperGameObject", helper,
                "_lineRenderPadding", new Vector3(0, 0, 1), "_gridLineGameObject", _linePrefab,
                "_scoreSystemGameObject", StarsSystemObject, "_blockWhenConvert", true, "_blockWhenConvertDelta", 0.3f, "_gridHelper", true);
            // _gridAnimationsGameObject is not set here; Animations fills it afterwards.
            return Add<GridBoard>(board, "_sizeVector2", new Vector2(Columns, Rows), "_itemsPaddingVector2", new Vector2(0.1f, 0.1f),
                "_gridPaddingVector2", new Vector2(-2.2f, -3f), "_gridItemsGroupGameObject", items, "_gridItemGameObject", _tilePrefab,
                "moveToCenterOnStart", true, "gridMatch", match, "_gameManagerGameObject", GameManager.gameObject,
                "_gameSkinsGameObject", GameSkins.gameObject);
        }

        private GridAnimations Animations(GameObject target, GameObject board)
        {
            var animations = Add<GridAnimations>(target, "_gridGameObject", board, "_gameSkinsGameObject", GameSkins.gameObject,
                "_starGameObject", _starPrefab, "_starUiGameObject", StarsSystemObject, "_griditemAnimationGameObject", _animationCopy,
                "_griditemRoundGameObject", _roundPrefab, "_uiCamera", Camera);
            // Links the board back to the object that holds its animations; for a lesson, the
            // target and the board are the same object.
            Set(board.GetComponent<GridBoard>(), "_gridAnimationsGameObject", target);
            _animations.Add(animations);
            return animations;
        }

        /// <summary>
        /// The tutorial: its lessons, each a board with GridTutorial read from the lesson file,
        /// and its UI with the close button.
        /// </summary>
        private void BuildTutorial()
        {
            var tutorial = Obj("Tutorial", GameplayObject.transform, false);
            var hand = Prefab(Obj("PointingHand", null));
            hand.AddComponent<SpriteRenderer>();
            foreach (var lessonName in new[] { "Lesson1", "Lesson2" })
            {
                // Each lesson is a full board under the Tutorial object, with no boom bursts.
                var lesson = Board(lessonName, tutorial.transform, new GameObject[0]);
                Animations(lesson.gameObject, lesson.gameObject);
                var gridTutorial = Add<GridTutorial>(lesson.gameObject, "_pointingPrefabGameObject", hand);
                // Overwrites the fields just set with the contents of Tutorial/Lesson1 or
                // Tutorial/Lesson2 from Resources; a missing asset makes Resources.Load return
                // null, and reading .text then throws.
                JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Tutorial/" + lessonName).text, gridTutorial);
                Lessons.Add(gridTutorial);
            }

            TutorialUIObject = Screen("TutorialUI", Canvas).gameObject;
            Label("SText Tutorial", TutorialUIObject.transform);
            // The lambda reads Tutorial only when clicked, so the button can be built before
            // Tutorial is assigned below.
            var close = Btn("TutorialCloseButton", TutorialUIObject.transform, () => Tutorial.CloseTutorial());
            // TutorialManager gets the same Lessons list, which by now holds both lessons.
            Tutorial = Add<TutorialManager>(tutorial, "_gameManager", GameManager, "_tutorials", Lessons,
                "_closeButtonGameObject", close.gameObject);
        }
    }
}
