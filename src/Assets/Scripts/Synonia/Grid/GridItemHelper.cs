/*
 * Animates a preview round for an upcoming tile value: the first child is tinted and scaled up
 * when a value arrives, and faded back and shrunk to zero when the value returns to 0.
 */
using Assets.Scripts.Synonia.Data;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Synonia.Grid
{
    public class GridItemHelper : MonoBehaviour
    {
        private GameObject _roundGameObject;
        [SerializeField] private float _defaultScale;
        private GameSkins _gameSkins;
        [SerializeField] private Color _paddingColor;

        private Color _defaultColor;

        /// <summary>
        /// -1 differs from 0 and from every tile number, so the first call always animates.
        /// </summary>
        private int _lastNextItem = -1;

        void Awake()
        {
            _gameSkins = FindObjectOfType<GameSkins>();
            _roundGameObject = transform.GetChild(0).gameObject;
            _defaultColor = _roundGameObject.GetComponent<SpriteRenderer>().color;
        }

        public void SetNextItem(int nextItem)
        {
            if (_lastNextItem != nextItem && nextItem != 0)
            {
                // The tint is the skin colour for the number minus _paddingColor, subtracted
                // component by component with alpha included; repeating the same value starts no
                // new tween.
                _roundGameObject.GetComponent<SpriteRenderer>().DOColor(_gameSkins.GetColorForNumber(nextItem) - _paddingColor, .3f);
                _roundGameObject.transform.DOScale(_defaultScale, 0.3f);
            }

            if (_lastNextItem != nextItem && nextItem == 0)
            {
                _roundGameObject.GetComponent<SpriteRenderer>().DOColor(_defaultColor, .3f);
                _roundGameObject.transform.DOScale(0, 0.3f);
            }

            _lastNextItem = nextItem;
        }
    }
}
