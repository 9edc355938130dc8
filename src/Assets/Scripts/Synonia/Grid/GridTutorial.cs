/*
 * Runs a scripted tutorial on a grid. StartTutorial clears the field through IGridEvents and,
 * after a delay, builds the start field from the configured number list. When pointing is enabled,
 * it also shows a looping pointer animation. Each reported move is checked after 0.3 s: the Grid
 * is scanned for the target number, and a forbidden tile or running out of moves makes
 * TutorialManagerEvents restart, while reaching the target advances to the next tutorial. Update
 * hides the pointer while the mouse is held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Assets.Base;

namespace Assets.Scripts.Synonia.Grid
{
    public class GridTutorial : MonoBehaviour
    {
        /// <summary>
        /// Index of the event StartMovingPointing reads from _tutorialEventsList; this class never
        /// changes it.
        /// </summary>
        [SerializeField] private int _currentTutorialEvent;
        [SerializeField] private List<int> _generatedNumbersList = new List<int>();
        [SerializeField] private List<TutorialEvent> _tutorialEventsList = new List<TutorialEvent>();
        /// <summary>
        /// Cursor into GeneratedNumberList shared by GetNextNumberListCount and GetNextNumber, so
        /// calls to either advance the other; StartTutorial resets it to 0.
        /// </summary>
        [SerializeField] private int _numberListCount;

        [SerializeField] private int[,] _startFieldArray;

        /// <summary>
        /// While true, Update keeps the pointer hidden even on mouse release; StartTutorial clears
        /// it.
        /// </summary>
        [SerializeField] private bool _complite;
        [SerializeField] private bool _havePointing;
        /// <summary>
        /// Moves checked since StartTutorial, compared against _cantBe.Move and _movesToComplite.
        /// </summary>
        [SerializeField] private int _currentMove;
        
        [SerializeField] private GameObject _pointingPrefabGameObject;
        private GameObject _pointingGameObject;
        /// <summary>
        /// Built by StartMovingPointing and restarted from the beginning by Update on every mouse
        /// release.
        /// </summary>
        private Sequence _pointingMoveSequence;

        public List<int> GeneratedNumberList {
            get => _generatedNumbersList;
        }

        [SerializeField] private int _numberToComplite;
        [SerializeField] private int _movesToComplite;
        /// <summary>
        /// Move number, cell and tile number that together force a restart.
        /// </summary>
        [SerializeField] private CantBe _cantBe;
        
        public TutorialManager TutorialManagerEvents { get; set; }
        public int NumberToComplite { get => _numberToComplite; }
        public int MovesToComplite { get => _movesToComplite; }

        public void StartTutorial(float delay) {
            Debug.Log("Start tutorial");
            _complite = false;
            GetComponent<IGridEvents>().ClearField();
            _numberListCount = 0;
            _currentMove = 0;
            
            StartCoroutine(GenerateStartFieldAfterDelay(0.5f + delay));

            if (_havePointing) {
                // The pointer is created only once, so a restart reuses it and schedules no new
                // StartMovingPointing call; after CompliteTutorial destroys it, Unity's null check
                // fails and a fresh one is made.
                if (!_pointingGameObject) {
                    _pointingGameObject = Instantiate(_pointingPrefabGameObject);
                    _pointingGameObject.transform.SetParent(transform);
                    _pointingGameObject.SetActive(false);

                    // With delay 0, the pointer appears at 3.6 s, about 3.1 s after the field is
                    // generated; the true flag makes the call ignore Time.timeScale.
                    DOVirtual.DelayedCall(3.5f + delay + 0.1f, () => StartMovingPointing(), true);
                }
            }
        }

        private void StartMovingPointing() {
            if (_pointingGameObject != null) {
                _pointingGameObject.SetActive(true);
            }
            // Without a Grid component, the method retries every 3.5 s.
            if (GetComponent<Grid>() == null) {
                DOVirtual.DelayedCall(3.5f, () => StartMovingPointing(), true);
                return;
            }

            Grid grid = GetComponent<Grid>();
            TutorialEvent tutorialEvent = _tutorialEventsList[_currentTutorialEvent];

            IntVector2 startPosition = tutorialEvent.StartPositionIntVector2;
            Vector3 sweepStart = new Vector3(-1.5f, 0, 0);
            Vector3 sweepEnd = new Vector3(1.5f, 0, 0);
            Vector3 sweepOffset = new Vector3(0.5f, -1f, 8);

            // Both sweep points are offset by sweepOffset, giving a sweep from (-1, -1, 8) to
            // (2, -1, 8) in world space.
            sweepStart += sweepOffset;
            sweepEnd += sweepOffset;

            if (_pointingGameObject != null) {
                _pointingGameObject.transform.position = sweepStart;

                _pointingGameObject.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);

                // One loop lasts 2.5 s and repeats forever (-1). On the first pass the pointer
                // already sits at sweepStart, so the first DOMove holds still for 1 s; on later
                // passes it carries the pointer back from sweepEnd.
                _pointingMoveSequence = DOTween.Sequence()
                .Append(_pointingGameObject.transform.DOScale(1.3f, 0f))
                .Append(_pointingGameObject.transform.DOScale(1.0f, 0.5f))
                .Append(_pointingGameObject.transform.DOMove(sweepStart, 1f))
                .Append(_pointingGameObject.transform.DOMove(sweepEnd,1.0f))
                .SetLoops(-1);
            }
        }

        public IEnumerator GenerateStartFieldAfterDelay(float delay) {
            yield return new WaitForSeconds(delay);
            GetComponent<IGridEvents>().GenerateStartField(_generatedNumbersList);
        }

        /// <summary>
        /// Advances the cursor and wraps to 0 on reaching Count: with three numbers and a reset
        /// cursor it returns 1, 2, 0, 1, and with an empty list it always returns 0.
        /// </summary>
        public int GetNextNumberListCount() {
            _numberListCount++;
            if (_numberListCount >= GeneratedNumberList.Count) {
                _numberListCount = 0;
            }
            return _numberListCount;
        }

        /// <summary>
        /// Advances first, so the first call after a reset returns element 1. Past the end it
        /// returns 0 without wrapping: with three numbers it yields list[1], list[2], 0, 0.
        /// </summary>
        public int GetNextNumber() {
            _numberListCount++;
            if (_numberListCount >= GeneratedNumberList.Count) {
                return 0;
            } else {
                return GeneratedNumberList[_numberListCount];
            }
        }

        public void CheckTutorialIsComplite(IntVector2 gridPositionIntVector2) {
            // Hiding the pointer and setting _complite here stops Update from showing it again on
            // mouse release while the check is pending.
            if (_pointingGameObject) {
                _complite = true;
                _pointingGameObject.SetActive(false);
            }
            StartCoroutine(CheckTutorialIsCompliteAfterDelay(0.3f));
        }
        
        public IEnumerator CheckTutorialIsCompliteAfterDelay(float delay) {
            yield return new WaitForSeconds(delay);
            // Counting before the checks makes the first move 1, which _cantBe.Move and
            // _movesToComplite are compared against.
            _currentMove++;

            bool tutorialComplite = false;
            bool cantBe = false;

            for (int x = 0; x< GetComponent<Grid>().GridItemsGameObjects.GetLength(0); x++) {
                for (int y = 0; y < GetComponent<Grid>().GridItemsGameObjects.GetLength(1); y++) {
                    if (GetComponent<Grid>().GridItemsGameObjects[x,y] != null){
                        if (GetComponent<Grid>().GridItemsGameObjects[x, y].GetComponent<GridItem>().Number == _numberToComplite) {
                            tutorialComplite = true;
                            // The break leaves only the inner loop; the outer loop keeps scanning,
                            // but the flag stays true.
                            break;
                        }
                    }
                }
            }

            // The forbidden cell is checked only on exactly the configured move number, and only
            // when it holds a tile.
            if (_cantBe.Move == _currentMove) {
                if (GetComponent<Grid>().GridItemsGameObjects[(int)_cantBe.Position.x, (int)_cantBe.Position.y] != null
                    && GetComponent<Grid>().GridItemsGameObjects[(int)_cantBe.Position.x, (int)_cantBe.Position.y].GetComponent<GridItem>().Number == _cantBe.Number) {
                    cantBe = true;
                }
            }

            // A forbidden tile wins over completion, even when the target was reached on the same
            // move.
            if (cantBe) {
                 RestartTutorial();
            } else {

                if (tutorialComplite) {
                    CompliteTutorial();
                } else {
                    // With _movesToComplite 3, a third move without the target restarts the
                    // tutorial.
                    if (_currentMove >= _movesToComplite) {
                        RestartTutorial();
                    }
                }

            }
        }

        private void RestartTutorial() {
            TutorialManagerEvents.RestartTutorial();
        }

        private void CompliteTutorial() {
            _complite = true;
            Destroy(_pointingGameObject);
            TutorialManagerEvents.NextTutorial();
        }

        private void Update() {
            if (_pointingGameObject) {
                if (Input.GetMouseButtonDown(0) || _complite) {
                    _pointingGameObject.SetActive(false);
                }

                // Releasing the mouse while not complete restarts the sequence, including its
                // delay, from its first step.
                if (Input.GetMouseButtonUp(0) && !_complite) {
                    _pointingGameObject.SetActive(true);
                    _pointingMoveSequence.Restart(true);
                }
            }
        }
    }
}
