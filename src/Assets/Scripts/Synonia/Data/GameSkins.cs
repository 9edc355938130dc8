/*
 * Holds the list of visual skins and applies the current one, whose index always comes from
 * ResourceManager.Instance.CurrentSkin. Start applies it once, and the OnChangeCurrentSkin
 * subscription applies it again on every change. Applying a skin tweens the background sprite,
 * camera colour and shared UI material, and recolours the listed UI objects. Other code asks here
 * for per-number text, background and line colours, which swap roles when a skin's
 * InvertNumberColor flag is set. Skins are addressed by list index, so reordering the list changes
 * which skin a saved index selects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Synonia.Grid;
using DG.Tweening;
using net.priririx.lines2k;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Synonia.Data
{
    public class GameSkins : MonoBehaviour, IGameSkinsEvents
    {
        private const string CurrentSkinString = "CurrentSkin";

        /// <summary>
        /// Order matters: a skin's position in this list is the index used by CurrentSkin,
        /// GetBackgroundSprite, GetItemSprite and the "Skin_" keys read by GenerateClosedSkinsList.
        /// </summary>
        [SerializeField] private List<Skin> _gameSkins = new List<Skin>();

        [SerializeField] private Material _UiMaterial;

        /// <summary>
        /// Each entry gets the UI colour on its Text and/or Image component; objects with neither
        /// are left unchanged.
        /// </summary>
        [SerializeField] private List<GameObject> _UiElements;

        [SerializeField] private Image undoBGImage;
        [SerializeField] private Image undoShadowImage;

        [SerializeField] private Image[] powerUpImages;

        [SerializeField]
        private Image[] powerUpShadows;

        [SerializeField] private Image plusImage;

        [SerializeField] private GameObject _backgroundGameObject;

        public List<Skin> GetSkinsList => _gameSkins;

        public Skin GetCurrentSkin()
        {
            // Throws if the stored index is outside the list.
            return _gameSkins[ResourceManager.Instance.CurrentSkin];
        }

        private void Start()
        {
            ChangeSkin();
        }

        /// <summary>
        /// OnEnable runs before Start, so ResourceManager.Instance must already be reachable when
        /// this object is enabled.
        /// </summary>
        private void OnEnable()
        {
            ResourceManager.Instance.OnChangeCurrentSkin += ResourceManager_OnChangeCurrentSkin;
        }

        private void OnDisable()
        {
            if (!ResourceManager.IsNull)
                ResourceManager.Instance.OnChangeCurrentSkin -= ResourceManager_OnChangeCurrentSkin;
        }

        private void ResourceManager_OnChangeCurrentSkin(int value)
        {
            ChangeSkin();
        }

        public void ChangeSkin()
        {
            // A skin with a background sprite pops the background in (scale 3.2 over 0.5 s, then
            // settles to 3 over 3 s). A skin without one shrinks it to zero in 0.3 s, and it is
            // deactivated only when that tween completes.
            if (_gameSkins[ResourceManager.Instance.CurrentSkin].BackgroundSprite)
            {
                _backgroundGameObject.SetActive(true);
                _backgroundGameObject.GetComponent<SpriteRenderer>().sprite =
                    _gameSkins[ResourceManager.Instance.CurrentSkin].BackgroundSprite;
                var seq = DOTween.Sequence();
                seq.Append(_backgroundGameObject.transform.DOScale(3.2f, 0.5f));
                seq.Append(_backgroundGameObject.transform.DOScale(3f, 3f));
            }
            else
            {
                var seq = DOTween.Sequence();
                seq.Append(_backgroundGameObject.transform.DOScale(0f, 0.3f));
                seq.OnComplete(() => { _backgroundGameObject.SetActive(false); });
            }

            // Camera and material colours fade over 0.3 s, while the listed UI elements below
            // change instantly.
            Camera.main.DOColor(_gameSkins[ResourceManager.Instance.CurrentSkin].BackgroundColor, 0.3f);
            _UiMaterial.DOColor(_gameSkins[ResourceManager.Instance.CurrentSkin].UiColor, 0.3f);

            foreach (var uiElement in _UiElements)
            {
                if (uiElement.GetComponent<Text>())
                    uiElement.GetComponent<Text>().color = _gameSkins[ResourceManager.Instance.CurrentSkin].UiColor;
                if (uiElement.GetComponent<Image>())
                    uiElement.GetComponent<Image>().color = _gameSkins[ResourceManager.Instance.CurrentSkin].UiColor;
            }

            // The undo button background takes the colour of the fifth number entry, so every skin
            // needs at least five NumbersGridItems.
            undoBGImage.color = _gameSkins[ResourceManager.Instance.CurrentSkin].NumbersGridItems[4].Color;
        }

        public Font GetFont()
        {
            return GetCurrentSkin().ItemFont;
        }

        public Color GetBackgroundColorForNumber(int number)
        {
            return GetBackgroundColorForNumber(number, ResourceManager.Instance.CurrentSkin);
        }

        public Sprite GetItemSprite()
        {
            return GetCurrentSkin().ItemSprite;
        }

        public Color GetColorForNumber(int number)
        {
            return GetColorForNumber(number, ResourceManager.Instance.CurrentSkin);
        }

        /// <summary>
        /// An exact Number match wins. Otherwise the first entry whose number shares the requested
        /// number's first character is used, darkened by digit count. Without InvertNumberColor, or
        /// when nothing matches, the skin's flat BackgroundNumberColor is returned.
        /// </summary>
        public Color GetBackgroundColorForNumber(int number, int skinNumber)
        {
            if (_gameSkins[skinNumber].InvertNumberColor)
            {
                foreach (var gridItem in _gameSkins[skinNumber].NumbersGridItems)
                    if (gridItem.Number == number)
                        return gridItem.Color;

                //проверяем числа с разрядом.
                foreach (var gridItem in _gameSkins[skinNumber].NumbersGridItems)
                    if (gridItem.Number.ToString()[0].Equals(number.ToString()[0]))
                    {
                        // Darkens by 0.05 per digit. For example, 256 has 3 digits, so darkening is
                        // 0.15 and each RGB channel of the entry whose number starts with '2' drops by
                        // 0.15. Channels are not clamped here.
                        var darkening = number.ToString().Length * 0.1f / 2;
                        var color = gridItem.Color;
                        color.r -= darkening;
                        color.g -= darkening;
                        color.b -= darkening;
                        return color;
                    }
            }

            return _gameSkins[skinNumber].BackgroundNumberColor;
        }

        public Color GetColorForNumber(int number, int skinNumber)
        {
            // Mirrors GetBackgroundColorForNumber: in an inverted skin the text uses the flat
            // BackgroundNumberColor and the per-number colours go to the background instead.
            if (_gameSkins[skinNumber].InvertNumberColor)
            {
                return _gameSkins[skinNumber].BackgroundNumberColor;
            }

            foreach (var gridItem in _gameSkins[skinNumber].NumbersGridItems)
                if (gridItem.Number == number)
                    return gridItem.Color;

            //проверяем числа с разрядом.
            foreach (var gridItem in _gameSkins[skinNumber].NumbersGridItems)
                if (gridItem.Number.ToString()[0].Equals(number.ToString()[0]))
                {
                    // Example: if 1024 has no exact entry, the first listed entry whose number
                    // starts with '1' is used, with 4 digits × 0.05 = 0.2 taken from each RGB
                    // channel.
                    var darkening = number.ToString().Length * 0.1f / 2;
                    var color = gridItem.Color;
                    color.r -= darkening;
                    color.g -= darkening;
                    color.b -= darkening;
                    return color;
                }

            // Reached only when no entry matches exactly or by leading character; the number is
            // logged and blue is returned.
            Debug.Log("Color for " + number + " don't find in spawner");
            return Color.blue;
        }

        public Color GetLineColorForNumber(int number)
        {
            // Line colour follows the number colour unless the current skin sets
            // IsCustomLineColor; then one fixed CustomLineColor is used for every number.
            if (!GetCurrentSkin().IsCustomLineColor) return GetColorForNumber(number, ResourceManager.Instance.CurrentSkin);
            return GetCurrentSkin().CustomLineColor;
        }

        public List<Skin> GenerateClosedSkinsList()
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so a skin whose "Skin_" index key
            // was never written counts as closed.
            return _gameSkins.Where((t, i) => PlayerPrefs.GetInt("Skin_" + i) == 0).ToList();
        }

        public int GetIdForSkin(Skin skin)
        {
            // Returns -1 when the skin is not in the list.
            return _gameSkins.IndexOf(skin);
        }

        public Sprite GetBackgroundSprite(int skin)
        {
            return _gameSkins[skin].BackgroundSprite;
        }

        public Sprite GetItemSprite(int skin)
        {
            return _gameSkins[skin].ItemSprite;
        }

        public bool IsAllSkinsOpen()
        {
            var resout = true;
         
            // Keys by the skin's Id, not its index. A missing key or any value other than 1 makes
            // the result false, and an empty list yields true.
            for (var i = 0; i < _gameSkins.Count; i++)
            {
                var skinKey = "Skin_" + _gameSkins[i].Id;
                if (!ResourceManager.Instance.ShopSkinValues.ContainsKey(skinKey) ||
                    ResourceManager.Instance.ShopSkinValues[skinKey] != 1) resout = false;
            }

            return resout;
        }

        /// <summary>
        /// Editor context-menu action that orders skins ascending by Sort. List.Sort is not stable,
        /// so skins with equal Sort values may swap places.
        /// </summary>
        [ContextMenu("Sort skins")]
        public void SortSkins()
        {
            _gameSkins.Sort((s1, s2) =>
            {
                if (s1.Sort > s2.Sort)
                    return 1;
                if (s1.Sort < s2.Sort)
                    return -1;
                return 0;
            });
        }
    }
}
