/*
 * A single grid tile that shows a number on a coloured round, plus an optional star, and turns
 * presses and drags into chain selections for the grid. A press starts or extends a chain through
 * the injected input events, or goes to the x2 or hammer power-up when ResourceManager has one
 * armed. Entering another tile while dragging adds a neighbour, fills a straight run of equal
 * tiles along a row or column, or hands the chain back to a tile already in it. The grid and input
 * interfaces must be assigned through the setters before input arrives; Awake finds the skins and
 * the game manager itself.
 */
using Assets.Base;
using Assets.Scripts.Synonia.Data;
using DG.Tweening;
using net.priririx.lines2k;
using System;
using UnityEngine;

namespace Assets.Scripts.Synonia.Grid
{
    public class GridItem : MonoBehaviour
    {
        /// <summary>
        /// True once this tile is pressed or taken into the chain; OnMouseUp and ResetItem clear
        /// it, and GridItemMouseEnter uses it to tell chain members from candidates.
        /// </summary>
        [SerializeField] private bool _drag;
        [SerializeField] private bool _match;

        [SerializeField] private GameObject _graphicGameObject;
        [SerializeField] private GameObject _roundGameObject;
        [SerializeField] private GameObject _numberGameObject;
        [SerializeField] private GameObject _starGameObject;
        [SerializeField] private GameObject _notAvailableGameObject;
        [SerializeField] private CircleCollider2D circleCollider;
        [SerializeField] private GameObject _gameManagerGameObject;
        private bool _star;
        [SerializeField] private int _number;
        /// <summary>
        /// Tiles start matchable; only the IsAvailableToMatch setter changes this, and during the
        /// tutorial it refuses to store false.
        /// </summary>
        private bool isAvailableToMatch = true;
        private bool isAvailableToX2PowerUp = true;
        /// <summary>
        /// True while the Shuffle tweens run; both mouse handlers ignore the tile for that time.
        /// </summary>
        private bool isShuffle = false;
        /// <summary>
        /// Grid coordinates used to index GetGridItemGameObjects as [x, y]; GridMatch treats x as
        /// the column index.
        /// </summary>
        [SerializeField] private IntVector2 _gridPositionIntVector2;

        private IGridEvents _gridEvents;
        private IGridInputEvents _gridInputEvents;
        private IGridSpawnerEvents _gridSpawnerEvents;
        private IGameManagerEvents _gameManagerEvents;
        private IGameSkinsEvents _iGameSkinsEvents;

        public bool IsAvailableToMatch
        {
            get => isAvailableToMatch;
            // In the Tutorial state every assignment stores true, so tutorial tiles can always be
            // matched; this relies on _gameManagerEvents, which Awake fills in.
            set
            {
                if (_gameManagerEvents.GetGameState() != GameState.Tutorial)
                    isAvailableToMatch = value;
                else
                    isAvailableToMatch = true;
            }
        }

        public bool IsAvailableToX2PowerUp => isAvailableToX2PowerUp;

        public GameObject RoundGameObject
        {
            get { return _roundGameObject; }
        }

        public GameObject StarGameObject
        {
            get { return _starGameObject; }
        }

        public GameObject NumberGameObject
        {
            get { return _numberGameObject; }
        }

        /// <summary>
        /// The setter also shows or hides the star object, so the flag and the visual stay in step.
        /// </summary>
        public bool Star
        {
            get { return _star; }
            set
            {
                _star = value;
                if (_star)
                {
                    _starGameObject.SetActive(true);
                }
                else
                {
                    _starGameObject.SetActive(false);
                }
            }
        }

