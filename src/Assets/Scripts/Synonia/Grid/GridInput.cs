/*
 * Tracks the chain of grid items the player drags through, draws it, and hands it over as a merge
 * when the drag ends. TakeItem appends items and draws a segment from the previous item.
 * PlaceAllItemsTo trims the chain back to a revisited item, or commits it when a chain of four or
 * more is closed on its first item. Update draws a trail from the last item to the pointer,
 * recomputes the merge value when the chain length changes, and commits on mouse release or
 * Escape/Menu. PlaceAllItems passes the chain, merge value and a target index to
 * GridMatch.CheckMatch, then clears the chain and its lines and fires the end event. The taken
 * list and the _blockInput flag, which gates only TakeItem, are the state these methods share.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Synonia.Data;
using DG.Tweening;
using net.priririx.lines2k;
using UnityEngine;

/// <summary>
/// Отвечает за ввод мыши
/// </summary>
namespace Assets.Scripts.Synonia.Grid
{
    public class GridInput : MonoBehaviour, IGridInputEvents
    {
        /// <summary>
        /// Ordered chain of taken items: index 0 is where the drag started and the last entry is
        /// the newest item.
        /// </summary>
        [SerializeField] private List<GameObject> _takenGameObjectsList = new List<GameObject>();

        /// <summary>
        /// Its own LineRenderer draws the pointer trail, and its children are the pooled segment
        /// lines between taken items.
        /// </summary>
        [SerializeField] private GameObject _linesGroupGameObject;

        [SerializeField] private GameObject _gridHelperGameObject;
        /// <summary>
        /// Only the z component is used, as the depth for the trail and for segments when the skin
        /// puts lines under items.
        /// </summary>
        [SerializeField] private Vector3 _lineRenderPadding;

        [SerializeField] private GameObject _gridLineGameObject;

        /// <summary>
        /// Merged value for the current chain. Update and PlaceAllItems both recompute it
        /// whenever the chain changes.
        /// </summary>
        [SerializeField] private int _nextNumber;
        [SerializeField] private GameObject _scoreSystemGameObject;
        [SerializeField] private GameObject _dialogsPanelGameObject;
        /// <summary>
        /// When set, every PlaceAllItems call with a non-empty chain blocks TakeItem for
        /// _blockWhenConvertDelta seconds.
        /// </summary>
        [SerializeField]
        private bool _blockWhenConvert;

        [SerializeField] private float _blockWhenConvertDelta;

        /// <summary>
        /// Read by TakeItem only, so a blocked drag still ends and commits normally.
        /// </summary>
        private bool _blockInput;

        
        [SerializeField] private bool _gridHelper;
	    private GameObject _lastTakenGameObject;

	    /// <summary>
	    /// Chain length when Update last recomputed the merge value; a mismatch with the current
	    /// count triggers a new computation.
	    /// </summary>
	    private int _lastTakenItemsCount;
        private SoundManager _soundManager;
        private GameSkins _gameSkins;

        public int NextNumber { get { return _nextNumber; } }

        public event OnStartTakingItems startTakeItem;
        public event OnEndTakingItems endTakeItem;
        public event OnTakeItemEvent takeItem;
        public event OnPlaceItemEvent placeItem;
        public event OnChangeNextItemEvent ChangeNextItemEvent;

        // Use this for initialization
        void Start () {
            // TakeItem, PlaceItem and GenerateLine use these lookups, so they rely on Start having
            // run first.
            _soundManager = FindObjectOfType<SoundManager>();
            _gameSkins = FindObjectOfType<GameSkins>();
        }

	    /// <summary>
	    /// Blocks for 0.2 seconds per unit; for example, 4 gives 0.8 seconds. Each call schedules
	    /// its own reset, and whichever reset runs first clears the flag.
	    /// </summary>
	    public void BlockInputTo (int maximumYDelta)
	    {
		    Debug.Log("Input block to: " + 0.2f*maximumYDelta + " second");
            _blockInput = true;
	        DOVirtual.DelayedCall(0.2f*maximumYDelta, () => _blockInput = false);
        }

	    public int TakenItemsSize()
	    {
	        return _takenGameObjectsList.Count;
	    }

	    public GameObject LastTakenItemOrNull()
	    {
	        if (_takenGameObjectsList.Count >= 1)
	        {
	            return _takenGameObjectsList[_takenGameObjectsList.Count - 1];
	        }
	        else return null;
	    }
	    public GameObject FirstTakenGameObject()
	    {
	        if (_takenGameObjectsList.Count != 0)
	        {
	            return _takenGameObjectsList[0];
	        }
	        else return null;
	    }

        /// <summary>
        /// Returns the live list itself, so changes a caller makes alter the chain.
        /// </summary>
        public List<GameObject> GetTakenGameObjects()
        {
            return _takenGameObjectsList;
        }

	    public bool IsBlockInput()
	    {
	        return _blockInput;
	    }

        public GameObject PenultimateTakenItemOrNull()
        {
            if (_takenGameObjectsList.Count >= 2)
            {
                return _takenGameObjectsList[_takenGameObjectsList.Count - 2];
            }
            else return null;
        }
        

	    /// <summary>
	    /// Handles the pointer returning to an item that is already in the chain.
	    /// </summary>
	    public void PlaceAllItemsTo(GameObject gridGameObject)
	    {
	        // IndexOf gives -1 for an item not in the chain, and the loop below then removes every
	        // item.
	        int index = _takenGameObjectsList.IndexOf(gridGameObject);
	        int lenght = _takenGameObjectsList.Count;
            // A target at index 0 in a chain of at least four items whose last item sits in the
            // same row or column within one cell is treated as a closed loop. It is committed with
            // target index 0.
            if (lenght >= 4 && index == 0)
            {
                GridItem lastTaken = _takenGameObjectsList[_takenGameObjectsList.Count - 1].GetComponent<GridItem>();
                GridItem current = gridGameObject.GetComponent<GridItem>();
                if (Mathf.Abs(lastTaken.GridPositionIntVector2.x - current.GridPositionIntVector2.x) <= 1 && Mathf.Abs(lastTaken.GridPositionIntVector2.y - current.GridPositionIntVector2.y) == 0
                    || Mathf.Abs(lastTaken.GridPositionIntVector2.x - current.GridPositionIntVector2.x) == 0 && Mathf.Abs(lastTaken.GridPositionIntVector2.y - current.GridPositionIntVector2.y) <= 1)
                {
                    PlaceAllItems(false);
                    return;
                }
            }
	        // Pops items from the end down to just after the revisited item, firing a place event
	        // for each. Each item is popped before its removal, so PlaceItem's Count-1 equals that
	        // item's index.
	        for (int i = lenght-1; i > index; i--)
	        {
	            PlaceItem(_takenGameObjectsList[i], true);
                _takenGameObjectsList.RemoveAt(i);
            }
            // Segments are rebuilt from scratch rather than removed one by one.
            ClearGridLinesGroup();
            GenerateGridLines();
	    }



	    public void TakeItem(GameObject gridGameObject)
	    {
		    if (!_blockInput)
		    {
                // The checks use Unity's object truth test, so a destroyed last item also counts
                // as empty and restarts the chain.
                if (!LastTakenItemOrNull())
                {
                    OnStartTakeItem(gridGameObject);
                }
                if (LastTakenItemOrNull())
                {
                    // The segment is drawn before Add because LastTakenItemOrNull must still
                    // return the previous item here.
                    GenerateLine(LastTakenItemOrNull(), gridGameObject);
                }
                _takenGameObjectsList.Add(gridGameObject);
                OnTakeItem(gridGameObject, _takenGameObjectsList.Count);

                _soundManager.PlayTakeItemSound(_takenGameObjectsList.Count);
                // The trail always takes the new item's sprite material and its skin line colour,
                // regardless of IsCustomLineColor.
                _linesGroupGameObject.GetComponent<LineRenderer>().material = gridGameObject.GetComponent<GridItem>().RoundGameObject.GetComponent<SpriteRenderer>().material;
                Color lineColor = _gameSkins.GetLineColorForNumber(gridGameObject.GetComponent<GridItem>().Number);
                _linesGroupGameObject.GetComponent<LineRenderer>().SetColors(lineColor,lineColor);
            }
	    }

        /// <summary>
        /// Clears the item's Drag flag. With withEvent, it reports Count-1 as the position, which
        /// is correct only while the item is still in the list.
        /// </summary>
        public void PlaceItem(GameObject gridGameObject, bool withEvent)
        {
            gridGameObject.GetComponent<GridItem>().Drag = false;
            if (withEvent)
            {
                _soundManager.PlayTakeItemSound(_takenGameObjectsList.Count-1);
                OnPlaceItem(gridGameObject, _takenGameObjectsList.Count-1);
            }
            
        }

        /// <summary>
        /// Draws one segment per adjacent pair: a chain of n items gets n-1 lines.
        /// </summary>
        private void GenerateGridLines()
        {
            if (_takenGameObjectsList.Count >= 2)
            {
                for (int i = 1; i < _takenGameObjectsList.Count; i++)
                {
                    GenerateLine(_takenGameObjectsList[i - 1], _takenGameObjectsList[i]);   
                }
            }
        }

	    private void GenerateLine(GameObject firtsGameObject, GameObject secondGameObject)
	    {
	        if (!firtsGameObject || !secondGameObject)
	        {
	            Debug.LogWarning("One of parameters in null");
                return;
	        }

            // Segments come from the TrashMan pool and go back to it in ClearGridLinesGroup.
            GameObject line = TrashMan.spawn(_gridLineGameObject, Vector3.zero, Quaternion.identity);
	        line.transform.SetParent(_linesGroupGameObject.transform);
	        line.GetComponent<LineRenderer>().SetVertexCount(2);

            // Under-item skins force both endpoints to the padding depth; other skins keep the
            // items' own z.
            if (_gameSkins.GetCurrentSkin().IsLineUnderItem)
            {
                Vector3 newfirstpos = firtsGameObject.transform.position;
                newfirstpos.z = _lineRenderPadding.z;
                Vector3 newsecondpos = secondGameObject.transform.position;
                newsecondpos.z = _lineRenderPadding.z;

                line.GetComponent<LineRenderer>().SetPosition(0, newfirstpos);
                line.GetComponent<LineRenderer>().SetPosition(1, newsecondpos);
            }
            else
            {
                line.GetComponent<LineRenderer>().SetPosition(0, firtsGameObject.transform.position);
                line.GetComponent<LineRenderer>().SetPosition(1, secondGameObject.transform.position);
            }

	        // Custom-colour skins pick the colour for the first item's number. Otherwise the
	        // segment copies that item's sprite material and colour.
	        if (_gameSkins.GetCurrentSkin().IsCustomLineColor)
	        {
	            Color lineColor = _gameSkins.GetLineColorForNumber(firtsGameObject.GetComponent<GridItem>().Number);
	            line.GetComponent<LineRenderer>().SetColors(lineColor,lineColor);
	        }
            else
            {
                line.GetComponent<LineRenderer>().material = firtsGameObject.GetComponent<GridItem>().RoundGameObject.GetComponent<SpriteRenderer>().material;
                line.GetComponent<LineRenderer>().SetColors(firtsGameObject.GetComponent<GridItem>().RoundGameObject.GetComponent<SpriteRenderer>().color, firtsGameObject.GetComponent<GridItem>().RoundGameObject.GetComponent<SpriteRenderer>().color);
            }
	    }

        /// <summary>
        /// Sweeps the whole grid array and skips empty cells, so items marked dragging but no
        /// longer in the chain are reset too, without events.
        /// </summary>
        public void UnDraggAllItems()
        {
            for (int ex = 0; ex < GetComponent<Grid>().GridItemsGameObjects.GetLength(0); ex++)
            {
                for (int ey = 0; ey < GetComponent<Grid>().GridItemsGameObjects.GetLength(1); ey++)
                {
                    if (GetComponent<Grid>().GridItemsGameObjects[ex, ey] != null)
                        if (GetComponent<Grid>().GridItemsGameObjects[ex, ey].GetComponent<GridItem>().Drag)
                        {
                            PlaceItem(GetComponent<Grid>().GridItemsGameObjects[ex, ey],false);
                        }
                }
            }
        }

        void Update()
        {
            if (_takenGameObjectsList.Count == 0)
            {
                _linesGroupGameObject.GetComponent<LineRenderer>().SetVertexCount(0);
            }
            if (_takenGameObjectsList.Count != 0)
            {
                _linesGroupGameObject.GetComponent<LineRenderer>().SetVertexCount(2);

                // Рисует след от пальцев до последнего выбранного элемента
                Vector3 newpos = _takenGameObjectsList[_takenGameObjectsList.Count - 1].transform.position;
                newpos.z = _lineRenderPadding.z;
                _linesGroupGameObject.GetComponent<LineRenderer>().SetPosition(0, newpos);

                // The trail end follows the pointer in world space, using the main camera.
                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                pos.z = _lineRenderPadding.z;
                _linesGroupGameObject.GetComponent<LineRenderer>().SetPosition(1, pos);
            }
            else
            {
                _linesGroupGameObject.GetComponent<LineRenderer>().SetVertexCount(0);
            }

            // Escape and Menu are polled with GetKey, so holding them commits on every frame. The
            // last test catches a chain emptied since the last recompute; PlaceAllItems returns at
            // once on an empty list.
            if (Input.GetMouseButtonUp(0) || Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Menu) || ((_lastTakenItemsCount != _takenGameObjectsList.Count) && _takenGameObjectsList.Count == 0))
            {
                PlaceAllItems(true);

            }

            if (_takenGameObjectsList.Count != 0)
            {
                // The merged value is recomputed only when the chain length changes, not on every
                // frame.
                if (_lastTakenItemsCount != _takenGameObjectsList.Count)
                {
                    // chainSum comes to the first item's Number times the chain length, since each
                    // pass adds index 0 again. For example, with 2 and three items it is 6.
                    int chainSum = _takenGameObjectsList[0].GetComponent<GridItem>().Number;
                    for (int i = 0; i < _takenGameObjectsList.Count - 1; i++)
                    {
                        chainSum += _takenGameObjectsList[0].GetComponent<GridItem>().Number;
                    }
                    int nextItemNumberInt = _takenGameObjectsList[0].GetComponent<GridItem>().Number;
                    // Doubles until the value passes chainSum: 2, 4, 8 stops at 8, so the merge
                    // value is 4. With a first Number of zero the value never passes chainSum.
                    while (nextItemNumberInt <= chainSum)
                    {
                        nextItemNumberInt *= 2;
                    }

                    _nextNumber = nextItemNumberInt / 2;
                    // With first Number 2 and three items, the arguments are 4, 3, 8/2 = 4 and 8.
                    OnChangeNextItem(nextItemNumberInt / 2, _takenGameObjectsList.Count, nextItemNumberInt / _takenGameObjectsList[0].GetComponent<GridItem>().Number, nextItemNumberInt);

                    if (_gridHelper)
                    {
                        // The helper snaps to the first item and then tweens to each new last item
                        // over 0.2 seconds. It shows a value only once the chain has two or more
                        // items.
                        if (_takenGameObjectsList.Count == 1)
                        {
                            _gridHelperGameObject.transform.position = _takenGameObjectsList[_takenGameObjectsList.Count - 1].transform.position;
                        }
                        
                        if (_takenGameObjectsList[_takenGameObjectsList.Count - 1] != _lastTakenGameObject)
                        {
                            _gridHelperGameObject.transform.DOMove(_takenGameObjectsList[_takenGameObjectsList.Count - 1].transform.position, 0.2f);
                        }
                        if (_takenGameObjectsList.Count != 1)
                        {
                            _gridHelperGameObject.GetComponent<GridItemHelper>().SetNextItem(nextItemNumberInt / 2);
                        }
                        else
                        {
                            _gridHelperGameObject.GetComponent<GridItemHelper>().SetNextItem(0);
                        }
                    }

                    // Both are stored only after the helper checks, because those checks compare
                    // against the previous last item.
                    _lastTakenItemsCount = _takenGameObjectsList.Count;
                    _lastTakenGameObject = _takenGameObjectsList[_takenGameObjectsList.Count - 1];
                }
            }
            else
            {
                // Resetting to zero makes the first item of the next chain trigger a recompute.
                _lastTakenItemsCount = 0;
            }
        }

	    private void Convert()
	    {
	    }

        /// <summary>
        /// The last argument picks the index CheckMatch receives: the final item for a normal
        /// release, or 0 for a loop closed through PlaceAllItemsTo.
        /// </summary>
        public void PlaceAllItems(bool last)
	    {
            if (_takenGameObjectsList.Count != 0)
            {
                if ( _gridHelper)
                {
                    _gridHelperGameObject.GetComponent<GridItemHelper>().SetNextItem(0);
                }
                
                _lastTakenGameObject = null;

	            if (_blockWhenConvert)
	            {
	                _blockInput = true;
	                DOVirtual.DelayedCall(_blockWhenConvertDelta, () => _blockInput = false);
	            }
                if (_takenGameObjectsList.Count >= 2)
                {
                    _soundManager.PlaySound("LineDone"); 
                    int lastindex = 0;
                    if (last)
                    {
                        lastindex = _takenGameObjectsList.Count - 1;
                    }
                    // The same computation as in Update is repeated so the committed value matches
                    // the current chain even if no frame ran since the last take.
                    int chainSum = _takenGameObjectsList[0].GetComponent<GridItem>().Number;
                    for (int i = 0; i < _takenGameObjectsList.Count - 1; i++)
                    {
                        chainSum += _takenGameObjectsList[0].GetComponent<GridItem>().Number;
                    }
                    int nextItemNumberInt = _takenGameObjectsList[0].GetComponent<GridItem>().Number;
                    while (nextItemNumberInt <= chainSum)
                    {
                        nextItemNumberInt *= 2;
                    }
                    _nextNumber = nextItemNumberInt / 2;

                    // A single-item chain skips matching entirely and is only released.
                    GetComponent<GridMatch>().CheckMatch(_takenGameObjectsList, NextNumber, lastindex);
                }

	            // The chain is cleared after CheckMatch, so matching sees the full list.
	            _takenGameObjectsList.Clear();
                UnDraggAllItems();   
                ClearGridLinesGroup();
                _linesGroupGameObject.GetComponent<LineRenderer>().SetVertexCount(0);
                // The chain is already empty here, so the end event is raised with null.
                OnEndTakeItem(LastTakenItemOrNull());

	            
            }
	    }

        /// <summary>
        /// Uses the highest row in the chain; for example, a maximum y of 2 gives 5 - 2 = 3, then
        /// BlockInputTo(4), which blocks for 0.8 seconds.
        /// </summary>
        private void BlockInputAfterConvert()
        {
            int maximumY = 0;
            foreach (var item in _takenGameObjectsList)
            {
                if (maximumY < item.GetComponent<GridItem>().GridPositionIntVector2.y)
                {
                    maximumY = item.GetComponent<GridItem>().GridPositionIntVector2.y;
                }
            }
            maximumY = 5 - maximumY;
            BlockInputTo(maximumY + 1);
        }

        private void ClearGridLinesGroup()
        {
            int count = _linesGroupGameObject.transform.childCount;
            // Iterates backwards because each despawn may detach a child and shift the remaining
            // indices.
            for (int i = count - 1; i >= 0; i--)
            {
                TrashMan.despawn(_linesGroupGameObject.transform.GetChild(i).gameObject);
            }
        }


        /// <summary>
        /// Doubles the item through ConvertToNext and lets GridMatch react. The cost is deducted
        /// before any UpCost call, so the player pays the current price; then all three power-up
        /// prices rise.
        /// </summary>
        public void X2PowerUp(GridItem item)
        {
            item.ConvertToNext(item.Number*2);
            GetComponent<GridMatch>().PowerUpConvertToNext(item);
            ResourceManager.Instance.X2PowerUp.IsUse = false;
            ResourceManager.Instance.X2PowerUp.Apply();
            ResourceManager.Instance.Stars -= ResourceManager.Instance.X2PowerUp.Cost;
            ResourceManager.Instance.HammerPowerUp.UpCost();
            ResourceManager.Instance.X2PowerUp.UpCost();
            ResourceManager.Instance.ShufflePowerUp.UpCost();
            GameAnalytics.Instance.TrackPowerUpUse("x2");
        }
        /// <summary>
        /// Removes the item through GridMatch and charges the current hammer cost before all three
        /// prices are raised.
        /// </summary>
        public void HammerPowerUp(GridItem item)
        {
            GetComponent<GridMatch>().PowerUpRemoveItem(item);
            ResourceManager.Instance.HammerPowerUp.IsUse = false;
            ResourceManager.Instance.Stars -= ResourceManager.Instance.HammerPowerUp.Cost;
            ResourceManager.Instance.HammerPowerUp.Apply();
            ResourceManager.Instance.HammerPowerUp.UpCost();
            ResourceManager.Instance.X2PowerUp.UpCost();
            ResourceManager.Instance.ShufflePowerUp.UpCost();
            GameAnalytics.Instance.TrackPowerUpUse("hammer");
        }
        /// <summary>
        /// Shuffles the grid and deducts the current shuffle cost; no prices change here.
        /// </summary>
        public void ShufflePowerUp()
        {
            GetComponent<Grid>().ShuffleElements();
            ResourceManager.Instance.Stars -= ResourceManager.Instance.ShufflePowerUp.Cost;
        }

        #region Events

        public delegate void OnStartTakingItems(GameObject gridItemGameObject);

        public delegate void OnEndTakingItems(GameObject gridItemGameObject);

        public delegate void OnTakeItemEvent(GameObject gridItemGameObject, int count);

        public delegate void OnPlaceItemEvent(GameObject gridItemGameObject, int count);

        public delegate void OnChangeNextItemEvent(int currentNumber, int currentNumberCount, int maxCurrentNumber, int nextitemNumber);

        protected virtual void OnTakeItem(GameObject griditemgameobject, int count)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // subscriber list if a handler unsubscribes in between.
            OnTakeItemEvent handler = takeItem;
            if (handler != null)
                handler(griditemgameobject, count);
        }

        protected virtual void OnPlaceItem(GameObject griditemgameobject, int count)
        {
            OnPlaceItemEvent handler = placeItem;
            if (handler != null)
                handler(griditemgameobject, count);
        }

	    protected virtual void OnChangeNextItem(int currentNumber, 
            int currentNumberCount, int maxCurrentNumber, int nextitemNumber)
	    {
	        OnChangeNextItemEvent handler = ChangeNextItemEvent;
	        if (handler != null) handler(currentNumber, currentNumberCount, 
                maxCurrentNumber, nextitemNumber);
	    }

	    protected virtual void OnStartTakeItem(GameObject griditemgameobject)
	    {
	        OnStartTakingItems handler = startTakeItem;
            if (handler != null) handler(griditemgameobject);
	    }

        protected virtual void OnEndTakeItem(GameObject griditemgameobject)
        {
            OnEndTakingItems handler = endTakeItem;
            if (handler != null)
                handler(griditemgameobject);
        }

        #endregion
    }
}
