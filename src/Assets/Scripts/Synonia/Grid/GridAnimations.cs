/*
 * Plays the visual feedback for grid items, using DOTween sequences and delayed calls, and never
 * changes grid data itself. In Start it subscribes to the GridInput and Grid events, so picking
 * up, placing, removing, sliding, spawning and converting items each trigger a matching handler.
 * The handlers tween the real item objects or short-lived copies. Copies come from GridPool, from
 * TrashMan spawns or from Instantiate, and those removed here go back through TrashMan.despawn
 * after a delay. Timing is driven by _gridItemSpeed as seconds per row, and the three serialized
 * fixed times are the 0.3s zoom, the 0.3s remove move and the 0.3s match lock.
 */
using System;
using System.Collections;
using Assets.Scripts.Synonia.Data;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Synonia.Grid {
    public class GridAnimations : MonoBehaviour {
        private GridPool _gridPool;

        private const double Tolerance = 0.01;

        [SerializeField] private GameObject _gridGameObject;

        [SerializeField] private GameObject _gameSkinsGameObject;

        [SerializeField] private GameObject _starGameObject;

        [SerializeField] private GameObject _starUiGameObject;

        [SerializeField] private GameObject _griditemAnimationGameObject;

        [SerializeField] private GameObject _griditemRoundGameObject;

        [SerializeField] private Camera _uiCamera;

        /// <summary>
        /// Seconds per grid row of travel; the spawn and slide handlers multiply it by a row count.
        /// </summary>
        [SerializeField] private float _gridItemSpeed = 0.3f;

        [SerializeField] private GameObject topStarIcon;

        /// <summary>
        /// Only exposed to other components through the read-only property below; nothing in this
        /// class reads it.
        /// </summary>
        [SerializeField] private float _pauseAfterItemConvert = 0.3f;

        public float PauseAfterItemConvert {
            get { return _pauseAfterItemConvert; }
        }

        /// <summary>
        /// Awake runs before Start and any grid event, so the pool is found before any copy is
        /// taken from it.
        /// </summary>
        private void Awake() {
            _gridPool = FindObjectOfType<GridPool>();
        }

        /// <summary>
        /// These subscriptions are the only thing that starts the handlers below, so each one runs
        /// once per raised event.
        /// </summary>
        private void Start() {
            _gridGameObject.GetComponent<GridInput>().takeItem += TakeItemToHand;
            _gridGameObject.GetComponent<GridInput>().placeItem += PlaceItemFromHand;
            _gridGameObject.GetComponent<Grid>().RemoveItemEvent += RemoveItemTo;
            _gridGameObject.GetComponent<Grid>().FadeItemEvent += FadeItemTo;
            _gridGameObject.GetComponent<Grid>().FadeItemFromSpawnEvent += FadeItemFromSpawnTo;
            _gridGameObject.GetComponent<Grid>().ConvertItemEvent += ConvertItem;
        }

        /// <summary>
        /// Takes a pooled object, places it at the item, and copies the round's colour and sprite,
        /// the number colour, the Number and the Star flag, so it looks like the source item.
        /// </summary>
        GameObject CreateAnimationCopyOfGridItemGameObject(GameObject gridItemGameObject, bool resetItem) {
            var gridItemAnimationGameObject = _gridPool.GetFromPool();
            gridItemAnimationGameObject.transform.position = gridItemGameObject.transform.position;
            // A zero-duration scale tween resets a pooled object that may have been left shrunk by
            // an earlier animation.
            gridItemAnimationGameObject.transform.DOScale(1, 0);
            gridItemAnimationGameObject
                .GetComponent<GridItemAnimation>()
                .RoundGameObject
                .GetComponent<SpriteRenderer>()
                .color = gridItemGameObject
                    .GetComponent<GridItem>()
                    .RoundGameObject
                    .GetComponent<SpriteRenderer>()
                    .color;
            gridItemAnimationGameObject
                .GetComponent<GridItemAnimation>()
                .RoundGameObject
                .GetComponent<SpriteRenderer>()
                .sprite = gridItemGameObject
                    .GetComponent<GridItem>()
                    .RoundGameObject
                    .GetComponent<SpriteRenderer>()
                    .sprite;
            gridItemAnimationGameObject
                .GetComponent<GridItemAnimation>()
                .NumberGameObject
                .GetComponent<TextMesh>()
                .color = gridItemGameObject.GetComponent<GridItem>().NumberGameObject.GetComponent<TextMesh>().color;

            gridItemAnimationGameObject.GetComponent<GridItemAnimation>().Number =
                gridItemGameObject.GetComponent<GridItem>().Number;
            gridItemAnimationGameObject.GetComponent<GridItemAnimation>().Star =
                gridItemGameObject.GetComponent<GridItem>().Star;

            return gridItemAnimationGameObject;
        }

        /// <summary>
        /// Pulses every cell in row-major order, each starting 0.1s after the previous one; on a
        /// 5x5 grid the last cell starts at 24 × 0.1 = 2.4s.
        /// </summary>
        public void GameOverAnimation(GameObject[,] gridItemsGameObjects) {
            var i = 0;
            for (int x = 0; x < gridItemsGameObjects.GetLength(0); x++) {
                for (int y = 0; y < gridItemsGameObjects.GetLength(1); y++) {
                    // The for-loop variables are shared across iterations, so without these copies
                    // every delayed lambda would read the final x and y and index outside the
                    // array.
                    var x1 = x;
                    var y1 = y;
                    DOVirtual.DelayedCall(.1f * i, () => {
                        ZoomPlusAnimation(gridItemsGameObjects[x1, y1].transform, 1.3f);
                    });
                    i++;
                }
            }
        }

        /// <summary>
        /// Spawns a round sprite through TrashMan at the source position and copies its colour; the
        /// caller sets alpha and parent.
        /// </summary>
        GameObject CreateRoundCopyOfGridItemGameObject(GameObject roundGameObject) {
            var griditemRoundGameObject = TrashMan.spawn(_griditemRoundGameObject,
                roundGameObject.transform.position,
                Quaternion.identity);
            griditemRoundGameObject.transform.DOScale(1, 0);
            griditemRoundGameObject.GetComponent<SpriteRenderer>().color =
                roundGameObject.GetComponent<SpriteRenderer>().color;

            return griditemRoundGameObject;
        }

        /// <summary>
        /// Hides a newly spawned item at the spawn point, then drops it to its grid cell. With
        /// speed 0.3, beforeY 2 and deltaY 3, it waits 0.3 × 2 + 0.01 = 0.61s and then moves for
        /// 0.3 × 3 = 0.9s.
        /// </summary>
        private void FadeItemFromSpawnTo(Vector2 spawnPositionVector2, GameObject fadeToGameObject, int deltaY,
            int beforeY) {
            // The item stays inactive during the wait so it isn't seen at the spawn point before
            // its turn.
            fadeToGameObject.SetActive(false);
            fadeToGameObject.transform.DOMove(spawnPositionVector2, 0);
            fadeToGameObject.transform.localScale = Vector3.zero;
            fadeToGameObject.transform.DOScale(1, 0.01f);
            // The target is looked up now, from the item's current GridPositionIntVector2, and
            // captured for the delayed callback.
            var moveToPositionVector2 = _gridGameObject
                .GetComponent<IGridEvents>()
                .GetGridItemsPositionsVector2()[
                    fadeToGameObject.GetComponent<GridItem>().GridPositionIntVector2.x,
                    fadeToGameObject.GetComponent<GridItem>().GridPositionIntVector2.y
                ];
            float waitTime = (_gridItemSpeed * beforeY) + 0.01f;
            float speedTime = (_gridItemSpeed * deltaY);

            DOVirtual.DelayedCall(waitTime, () => {
                FadeItemFromSpawnCallback(fadeToGameObject, moveToPositionVector2, speedTime);
            });
        }

        void FadeItemFromSpawnCallback(GameObject fadeToGameObject, Vector2 moveToPositionVector2, float speedTime) {
            fadeToGameObject.SetActive(true);
            fadeToGameObject.transform.DOMove(moveToPositionVector2, speedTime);
        }

        /// <summary>
        /// Time to travel from row y to one past the top of the grid; with 8 rows, y = 5 and speed
        /// 0.3 it gives 0.3 × (8 - 5 + 1) = 1.2s.
        /// </summary>
        float GetMoveTime(float y) {
            return this._gridItemSpeed * (_gridGameObject.GetComponent<IGridEvents>().GetGridItemsPositionsVector2()
                                              .GetLength(1) - y + 1);
        }

        /// <summary>
        /// The +1 gives a zero-distance move one row's time; from row 5 to row 2 at speed 0.3 it is
        /// 0.3 × (3 + 1) = 1.2s.
        /// </summary>
        float GetMoveTime(float y, float moveToY) {
            return this._gridItemSpeed * (Math.Abs(moveToY - y) + 1);
        }

        /// <summary>
        /// Flies off any star, pulses the item to 1.1, and pulses a translucent copy of its round
        /// in the skin colour for the item's new Number, despawned after 0.26s.
        /// </summary>
        void ConvertItem(GameObject converteditemgameobject) {
            CollectStars(converteditemgameobject);
            ZoomPlusAnimation(converteditemgameobject.transform, 1.1f);
            var itemroundgameobject = Instantiate(converteditemgameobject.GetComponent<GridItem>().RoundGameObject);
            var color = _gameSkinsGameObject.GetComponent<IGameSkinsEvents>()
                .GetColorForNumber(converteditemgameobject.GetComponent<GridItem>().Number);
            // The skin colour is made 30% opaque so the copy reads as a halo over the real round.
            color.a = 0.3f;
            itemroundgameobject.GetComponent<SpriteRenderer>().color = color;
            itemroundgameobject.transform.position = converteditemgameobject.transform.position;
            ZoomPlusAnimation(itemroundgameobject.transform, 1.2f);
            StartCoroutine(RemoveAfterDelay(itemroundgameobject, 0.26f));
        }

        /// <summary>
        /// Slides the item in its own column to row endY, timed by the row distance.
        /// </summary>
        void FadeItemTo(GameObject gridItemGameObject, int endY, bool resetItem) {
            var startX = gridItemGameObject.GetComponent<GridItem>().GridPositionIntVector2.x;
            var moveTo = _gridGameObject.GetComponent<IGridEvents>().GetGridItemsPositionsVector2()[startX, endY];
            var fromY = gridItemGameObject.GetComponent<GridItem>().GridPositionIntVector2.y;
            DOTween.Sequence()
                .Append(gridItemGameObject.transform.DOMove(moveTo,
                    GetMoveTime(fromY, endY)));
        }

        void FadeItemToCallback(GameObject animationGameObject, GameObject fadetogameobject) {
        }

        /// <summary>
        /// Shrinks the item to zero and, if a target is given, moves it onto that target in 0.3s.
        /// </summary>
        void RemoveItemTo(GameObject gridItemGameObject, GameObject removeToGameObject) {
            // Both items are blocked from matching while they animate; the delayed call below sets
            // them back after the same 0.3s the move takes.
            gridItemGameObject.GetComponent<GridItem>().IsAvailableToMatch = false;
            if (removeToGameObject != null) {
                removeToGameObject.GetComponent<GridItem>().IsAvailableToMatch = false;
            }

            CollectStars(gridItemGameObject);
            ZoomToZeroAnimation(gridItemGameObject.transform);
            if (removeToGameObject != null) {
                gridItemGameObject.transform.DOMove(removeToGameObject.transform.position, 0.3f);
            }

            DOVirtual.DelayedCall(0.3f, () => {
                gridItemGameObject.GetComponent<GridItem>().IsAvailableToMatch = true;
                if (removeToGameObject != null) {
                    removeToGameObject.GetComponent<GridItem>().IsAvailableToMatch = true;
                }
            });
        }

        /// <summary>
        /// Does nothing for items without a star.
        /// </summary>
        void CollectStars(GameObject griditemgameobject) {
            if (griditemgameobject.GetComponent<GridItem>().Star) {
                // The star object is spawned at the item's StarGameObject position, not at its
                // centre.
                var starObject = TrashMan.spawn(_starGameObject, default(Vector3), default(Quaternion));
                starObject.transform.position = griditemgameobject.GetComponent<GridItem>().StarGameObject.transform
                    .position;
                // The scale runs to 0.2 in 0.1s, holds for 0.3s and then drops to 0.15 in 0.1s, so
                // it lasts 0.5s; the flight below lasts 1s.
                DOTween.Sequence()
                    .Append(starObject.transform.DOScale(.2f, 0.1f))
                    .Append(starObject.transform.DOScale(.2f, 0.3f))
                    .Append(starObject.transform.DOScale(.15f, 0.1f));
                // The star first moves by (-1, +1), up and left, then flies to the top star icon
                // and is despawned when the flight completes.
                DOTween.Sequence()
                    .Append(starObject.transform.DOMove(
                        starObject.transform.position - new Vector3(1f, -1f, 0f), 0.5f))
                    .SetEase(Ease.OutSine)
                    .Append(starObject.transform.DOMove(topStarIcon.transform.position, 0.5f)).OnComplete(
                        () => { TrashMan.despawn(starObject); });
            }
        }


        /// <summary>
        /// Despawns at once, with no delay, unlike the coroutine of the same name below.
        /// </summary>
        void RemoveAfterDelay(GameObject removedGameObject) {
            TrashMan.despawn(removedGameObject);
        }

        /// <summary>
        /// Pulses the picked item and sends out a 30%-opaque copy of its round, parented to this
        /// object, that grows and fades.
        /// </summary>
        void TakeItemToHand(GameObject gridItemGameObject, int count) {
            ZoomPlusAnimation(gridItemGameObject.transform);

            var gridItemroundGameObject =
                CreateRoundCopyOfGridItemGameObject(gridItemGameObject.GetComponent<GridItem>().RoundGameObject);
            gridItemroundGameObject.transform.SetParent(transform);
            var color = gridItemroundGameObject.GetComponent<SpriteRenderer>().color;
            color.a = 0.3f;
            var spriteRen = gridItemroundGameObject.GetComponent<SpriteRenderer>();
            spriteRen.color = color;
            gridItemroundGameObject.transform.position = gridItemGameObject.transform.position;

            ZoomAndFadeAnimatiom(spriteRen);
            // The copy is despawned at 0.4s, just after the 0.3s scale and the fade from 0.2s to
            // 0.4s both finish.
            StartCoroutine(RemoveAfterDelay(gridItemroundGameObject, 0.30f + 0.1f));
        }

        void PlaceItemFromHand(GameObject gridItemGameObject, int count) {
            ZoomMinusAnimation(gridItemGameObject.transform);
        }

        /// <summary>
        /// The fade is inserted at 0.2s, so it overlaps the last 0.1s of the 0.3s scale.
        /// </summary>
        void ZoomAndFadeAnimatiom(SpriteRenderer spriteRend) {
            DOTween.Sequence()
                .Append(spriteRend.transform.DOScale(1.3f, 0.3f))
                .Insert(0.2f, spriteRend.DOFade(0, 0.2f));
        }

        void ZoomPlusAnimation(Transform objectTransform) {
            DOTween.Sequence().Append(objectTransform.DOScale(1.05f, 0.3f))
                .Append(objectTransform.DOScale(1, 0.3f));
        }

        /// <summary>
        /// Every zoom helper scales out and then back to 1, so it assumes the object rests at scale
        /// 1.
        /// </summary>
        void ZoomPlusAnimation(Transform objectTransform, float scale) {
            DOTween.Sequence().Append(objectTransform.DOScale(scale, 0.3f))
                .Append(objectTransform.DOScale(1, 0.3f));
        }

        void ZoomPlusAnimation(Transform objectTransform, float scale, float time) {
            DOTween.Sequence().Append(objectTransform.DOScale(scale, time))
                .Append(objectTransform.DOScale(1, time));
        }

        void ZoomMinusAnimation(Transform objectTransform) {
            DOTween.Sequence().Append(objectTransform.DOScale(1.05f, 0.3f))
                .Append(objectTransform.DOScale(1, 0.3f));
        }

        void ZoomMinusAnimation(Transform objectTransform, float scale) {
            DOTween.Sequence().Append(objectTransform.DOScale(scale, 0.3f))
                .Append(objectTransform.DOScale(1, 0.3f));
        }

        /// <summary>
        /// Ends at scale 0 and leaves the object there; pooled copies are reset to 1 when reused.
        /// </summary>
        void ZoomToZeroAnimation(Transform objectTransform) {
            DOTween.Sequence().Append(objectTransform.DOScale(0, 0.32f));
        }

        void MoveToAnimation(Transform objectTransform, Transform moveToTransform) {
            DOTween.Sequence().Append(objectTransform.DOMove(moveToTransform.position, 0.3f));
        }

        void MoveToAnimation(Transform objectTransform, Vector2 positionVector2) {
            DOTween.Sequence().Append(objectTransform.DOMove(positionVector2, 0.3f));
        }


        /// <summary>
        /// Runs as a coroutine on this component, so it stops if this object is disabled or
        /// destroyed before the delay ends.
        /// </summary>
        IEnumerator RemoveAfterDelay(GameObject removedGameObject, float delay) {
            yield return new WaitForSeconds(delay);
            TrashMan.despawn(removedGameObject);
        }

        /// <summary>
        /// Only changes active state; the position and scale of the object are left as they are.
        /// </summary>
        IEnumerator ActiveAfterDelay(GameObject activeGameObject, float delay) {
            yield return new WaitForSeconds(delay);
            activeGameObject.SetActive(true);
        }

        IEnumerator DisableAfterDelay(GameObject activeGameObject, float delay) {
            yield return new WaitForSeconds(delay);
            activeGameObject.SetActive(false);
        }
    }
}
