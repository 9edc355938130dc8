/*
 * Shows an idle hint: after _timeToHelp seconds of play with no mouse-button activity, it finds
 * one pair of adjacent grid items with equal numbers and pulses them one after the other. Update
 * owns the timer. GenerateMovementGameObjects fills _movementGameObjects with at most one pair,
 * and AnimationForMovmentGameObjects starts a delayed scale-pulse coroutine for each stored
 * object. The grid is read through the IGridEvents component on _gridGameObject.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Synonia.Grid;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Synonia.Data
{
    public class HelpSystem : MonoBehaviour
    {
        [SerializeField] private GameObject _gridGameObject;

        [SerializeField] private GameObject _gameManagerGameObject;

        [SerializeField] private float _timeToHelp;

        /// <summary>
        /// Seconds of inactivity counted so far. It is reset on enable, on disable, on any
        /// left-button press, hold or release, and after each hint.
        /// </summary>
        [SerializeField] private float _deltaTimeToHelp = 0;

        private List<GameObject> _movementGameObjects = new List<GameObject>();

        private void OnEnable()
        {
            _deltaTimeToHelp = 0;
        }

        private void OnDisable()
        {
            _deltaTimeToHelp = 0;
        }

        private void Update()
        {
            // Any left-button state this frame counts as activity and restarts the wait.
            if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
                _deltaTimeToHelp = 0;

            // The timer only advances while the game is in GameState.Play and the grid object is
            // active, so a paused game or hidden grid never triggers a hint.
            if (_gameManagerGameObject.GetComponent<GameManager>().GetGameState() ==
                GameState.Play && _gridGameObject.activeSelf)
            {
                // The check comes before the increment, so a hint fires on the first frame after
                // the count reaches _timeToHelp. With _timeToHelp at 5, the hint appears about 5 s
                // after the last click, and counting restarts from zero.
                if (_deltaTimeToHelp >= _timeToHelp)
                {
                    _deltaTimeToHelp = 0;
                    Help();
                }

                _deltaTimeToHelp += Time.deltaTime;
            }
        }

        private void Help()
        {
            GenerateMovementGameObjects();
            AnimationForMovmentGameObjects();
        }

        private void GenerateMovementGameObjects()
        {
            // Cleared first so a search that finds nothing leaves no stale pair from the previous
            // hint.
            _movementGameObjects.Clear();
            if (_gridGameObject.GetComponent<IGridEvents>().GetGridItemGameObjects() == null) return;
            // Scans by first index, then second, testing each cell against its neighbour at j + 1
            // and then at i + 1. The first equal pair is stored and the scan ends. A null cell in
            // either test also ends the scan, and nothing has been collected at that point.
            for (var i = 0; i < _gridGameObject.GetComponent<IGridEvents>().GetGridItemGameObjects().GetLength(0); i++)
            for (var j = 0;
                j < _gridGameObject.GetComponent<IGridEvents>().GetGridItemGameObjects().GetLength(1);
                j++)
            {
                if (j <= _gridGameObject.GetComponent<IGridEvents>().GetGridItemGameObjects().GetLength(1) - 2)
                {
                    if (_gridGameObject.GetComponent<IGridEvents>().GetGridItemGameObjects()[i, j] == null) return;
                    if (_gridGameObject.GetComponent<IGridEvents>().GetGridItemGameObjects()[i, j + 1] == null) return;
                    if (_gridGameObject.GetComponent<IGridEvents>().GetGridItemGameObjects()[i, j].GetComponent<GridItem>()
                            .Number == _gridGameObject.GetComponent<IGridEvents>()
                            .GetGridItemGameObjects()[i, j + 1].GetComponent<GridItem>().Number)
                    {
                        _movementGameObjects.Add(_gridGameObject.GetComponent<IGridEvents>()
                            .GetGridItemGameObjects()[i, j]);
                        _movementGameObjects.Add(_gridGameObject.GetComponent<IGridEvents>()
                            .GetGridItemGameObjects()[i, j + 1]);
                        return;
                    }
                }

                if (i <= _gridGameObject.GetComponent<IGridEvents>().GetGridItemGameObjects().GetLength(0) - 2)
                {
                    if (_gridGameObject.GetComponent<IGridEvents>().GetGridItemGameObjects()[i, j] == null) return;
                    if (_gridGameObject.GetComponent<IGridEvents>().GetGridItemGameObjects()[i + 1, j] == null) return;
                    if (_gridGameObject.GetComponent<IGridEvents>().GetGridItemGameObjects()[i, j].GetComponent<GridItem>()
                            .Number == _gridGameObject.GetComponent<IGridEvents>()
                            .GetGridItemGameObjects()[i + 1, j].GetComponent<GridItem>().Number)
                    {
                        _movementGameObjects.Add(_gridGameObject.GetComponent<IGridEvents>()
                            .GetGridItemGameObjects()[i, j]);
                        _movementGameObjects.Add(_gridGameObject.GetComponent<IGridEvents>()
                            .GetGridItemGameObjects()[i + 1, j]);
                        return;
                    }
                }
            }
        }

        private void AnimationForMovmentGameObjects()
        {
            // The i-th object waits 0.5 s × i, so a pair pulses at 0 s and 0.5 s.
            for (var i = 0; i < _movementGameObjects.Count; i++)
                StartCoroutine(AnimationForMovmentGameObjectAfterDelay(_movementGameObjects[i],
                    0.5f * i));
        }

        public IEnumerator AnimationForMovmentGameObjectAfterDelay(GameObject movmentGameObject, float delay)
        {
            yield return new WaitForSeconds(delay);
            ZoomPlusAnimation(movmentGameObject.transform, 1.2f);
        }

        /// <summary>
        /// Scales to the given value over 0.3 s and back over 0.3 s; the return target is the
        /// absolute scale 1, not the object's previous scale.
        /// </summary>
        private void ZoomPlusAnimation(Transform objectTransform, float scale)
        {
            var seq = DOTween.Sequence();
            seq.Append(objectTransform.DOScale(scale, 0.3f));
            seq.Append(objectTransform.DOScale(1f, 0.3f));
        }
    }
}