        public int Number
        {
            get { return _number; }
            // Zero marks an empty cell: the number and round are hidden and the collider is
            // disabled, so the cell no longer gets collider-based pointer events. Any other value
            // turns them back on and re-applies font, text, colours and size.
            set
            {
                _number = value;
                if (Number == 0)
                {
                    if (_number == 0)
                    {
                        _numberGameObject.SetActive(false);
                        _roundGameObject.SetActive(false);
                        circleCollider.enabled = false;
                    }
                    return;
                }

                _numberGameObject.SetActive(true);
                _roundGameObject.SetActive(true);
                circleCollider.enabled = true;
                // The font and its material are read from the current skin on every assignment, so
                // a skin change shows up the next time a number is set.
                _numberGameObject.GetComponent<TextMesh>().font = _iGameSkinsEvents.GetFont();
                var meshRenderer = _numberGameObject.GetComponentInChildren<MeshRenderer>();
                meshRenderer.material = _numberGameObject.GetComponent<TextMesh>().font.material;
                _numberGameObject.GetComponent<TextMesh>().text = Helpers.FormatGameNumber(_number);
                _numberGameObject.GetComponent<MeshRenderer>().sortingOrder = 2;
                UpdateCurrentColor();
                // Longer labels shrink to fit: three characters scale to 0.25, four to 0.2 (with z
                // 0.5), and any other length to 0.3. The length is taken from the formatted text,
                // not from the raw number.
                if (_numberGameObject.GetComponent<TextMesh>().text.Length == 3)
                {
                    _numberGameObject.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                }
                else if (_numberGameObject.GetComponent<TextMesh>().text.Length == 4)
                {
                    _numberGameObject.transform.localScale = new Vector3(0.2f, 0.2f, 0.5f);
                }
                else
                {
                    _numberGameObject.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
                }
            }
        }

        public bool Drag
        {
            get { return _drag; }
            set { _drag = value; }
        }

        public void Shuffle(GridSpawner gridSpawner, Action callback = null)
        {
            isShuffle = true;
            // The start position is captured first so the second tween can bring the tile back to
            // it.
            var pos = transform.localPosition;
            // The tile moves to local (0, -2) over 0.4 s. The return tween starts at 0.6 s and
            // ends at 1.0 s, and only then does isShuffle clear and input resume.
            transform.DOLocalMove(new Vector2(0, -2), 0.4f).OnComplete(() =>
            {
                // Values below 32, including an empty 0, are re-rolled to 2, 4 or 8 while the tile
                // is away; 32 and above keep their value.
                if (Number < 32) { Number = gridSpawner.GenerateNextNumber(); }
            });
            transform.DOLocalMove(pos, 0.4f).SetDelay(.6f).OnComplete(() => { isShuffle = false; });
        }

        public IntVector2 GridPositionIntVector2
        {
            get { return _gridPositionIntVector2; }
            set { _gridPositionIntVector2 = value; }
        }

        /// <summary>
        /// The grid, input and spawner interfaces have no lookup of their own and stay null until
        /// assigned; both mouse handlers dereference the grid and input ones.
        /// </summary>
        public IGridEvents GridEvents
        {
            set { _gridEvents = value; }
        }

        public IGridInputEvents GridInputEvents
        {
            set { _gridInputEvents = value; }
        }

        public IGridSpawnerEvents GridSpawnerEvents
        {
            get { return _gridSpawnerEvents; }
            set { _gridSpawnerEvents = value; }
        }

        public IGameManagerEvents GameManagerEvents
        {
            set { _gameManagerEvents = value; }
        }

        public IGameSkinsEvents GameSkinsEvents
        {
            set { _iGameSkinsEvents = value; }
        }

        /// <summary>
        /// Scene lookups let the Number and IsAvailableToMatch setters work before the grid injects
        /// anything; the GameSkinsEvents and GameManagerEvents setters can replace them later.
        /// </summary>
        private void Awake()
        {
            _iGameSkinsEvents = FindObjectOfType<GameSkins>();
            _gameManagerEvents = FindObjectOfType<GameManager>();
        }

        private void Start()
        {
            // Passing the current flag back through the setter makes the star object's visibility
            // match whatever _star holds at start.
            Star = Star;
        }

        /// <summary>
        /// Returns the tile to an empty, unselected state: number 0 (visuals and collider off), no
        /// star and no drag.
        /// </summary>
        public void ResetItem()
        {
            Number = 0;
            Star = false;
            _drag = false;
        }

        public void OnItemDragStart()
        {
            _drag = true;
        }

