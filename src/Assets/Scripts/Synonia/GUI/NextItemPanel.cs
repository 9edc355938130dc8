/*
 * Drives a UI panel that previews the number a held grid item would become and shows progress
 * toward the current number, animating it with DOTween in response to three events from the grid's
 * GridInput component. Start caches components, subscribes to those events and calls EndItemTaken
 * to put the panel in its idle, hidden state. StartItemTaken and EndItemTaken set the shared
 * _itemTaken flag and show or hide the panel. ChangeNextItemEvent fills in the numbers and
 * schedules a delayed progress-line tween that checks the flag before drawing. Two stored tween
 * handles let EndItemTaken cancel or finish pending line animations.
 */
using Assets.Scripts.Synonia.Data;
using DG.Tweening;
using net.priririx.lines2k;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Synonia.GUI
{
    public class NextItemPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject _gridGameObject;
        [SerializeField]
        private GameObject _gameSkinsGameObject;
        [SerializeField]
        private GameObject _gridNextItemGameObject;
        [SerializeField]
        private GameObject _gridCurrentItemGameObject;
        [SerializeField]
        private GameObject _gridNextItemLineGameObject;
        [SerializeField]
        private GameObject _gridCurrentItemLineGameObject;
        [SerializeField]
        private GameObject _nextItemTextGameObject;
        [SerializeField]
        private GameObject _currentItemTextGameObject;
        [SerializeField]
        private GameObject _lineTextGameObject;
        private Text _lineText;
        [SerializeField]
        private Color _defaultGridNextItemGameObjectRoundColor;
        [SerializeField]
        private Color _defaultLineTextColor;
        /// <summary>
        /// Shift applied to the next-item circle when the progress line is shown; Start replaces
        /// the inspector value with the current line's width divided by 1.6.
        /// </summary>
        [SerializeField]
        private float _xPadding;

        private Text _nextItemText;
        private RectTransform _nextItemTextRectTransform;

        private Text _currentItemText;
        private RectTransform _currentItemTextRectTransform;
        private Vector3 _defaultItemPositionVector3;
        private Vector3 _defaultLineTextPositionVector3;
        private float _nextItemPanelStartY;
        /// <summary>
        /// True between startTakeItem and endTakeItem; read by StartDrawCurrentProcentLine and its
        /// completion callback to decide whether the line may stay drawn.
        /// </summary>
        private bool _itemTaken;
        private int _lastCurrentNumber;
        /// <summary>
        /// Handle to the 0.3 s delayed call that starts the line tween, kept so EndItemTaken can
        /// cancel it before it fires.
        /// </summary>
        private Tween _delayDrawCurrentProcentLineTween;
        private Tween _drawCurrentProcentLineToProcentTween;

        // Use this for initialization
        void Start()
        {
            _nextItemText = _nextItemTextGameObject.GetComponent<Text>();

            _nextItemTextRectTransform = _nextItemTextGameObject.GetComponent<RectTransform>();

            _currentItemText = _currentItemTextGameObject.GetComponent<Text>();

            _currentItemTextRectTransform = _currentItemTextGameObject.GetComponent<RectTransform>();

            _lineText = _lineTextGameObject.GetComponent<Text>();

            _xPadding = _gridCurrentItemLineGameObject.GetComponent<RectTransform>().sizeDelta.x / 1.6f;

            _gridGameObject.GetComponent<Grid.GridInput>().ChangeNextItemEvent += ChangeNextItemEvent;
            _gridGameObject.GetComponent<Grid.GridInput>().startTakeItem += StartItemTaken;
            _gridGameObject.GetComponent<Grid.GridInput>().endTakeItem += EndItemTaken;

            // Default positions are captured here so EndItemTaken and ChangeNextItemEvent can
            // animate relative to them instead of to absolute values.
            _nextItemPanelStartY = GetComponent<RectTransform>().anchoredPosition.y;
            _defaultItemPositionVector3 = _gridNextItemGameObject.GetComponent<RectTransform>().anchoredPosition;
            _defaultLineTextPositionVector3 = _lineTextGameObject.GetComponent<RectTransform>().anchoredPosition;
            // Both lines start collapsed on X so they can later grow from zero toward their
            // fraction.
            _gridNextItemLineGameObject.GetComponent<RectTransform>().localScale = new Vector3(0, 1);
            _gridCurrentItemLineGameObject.GetComponent<RectTransform>().localScale = new Vector3(0, 1);

            // EndItemTaken does not read its argument, so null is accepted here; it fades texts,
            // colours and lines to their hidden state.
            EndItemTaken(null);
        }

        private void StartItemTaken(GameObject griditemgameobject)
        {
            _itemTaken = true;
            _nextItemText.text = griditemgameobject.GetComponent<Grid.GridItem>().Number.ToString();
            // The preview circle takes the skin colour for double the held number.
            _gridNextItemGameObject.GetComponent<Image>().DOColor(_gameSkinsGameObject.GetComponent<IGameSkinsEvents>().GetColorForNumber(griditemgameobject.GetComponent<Grid.GridItem>().Number * 2), 0.3f);
            // The current circle and its line copy the held item's round sprite colour rather than
            // a skin colour.
            _gridCurrentItemGameObject.GetComponent<Image>().DOColor(griditemgameobject.GetComponent<Grid.GridItem>().RoundGameObject.GetComponent<SpriteRenderer>().color, 0.3f);
            _gridCurrentItemLineGameObject.GetComponent<Image>().DOColor(griditemgameobject.GetComponent<Grid.GridItem>().RoundGameObject.GetComponent<SpriteRenderer>().color, 0.3f);
            _nextItemTextRectTransform.DOScale(1, 0.3f);
            // Pulses the next-item circle to 0.9 and then settles it at 0.8.
            ZoomPlusAnimation(_gridNextItemGameObject.GetComponent<RectTransform>(), 0.9f);
            _lastCurrentNumber = griditemgameobject.GetComponent<Grid.GridItem>().Number;
        }

        private void EndItemTaken(GameObject griditemgameobject)
        {
            // Cleared before the tween below is completed, so its OnComplete callback sees false
            // and snaps the current line back to zero.
            _itemTaken = false;

            if (_delayDrawCurrentProcentLineTween != null) _delayDrawCurrentProcentLineTween.Kill();
            if (_drawCurrentProcentLineToProcentTween != null)
            {
                _drawCurrentProcentLineToProcentTween.Complete();
                _delayDrawCurrentProcentLineTween.Kill();
            }
            _gridNextItemGameObject.GetComponent<Image>().DOColor(_defaultGridNextItemGameObjectRoundColor, 0.3f);
            // The current circle and its text fade 0.2 s after the other elements, giving a
            // staggered hide.
            _gridCurrentItemGameObject.GetComponent<Image>().DOColor(_defaultGridNextItemGameObjectRoundColor, 0.3f).SetDelay(0.2f);
            _nextItemTextRectTransform.DOScale(0, 0.3f);
            _gridNextItemGameObject.GetComponent<RectTransform>().DOAnchorPosX(_defaultItemPositionVector3.x, 0.3f);
            _gridNextItemLineGameObject.GetComponent<RectTransform>().DOScaleX(0, 0.3f);
            // A zero-duration tween collapses the current line immediately instead of animating
            // it.
            _gridCurrentItemLineGameObject.GetComponent<RectTransform>().DOScaleX(0, 0f);
            _lineTextGameObject.GetComponent<RectTransform>().DOAnchorPosY(_defaultLineTextPositionVector3.y, 0.3f);
            // Only alpha changes, so the text keeps its colour for the next time it fades in.
            _lineText.DOColor(new Color(_lineText.color.r, _lineText.color.g, _lineText.color.b, 0), 0.3f);
            _nextItemText.DOColor(new Color(_nextItemText.color.r, _nextItemText.color.g, _nextItemText.color.b, 0), 0.3f);
            _currentItemText.DOColor(new Color(_currentItemText.color.r, _currentItemText.color.g, _currentItemText.color.b, 0), 0.3f).SetDelay(0.2f);
        }

        private void ChangeNextItemEvent(int currentNumber, int currentNumberCount, int maxtCurrentNumber, int nextitemNumber)
        {
            // Skins with InvertNumberColor use the background colour for a number instead of its
            // number colour on all three tinted images.
            if (_gameSkinsGameObject.GetComponent<Data.GameSkins>().GetCurrentSkin().InvertNumberColor == false)
            {
                _gridNextItemGameObject.GetComponent<Image>().DOColor(_gameSkinsGameObject.GetComponent<IGameSkinsEvents>().GetColorForNumber(nextitemNumber), 0.3f);
                _gridCurrentItemGameObject.GetComponent<Image>().DOColor(_gameSkinsGameObject.GetComponent<IGameSkinsEvents>().GetColorForNumber(currentNumber), 0.3f);
                _gridCurrentItemLineGameObject.GetComponent<Image>().DOColor(_gameSkinsGameObject.GetComponent<IGameSkinsEvents>().GetColorForNumber(currentNumber), 0.3f);
            }
            else
            {
                _gridNextItemGameObject.GetComponent<Image>().DOColor(_gameSkinsGameObject.GetComponent<IGameSkinsEvents>().GetBackgroundColorForNumber(nextitemNumber), 0.3f);
                _gridCurrentItemGameObject.GetComponent<Image>().DOColor(_gameSkinsGameObject.GetComponent<IGameSkinsEvents>().GetBackgroundColorForNumber(currentNumber), 0.3f);
                _gridCurrentItemLineGameObject.GetComponent<Image>().DOColor(_gameSkinsGameObject.GetComponent<IGameSkinsEvents>().GetBackgroundColorForNumber(currentNumber), 0.3f);
            }
            _gridNextItemGameObject.GetComponent<RectTransform>().DOScale(0.7f, 0.3f);
            _currentItemText.text = Helpers.FormatGameNumber(currentNumber);
            _nextItemText.text = nextitemNumber.ToString();
            // The line fraction is currentNumberCount / maxtCurrentNumber, computed via a
            // percentage: for count 3 and max 5, 100 / 5 = 20, times 3 = 60, divided by 100 gives
            // a scale of 0.6.
            float percentInOneLine = 100f / maxtCurrentNumber;
            percentInOneLine *= currentNumberCount;
            float scaleProcent = percentInOneLine / 100f;
            // Slides the next circle right by _xPadding to make room for the current line;
            // EndItemTaken slides it back.
            _gridNextItemGameObject.GetComponent<RectTransform>().DOAnchorPosX(_defaultItemPositionVector3.x + _xPadding, 0.3f);
            // The line is drawn only after the 0.3 s slide finishes; the handle lets EndItemTaken
            // cancel the call if the item is released first.
            _delayDrawCurrentProcentLineTween = DOVirtual.DelayedCall(0.3f, () => StartDrawCurrentProcentLine(scaleProcent));
            // Example: count 3 and max 5 show "3 / 5", raised 15 units above its default position.
            _lineText.text = currentNumberCount + " / " + maxtCurrentNumber;
            _lineTextGameObject.GetComponent<RectTransform>().DOAnchorPosY(_defaultLineTextPositionVector3.y + 15, 0.3f);
            _lineText.DOColor(new Color(_lineText.color.r, _lineText.color.g, _lineText.color.b, 1), 0.3f);
            _nextItemText.DOColor(new Color(_nextItemText.color.r, _nextItemText.color.g, _nextItemText.color.b, 1), 0.3f);
            _currentItemText.DOColor(new Color(_currentItemText.color.r, _currentItemText.color.g, _currentItemText.color.b, 1), 0.3f);
            _lastCurrentNumber = currentNumber;
        }

        private void StartDrawCurrentProcentLine(float scaleProcent)
        {
            // Skips drawing if the item was released during the delay; the line then stays at the
            // zero scale set by EndItemTaken.
            if (_itemTaken)
                _drawCurrentProcentLineToProcentTween = _gridCurrentItemLineGameObject.GetComponent<RectTransform>().DOScaleX(scaleProcent, 0.3f).OnComplete(() => {
                    // Covers a release while the line was growing: EndItemTaken completes this
                    // tween after clearing the flag, so the line is reset to zero instead of
                    // staying at its fraction.
                    if (!_itemTaken)
                        _gridCurrentItemLineGameObject.GetComponent<RectTransform>().DOScaleX(0, 0f);
                    });
        }

        /// <summary>
        /// Two-step scale sequence: reaches the given scale in 0.3 s, then settles at a fixed 0.8
        /// in another 0.3 s.
        /// </summary>
        private void ZoomPlusAnimation(RectTransform rectTransform, float scale)
        {
            DOTween.Sequence()
                .Append(rectTransform.DOScale(scale, 0.3f))
                .Append(rectTransform.DOScale(0.8f, 0.3f));
        }

        /// <summary>
        /// Coroutine that waits the given number of seconds and then destroys the object; it must
        /// be started with StartCoroutine to run.
        /// </summary>
        private IEnumerator RemoveAfterDelay(GameObject removedGameObject, float delay)
        {
            yield return new WaitForSeconds(delay);
            Destroy(removedGameObject);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
