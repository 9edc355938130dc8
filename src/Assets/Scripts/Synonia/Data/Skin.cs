/*
 * Describes one visual skin as inspector-serialized data: background and item sprites, a font,
 * background, number and UI colors, and flags for shadow, inverted number color, custom line color
 * and line placement. It also holds a list of per-number grid item colors. The private fields are
 * filled only by serialization and exposed through read-only properties. Id, ShopTitleColor and
 * Sort are public fields that any code can write.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Synonia.Data
{
    [System.Serializable]
    public class Skin
    {
        #region Private variables

        public int Id;
        [SerializeField] private string _name;
        [SerializeField] private Sprite _backgroundSprite;
        [SerializeField] private Sprite _itemSprite;
        [SerializeField] private Font _itemFont;
        [SerializeField] private bool _invertNumberColor;
        [SerializeField] private Color _backgroundColor;
        [SerializeField] private Color _backgroundNumberColor;
        [SerializeField] private bool _isUsedShadow;
        [SerializeField] private Color _UiColor;
        [SerializeField] private bool _isCustomLineColor;
        [SerializeField] private Color _customLineColor;
        [SerializeField] private bool _isLineUnderItem;
        /// <summary>
        /// Initialized here so a skin with no serialized entries exposes an empty list instead of
        /// null.
        /// </summary>
        [SerializeField] private List<NumberGridItem> _numberGridItems = new List<NumberGridItem>();

        #endregion

        #region Public fields

        public Color32 ShopTitleColor;
        public int Sort;

        #endregion

        #region Public API

        public Sprite BackgroundSprite
        {
            get { return _backgroundSprite; }
        }
        public bool InvertNumberColor {
            get { return _invertNumberColor; }
        }
        public Font ItemFont
        {
            get { return _itemFont; }
        }
        public Sprite ItemSprite
        {
            get { return _itemSprite; }
        }
        public string Name
        {
            get { return _name; }
        }
        public Color BackgroundColor
        {
            get { return _backgroundColor; }
        }
        public Color BackgroundNumberColor
        {
            get { return _backgroundNumberColor; }
        }
        public bool IsUsedShadow
        {
            get { return _isUsedShadow; }
        }
        public Color UiColor
        {
            get { return _UiColor; }
        }

        public bool IsCustomLineColor
        {
            get { return _isCustomLineColor; }
        }
         
        public Color CustomLineColor
        {
            get { return _customLineColor; }
        }

        public bool IsLineUnderItem
        {
            get { return _isLineUnderItem; }
        }

        /// <summary>
        /// Returns the stored list itself, so adding or removing items through this property
        /// changes the skin's data.
        /// </summary>
        public List<NumberGridItem> NumbersGridItems
        {
            get { return _numberGridItems; }
        }
    }
    #endregion
}