        public void GridItemMouseDown()
        {
            // A press counts only in Play or Tutorial, and not during a shuffle or while the grid
            // blocks input. A tile marked unavailable for x2 ignores every press, not only
            // power-up presses.
            if (_gameManagerEvents.GetGameState() != GameState.Play
                && _gameManagerEvents.GetGameState() != GameState.Tutorial)
                return;
            if (isShuffle)
                return;

            if (_gridInputEvents.IsBlockInput() == true)
            {
                return;
            }
            if (!isAvailableToX2PowerUp)
            {
                return;
            }
            // The game-over check runs before the press is applied, and only when neither power-up
            // is armed.
            if (!ResourceManager.Instance.X2PowerUp.IsUse && !ResourceManager.Instance.HammerPowerUp.IsUse)
                _gridEvents.CheckGameOverAfterClick();
            // If both power-ups are armed, x2 takes the press; the tile only forwards itself to
            // the input events.
            if (ResourceManager.Instance.X2PowerUp.IsUse)
            {
                X2PowerUp();
            }
            else if (ResourceManager.Instance.HammerPowerUp.IsUse)
            {
                HammerPowerUp();
            }
            else
            {
                // _drag is set even when the tile is not matchable, so a later enter on this tile
                // goes down the chain-member path and stops there.
                _drag = true;
                if (IsAvailableToMatch == true)
                {
                    GameObject lastTakenItem = _gridInputEvents.LastTakenItemOrNull();
                    // An empty chain starts with this tile. Otherwise the tile joins only if it is
                    // a grid neighbour of the last taken tile and carries the same number.
                    if (lastTakenItem == null)
                    {
                        _gridInputEvents.TakeItem(gameObject);
                    }
                    else
                    {
                        if (CheckNeighborhood(lastTakenItem))
                        {
                            if (CheckSimilar(lastTakenItem))
                            {
                                _gridInputEvents.TakeItem(gameObject);
                            }
                        }
                    }
                }
            }
        }

        private void X2PowerUp()
        {
            _gridInputEvents.X2PowerUp(this);
        }

        private void HammerPowerUp()
        {
            _gridInputEvents.HammerPowerUp(this);
        }

