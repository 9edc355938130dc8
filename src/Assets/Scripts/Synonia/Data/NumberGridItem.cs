/*
 * Holds one serialized color and number pair for a grid item and exposes both read-only; Skin
 * keeps a list of these for each skin.
 */
using UnityEngine;

namespace Assets.Scripts.Synonia.Data
{
    [System.Serializable]
    public class NumberGridItem
    {
        #region Private fields

        [SerializeField] private Color _color;
        [SerializeField] private int _number;

        #endregion

        #region Public API

        public Color Color
        {
            get { return _color; }
        }

        public int Number
        {
            get { return _number; }
        }

        #endregion
    }
}
