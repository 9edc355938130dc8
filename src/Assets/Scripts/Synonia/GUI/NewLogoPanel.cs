/*
 * Plays a timed logo intro each time the panel is enabled. Awake records the starting anchored
 * positions of eight images. OnEnable restores those positions, shrinks every item to zero, and
 * 0.3 s later calls StartAnimation. StartAnimation schedules every later step with
 * DOVirtual.DelayedCall, timed from that moment, and collapses the panel after _logoDelay seconds.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Synonia.GUI
{
    public class NewLogoPanel : MonoBehaviour
    {
        [SerializeField] private GameObject _first8ImageGameObject;
        [SerializeField] private GameObject _second8ImageGameObject;
        [SerializeField] private GameObject _third8ImageGameObject;
        [SerializeField] private GameObject _2kImageGameObject;
        [SerializeField] private GameObject _firstLineImageGameObject;
        [SerializeField] private GameObject _secondLineImageGameObject;
        [SerializeField] private GameObject _roundsGameObject;
        [SerializeField] private GameObject _logoTextGameObject;
        [SerializeField] private float _logoDelay;
        

        private List<GameObject> _gameObjects;
        private Vector2[] _startPositionsVector2;
    
        void Awake()
        {
            // Both loops run to this array's length, so it must match the eight entries of
            // _gameObjects, whose order pairs each object with the saved position at the same
            // index.
            _startPositionsVector2 = new Vector2[8];
            _gameObjects = new List<GameObject>()
            {
                _first8ImageGameObject,
                _second8ImageGameObject,
                _third8ImageGameObject,
                _2kImageGameObject,
                _firstLineImageGameObject,
                _secondLineImageGameObject,
                _roundsGameObject,
                _logoTextGameObject
            };
            for (int i = 0; i < _startPositionsVector2.Length; i++)
            {
                _startPositionsVector2[i] = _gameObjects[i].GetComponent<RectTransform>().anchoredPosition;
            }
        }


        void OnEnable()
        {
            // MoveBy offsets from wherever an item sits when it fires, so without this reset each
            // re-enable would push the items further out.
            ResetAllItems();
            DOVirtual.DelayedCall(0.3f, StartAnimation);
        }

        private void ResetAllItems()
        {
            for (int i = 0; i < _startPositionsVector2.Length; i++)
            {
                _gameObjects[i].GetComponent<RectTransform>().anchoredPosition = _startPositionsVector2[i];
                _gameObjects[i].GetComponent<RectTransform>().localScale = Vector3.zero;
            }
        }


        private void StartAnimation()
        {
            
            transform.localScale = new Vector3(1, 0);
            transform.DOScale(1, 0.3f);
            // ResetAllItems zeroed the rounds image, but here it is shown at full size at once,
            // before it slides.
            _roundsGameObject.GetComponent<RectTransform>().localScale = Vector3.one;
            // The four images pop in at 0, 0.4, 0.8 and 1.2 s. Each pop takes 0.6 s: 0.3 s up to
            // 1.1, then 0.3 s back to 1. At the same moment each image slides 30 units outward
            // toward a different corner.
            ZoomPlusZoom(_first8ImageGameObject.GetComponent<RectTransform>());
            ZoomPlusZoom(_second8ImageGameObject.GetComponent<RectTransform>(), 0.4f);
            ZoomPlusZoom(_third8ImageGameObject.GetComponent<RectTransform>(), 0.8f);
            ZoomPlusZoom(_2kImageGameObject.GetComponent<RectTransform>(), 1.2f);
            MoveBy(_first8ImageGameObject.GetComponent<RectTransform>(), new Vector3(-30, 30, 0), 0f);
            MoveBy(_second8ImageGameObject.GetComponent<RectTransform>(), new Vector3(-30, -30, 0), 0.4f);
            MoveBy(_third8ImageGameObject.GetComponent<RectTransform>(), new Vector3(30, -30, 0), 0.8f);
            MoveBy(_2kImageGameObject.GetComponent<RectTransform>(), new Vector3(30, 30, 0), 1.2f);
            DOVirtual.DelayedCall(1.5f, () =>
            {
                // At 1.5 s the first line gets width 1 instantly and grows to height 2 over 0.5 s.
                // The second line does the reverse at 2 s and stretches to width 2.1.
                _firstLineImageGameObject.GetComponent<RectTransform>().DOScaleX(1, 0);
                _firstLineImageGameObject.GetComponent<RectTransform>().DOScaleY(2, 0.5f);
            });
            DOVirtual.DelayedCall(2f, () =>
            {
                _secondLineImageGameObject.GetComponent<RectTransform>().DOScaleX(2.1f, 0.5f);
                _secondLineImageGameObject.GetComponent<RectTransform>().DOScaleY(1, 0);
            });
            // Starting at 2.5 s, the rounds image moves 80 units left over one second.
            MoveBy(_roundsGameObject.GetComponent<RectTransform>(), new Vector3(-80, 0,0), 1f, 2.5f);
            // The z value is dropped when the Vector3 is assigned to the Vector2 position.
            _logoTextGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(-30, -4,0);
            DOVirtual.DelayedCall(3f, () =>
            {
                _logoTextGameObject.GetComponent<RectTransform>().DOScaleX(1, 0.5f);
                _logoTextGameObject.GetComponent<RectTransform>().DOScaleY(1, 0.5f);
            });
            // _logoDelay is measured from the start of StartAnimation, so a value under 3.5 s
            // collapses the panel before the text finishes growing.
            DOVirtual.DelayedCall(_logoDelay, () =>
            {
                transform.DOScaleY(0, 0.3f);
            });
        } 

        private void ZoomPlusZoom(RectTransform rectTransform)
        {
            DOTween.Sequence()
                .Append(rectTransform.DOScale(1.1f, 0.3f))
                .Append(rectTransform.DOScale(1, 0.3f));
        }

        private void ZoomPlusZoom(RectTransform rectTransform, float delay)
        {
            DOVirtual.DelayedCall(delay, () =>
            {
                DOTween.Sequence()
                    .Append(rectTransform.DOScale(1.1f, 0.3f))
                    .Append(rectTransform.DOScale(1, 0.3f));
            });
        }

        private void MoveBy(RectTransform rectTransform, Vector2 offset, float delay)
        {
            MoveBy(rectTransform, offset, 0.3f, delay);
        }
        /// <summary>
        /// duration is in seconds; the position read at fire time means a move still running
        /// shifts the target.
        /// </summary>
        private void MoveBy(RectTransform rectTransform, Vector2 offset, float duration, float delay)
        {
            DOVirtual.DelayedCall(delay, () =>
            {
                rectTransform.DOAnchorPos(rectTransform.anchoredPosition + offset, duration);
            });
        }
    }
}
