/*
 * Fills one skin preview card and animates it in. Show writes a skin's localized title, font,
 * colors and sprites into the card's title, background image and three numbered circles. It then
 * sets those parts to zero scale and pops them back up one after another. ShopPanel calls Show
 * each time this card becomes the selected preview, so every call restarts the entrance. The
 * stagger delays are multiplied by the animationSpeed passed in, while each bounce keeps fixed
 * times.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Synonia.GUI
{
    public class SimpleSkin : MonoBehaviour
    {
        /// <summary>
        /// Объект заголовка
        /// </summary>
        [SerializeField]
        private GameObject _titleGameObject;
        
        /// <summary>
        /// Фоновый объект 
        /// </summary>
        [SerializeField]
        private GameObject _backgroundGameObject;

        /// <summary>
        /// Объект круга 2 
        /// </summary>
        [SerializeField]
        private GameObject _2RoundGameObject;

        /// <summary>
        /// Объект круга 4
        /// </summary>
        [SerializeField]
        private GameObject _4RoundGameObject;

        /// <summary>
        /// Объект круга 8
        /// </summary>
        [SerializeField]
        private GameObject _8RoundGameObject;
        
        /// <summary>
        /// Объект текста 2
        /// </summary>
        [SerializeField]
        private GameObject _2TextMeshRoundGameObject;

        /// <summary>
        /// Объект текста 4
        /// </summary>
        [SerializeField]
        private GameObject _4TextMeshRoundGameObject;

        /// <summary>
        /// Объект текста 8
        /// </summary>
        [SerializeField]
        private GameObject _8TextMeshRoundGameObject;

        /// <summary>
        /// Объект спрайт 2048
        /// </summary>
        [SerializeField]
        private GameObject _backgroundImageGameObject;

        /// <summary>
        /// Начальное положение круга 2
        /// </summary>
        private Vector3 _2defaultPosition;

        // Start is called before the first frame update
        void Start()
        {
            _2defaultPosition = _2RoundGameObject.GetComponent<RectTransform>().anchoredPosition;
        }

        /// <summary>
        /// Показ
        /// </summary>
        public void Show(
            string title,
            Font font, 
            Color textColor, 
            Color backgroundColor, 
            Color twoBackgroundNumbersColor, 
            Color fourBackgroundNumbersColor, 
            Color eigthBackgroundNumbersColor, 
            Color twoColor,
            Color fourColor,
            Color eigthColor,
            Sprite backgroundSprite, 
            Sprite itemSprite, 
            float animationSpeed,
            Color32 shopTitleColor)
        {
            // The title is looked up in SmartLocalization under "Skin" plus the skin name; for
            // example, a name of Classic reads the key SkinClassic.
            _titleGameObject.GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue($"Skin{title}");

            // The circles take the number colors and the shared item sprite, while the digit texts
            // take the per-number background colors and the skin font.
            _2RoundGameObject.GetComponent<Image>().color = twoColor;
            _4RoundGameObject.GetComponent<Image>().color = fourColor;
            _8RoundGameObject.GetComponent<Image>().color = eigthColor;

            _2RoundGameObject.GetComponent<Image>().sprite = itemSprite;
            _4RoundGameObject.GetComponent<Image>().sprite = itemSprite;
            _8RoundGameObject.GetComponent<Image>().sprite = itemSprite;

            _2TextMeshRoundGameObject.GetComponent<Text>().color = twoBackgroundNumbersColor;
            _4TextMeshRoundGameObject.GetComponent<Text>().color = fourBackgroundNumbersColor;
            _8TextMeshRoundGameObject.GetComponent<Text>().color = eigthBackgroundNumbersColor;

            _2TextMeshRoundGameObject.GetComponent<Text>().font = font;
            _4TextMeshRoundGameObject.GetComponent<Text>().font = font;
            _8TextMeshRoundGameObject.GetComponent<Text>().font = font;

            _titleGameObject.GetComponent<Text>().color = shopTitleColor;

            _backgroundImageGameObject.GetComponent<Image>().sprite = backgroundSprite;
            _backgroundImageGameObject.GetComponent<Image>().color = backgroundColor;
            // Color addition works per component, so adding (0,0,0,1) raises only alpha by 1: a
            // background color with alpha 0 ends fully opaque, and RGB is unchanged.
            _backgroundImageGameObject.GetComponent<Image>().color += new Color(0, 0, 0, 1);

            // Staggered pop-in, with delays multiplied by animationSpeed: title at 0.1, circle 2
            // at 0.2, circle 8 at 0.3, circle 4 at 0.4. With a speed of 2, the last one starts at
            // 0.8 s.
            _titleGameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
            StartCoroutine(ZoomPlusAfterDelay(_titleGameObject.GetComponent<RectTransform>(), 0.1f * animationSpeed));

            _2RoundGameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
            StartCoroutine(ZoomPlusAfterDelay(_2RoundGameObject.GetComponent<RectTransform>(), 0.2f * animationSpeed));

            _8RoundGameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
            StartCoroutine(ZoomPlusAfterDelay(_8RoundGameObject.GetComponent<RectTransform>(), 0.3f * animationSpeed));

            _4RoundGameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
            StartCoroutine(ZoomPlusAfterDelay(_4RoundGameObject.GetComponent<RectTransform>(), 0.4f * animationSpeed));
        }

        /// <summary>
        /// Анимация через задержку
        /// </summary>
        /// <param name="rectTransform">Каркас</param>
        /// <param name="delay">Задержка</param>
        private IEnumerator ZoomPlusAfterDelay(RectTransform rectTransform, float delay)
        {
            // Show zeroes the scale first, so this delayed bounce reads as a pop-in.
            yield return new WaitForSeconds(delay);
            ZoomPlusAnimation(rectTransform);
        }

        /// <summary>
        /// Анимация при нажатии
        /// </summary>
        /// <param name="rectTransform">Каркас</param>
        private void ZoomPlusAnimation(RectTransform rectTransform)
        {
            // Rises to 1.1 over 0.3 s and settles at 1 over 0.1 s; animationSpeed does not affect
            // these times.
            DOTween.Sequence()
                .Append(rectTransform.DOScale(1.1f, 0.3f))
                .Append(rectTransform.DOScale(1f, 0.1f));
        }

        /// <summary>
        /// Анимация при нажатии
        /// </summary>
        /// <param name="rectTransform">Каркас</param>
        private void ZoomPlusAnimation(RectTransform rectTransform, float scale)
        {
            // A variant that overshoots to the given scale instead of 1.1 before settling at 1.
            DOTween.Sequence()
                .Append(rectTransform.DOScale(scale, 0.3f))
                .Append(rectTransform.DOScale(1f, 0.1f));
        }
    }
}