        /// <summary>
        /// Extends the chain, or rewinds it, as the pointer moves over tiles. It uses the same
        /// gating as a press, apart from the x2 availability flag.
        /// </summary>
        public void GridItemMouseEnter()
        {
            if (_gameManagerEvents.GetGameState() != GameState.Play
                && _gameManagerEvents.GetGameState() != GameState.Tutorial)
                return;
            if (isShuffle)
                return;

            if (_gridInputEvents.IsBlockInput() == true)
            {
                return;
            }

            // Entering a tile already in the chain passes that tile to PlaceAllItemsTo. The method
            // then stops at the next check, because _drag is true.
            if (_gridInputEvents.TakenItemsSize() != 0)
            {
                if (_drag == true)
                {
                    _gridInputEvents.PlaceAllItemsTo(gameObject);
                }
            }

            if (_drag == true)
            {
                return;
            }

            GameObject lastTakenItem = _gridInputEvents.LastTakenItemOrNull();
            GameObject firstTakenItem = _gridInputEvents.FirstTakenGameObject();

            // Unity's bool conversion treats a destroyed object as false, so a stale last item
            // ends the extension here.
            if (lastTakenItem)
            {
                // A neighbour joins when it matches the first taken tile; in a chain of equal
                // numbers this is the same as matching the last tile.
                if (CheckNeighborhood(lastTakenItem))
                {
                    if (CheckSimilar(firstTakenItem) && _gridInputEvents.TakenItemsSize() != 0 && _drag == false)
                    {
                        TakeItem();
                    }
                }
                else if (CheckSimilar(lastTakenItem))
                {
                    // A tile that is not a neighbour but matches the last one fills the gap when
                    // both share a column or a row. Each branch first checks every cell from the
                    // last taken tile to this one, then takes the cells after the last one.
                    // Example: last at (2,1) and this at (2,4) checks y 1 to 4, then takes y 2, 3
                    // and 4.
                    if (lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.x ==
                        GridPositionIntVector2.x
                        && lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.y < GridPositionIntVector2
                            .y)
                    {
                        for (int i = lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.y;
                            i <= GridPositionIntVector2.y;
                            i++)
                        {
                            if (!CheckSimilar(_gridEvents.GetGridItemGameObjects()[GridPositionIntVector2.x, i],
                                firstTakenItem))
                            {
                                // One unequal or unmatchable cell in the run cancels the whole
                                // extension before any tile is taken.
                                return;
                            }

                            // A cell already in the chain, other than the last taken tile, means
                            // the run crosses the chain, so the run is refused.
                            if (_gridEvents.GetGridItemGameObjects()[GridPositionIntVector2.x, i]
                                    .GetComponent<GridItem>().Drag == true
                                && _gridEvents.GetGridItemGameObjects()[GridPositionIntVector2.x, i] !=
                                lastTakenItem)
                            {
                                return;
                            }
                        }

                        // Starts one past the last taken tile, which is already in the chain.
                        for (int i = lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.y + 1;
                            i <= GridPositionIntVector2.y;
                            i++)
                        {
                            TakeItemIfSimilar(_gridEvents.GetGridItemGameObjects()[GridPositionIntVector2.x, i],
                                firstTakenItem);
                        }
                    }


                    // Same column with a smaller y: the walk runs y downward from the last taken
                    // tile.
                    if (lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.x ==
                        GridPositionIntVector2.x
                        && lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.y > GridPositionIntVector2
                            .y)
                    {
                        for (int i = lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.y;
                            i >= GridPositionIntVector2.y;
                            i--)
                        {
                            if (!CheckSimilar(_gridEvents.GetGridItemGameObjects()[GridPositionIntVector2.x, i],
                                firstTakenItem))
                            {
                                return;
                            }

                            if (_gridEvents.GetGridItemGameObjects()[GridPositionIntVector2.x, i]
                                    .GetComponent<GridItem>().Drag == true
                                && _gridEvents.GetGridItemGameObjects()[GridPositionIntVector2.x, i] !=
                                lastTakenItem)
                            {
                                return;
                            }
                        }

                        for (int i = lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.y - 1;
                            i >= GridPositionIntVector2.y;
                            i--)
                        {
                            TakeItemIfSimilar(_gridEvents.GetGridItemGameObjects()[GridPositionIntVector2.x, i],
                                firstTakenItem);
                        }
                    }


                    // Same row with a smaller x: the walk runs x downward.
                    if (lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.y ==
                        GridPositionIntVector2.y
                        && lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.x > GridPositionIntVector2
                            .x)
                    {
                        for (int i = lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.x;
                            i >= GridPositionIntVector2.x;
                            i--)
                        {
                            if (!CheckSimilar(_gridEvents.GetGridItemGameObjects()[i, GridPositionIntVector2.y],
                                firstTakenItem))
                            {
                                return;
                            }

                            if (_gridEvents.GetGridItemGameObjects()[i, GridPositionIntVector2.y]
                                    .GetComponent<GridItem>().Drag == true
                                && _gridEvents.GetGridItemGameObjects()[i, GridPositionIntVector2.y] !=
                                lastTakenItem)
                            {
                                return;
                            }
                        }

                        for (int i = lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.x - 1;
                            i >= GridPositionIntVector2.x;
                            i--)
                        {
                            TakeItemIfSimilar(_gridEvents.GetGridItemGameObjects()[i, GridPositionIntVector2.y],
                                firstTakenItem);
                        }
                    }


                    // Same row with a larger x: the walk runs x upward.
                    if (lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.y ==
                        GridPositionIntVector2.y
                        && lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.x < GridPositionIntVector2
                            .x)
                    {
                        for (int i = lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.x;
                            i <= GridPositionIntVector2.x;
                            i++)
                        {
                            if (!CheckSimilar(_gridEvents.GetGridItemGameObjects()[i, GridPositionIntVector2.y],
                                firstTakenItem))
                            {
                                return;
                            }

                            if (_gridEvents.GetGridItemGameObjects()[i, GridPositionIntVector2.y]
                                    .GetComponent<GridItem>().Drag == true
                                && _gridEvents.GetGridItemGameObjects()[i, GridPositionIntVector2.y] !=
                                lastTakenItem)
                            {
                                return;
                            }
                        }

                        for (int i = lastTakenItem.GetComponent<GridItem>().GridPositionIntVector2.x + 1;
                            i <= GridPositionIntVector2.x;
                            i++)
                        {
                            TakeItemIfSimilar(_gridEvents.GetGridItemGameObjects()[i, GridPositionIntVector2.y],
                                firstTakenItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the tile to the chain and marks it dragged only when it is matchable; otherwise
        /// nothing changes.
        /// </summary>
        public void TakeItem()
        {
            if (IsAvailableToMatch == true)
            {
                _gridInputEvents.TakeItem(gameObject);
                _drag = true;
            }
        }

        /// <summary>
        /// Takes the first tile when its number equals the second's and both are matchable; the
        /// return value reports whether that test passed.
        /// </summary>
        public bool TakeItemIfSimilar(GameObject gridItemGameObject, GameObject gridItemGameObjectSimilar)
        {
            if (CheckSimilar(gridItemGameObject, gridItemGameObjectSimilar) == true)
            {
                gridItemGameObject.GetComponent<GridItem>().TakeItem();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts only orthogonal grid neighbours, and never diagonal ones. An object at the same
        /// world position, or one without a GridItem, gives false.
        /// </summary>
        private bool CheckNeighborhood(GameObject gridItemGameObject)
        {
            GridItem gridItem = gridItemGameObject.GetComponent<GridItem>();
            if (gameObject.transform.position == gridItemGameObject.transform.position)
            {
                return false;
            }

            // Tiles closer than 4 world units to this one never count either.
            if (Vector2.Distance(transform.position, gridItemGameObject.transform.position) < 4)
            {
                return false;
            }

            if (gridItem)
            {
                // Example: (3,4) passes against (3,5) or (2,4), but fails against (2,5) because
                // both coordinates differ.
                if (Mathf.Abs(gridItem.GridPositionIntVector2.x - GridPositionIntVector2.x) == 0 &&
                    Mathf.Abs(gridItem.GridPositionIntVector2.y - GridPositionIntVector2.y) <= 1 ||
                    Mathf.Abs(gridItem.GridPositionIntVector2.x - GridPositionIntVector2.x) <= 1 &&
                    Mathf.Abs(gridItem.GridPositionIntVector2.y - GridPositionIntVector2.y) <= 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares this tile with another: both numbers must be equal and both tiles matchable.
        /// Two empty tiles (Number 0) also pass.
        /// </summary>
        private bool CheckSimilar(GameObject gridItemGameObject)
        {
            GridItem gridItem = gridItemGameObject.GetComponent<GridItem>();
            if (gridItem.Number == Number &&
                gridItem.IsAvailableToMatch == true && IsAvailableToMatch == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the same test between two given tiles, with this one not involved; runs use it to
        /// compare each cell with the first taken tile.
        /// </summary>
        private bool CheckSimilar(GameObject gridItemGameObject, GameObject gridItemGameObjectSimilar)
        {
            GridItem gridItem = gridItemGameObject.GetComponent<GridItem>();
            GridItem gridItemSimilar = gridItemGameObjectSimilar.GetComponent<GridItem>();
            if (gridItem.Number == gridItemSimilar.Number &&
                gridItem.IsAvailableToMatch == true && gridItemSimilar.IsAvailableToMatch == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The overlay is shown while the tile is unavailable, and a false value also makes
        /// GridItemMouseDown ignore the tile.
        /// </summary>
        public void SetAvailableToX2PowerUp(bool isAvailable)
        {
            isAvailableToX2PowerUp = isAvailable;
            _notAvailableGameObject.SetActive(!isAvailable);
        }

        /// <summary>
        /// Clearing the flag on release ends this tile's chain-member status as far as
        /// GridItemMouseEnter is concerned.
        /// </summary>
        private void OnMouseUp()
        {
            _drag = false;
        }

        public void GenerateRandomRoundColor()
        {
        }

        /// <summary>
        /// The text takes the skin's background colour for the number, and the round takes the
        /// number colour and the skin's current sprite. The Number setter calls this after setting
        /// the text.
        /// </summary>
        private void UpdateCurrentColor()
        {
            _numberGameObject.GetComponent<TextMesh>().color =
                _iGameSkinsEvents.GetBackgroundColorForNumber(Number);
            _roundGameObject.GetComponent<SpriteRenderer>().color =
                _iGameSkinsEvents.GetColorForNumber(Number);
            _roundGameObject.GetComponent<SpriteRenderer>().sprite = _iGameSkinsEvents.GetItemSprite();
        }

        /// <summary>
        /// GridMatch uses this colour for the particle burst when a new maximum appears.
        /// </summary>
        public Color GetColor()
        {
            return _iGameSkinsEvents.GetColorForNumber(Number);
        }

        /// <summary>
        /// Empties the tile through the Number setter, which hides its visuals and disables its
        /// collider.
        /// </summary>
        public void RemoveItem(GameObject moveToGameObject)
        {
            Number = 0;
        }

        /// <summary>
        /// Lets the grid convert this tile at its current number.
        /// </summary>
        public void ConvertToNext()
        {
            _gridEvents.ConvertItem(gameObject);
        }

        public void ConvertToNext(int number)
        {
            // The number is set before ConvertItem is called, so the grid sees the new value.
            Number = number;
            _gridEvents.ConvertItem(gameObject);
        }
    }
}
