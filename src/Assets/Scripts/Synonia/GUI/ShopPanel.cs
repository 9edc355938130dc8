/*
 * Runs the skin shop panel. When it is created, it builds one hidden preview per entry of
 * GameSkins' skin list under the skins group, and from then on it treats child i as the preview of
 * skin i. Each time the panel is enabled it animates in and shows skin 0. The next and back
 * handlers move a wrapping index and pass it, with the previous index and a slide direction, to a
 * delayed coroutine. That coroutine fills, slides in and scales the new preview and slides the old
 * one out. Ownership is read from PlayerPrefs keys built from the Skin prefix and the index, the
 * star balance in ResourceManager gates the random-skin purchase, and selecting an owned skin
 * raises SetSkinEvent, stores the choice and refreshes the GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Synonia.Data;
using DG.Tweening;
using net.priririx.lines2k;
using Synonia.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Synonia.GUI
{
    public class ShopPanel : MonoBehaviour, IShopPanelEvents
    {
        /// <summary>
        /// Префикс для скинов
        /// </summary>
        private const string Skin = "Skin";

        /// <summary>
        /// Игровой менеджер
        /// </summary>
        [SerializeField]
        private GameObject _gameManagerGameObject;

        /// <summary>
        /// Основной набор скинов
        /// </summary>
        [SerializeField]
        private GameObject _gameSkinsGameObject;

        /// <summary>
        /// Система звезд
        /// </summary>
        [SerializeField]
        private GameObject _starsSystemGameObject;

        /// <summary>
        /// Система рандомных скинов
        /// </summary>
        [SerializeField]
        private GameObject _randomSkinPanelGameObject;

        /// <summary>
        /// Группа скинов
        /// </summary>
        [SerializeField]
        private GameObject _skinsGroupGameObject;

        /// <summary>
        /// Простой скин
        /// </summary>
        [SerializeField]
        private GameObject _simpleSkinGameObject;

        /// <summary>
        /// Следующий скин
        /// </summary>
        [SerializeField]
        private GameObject _nextButtonGameObject;

        /// <summary>
        /// Предыдущий скин
        /// </summary>
        [SerializeField]
        private GameObject _backButtonGameObject;

        /// <summary>
        /// Кнопка закрыть
        /// </summary>
        [SerializeField]
        private GameObject _closeButtonGameObject;

        /// <summary>
        /// Кнопка выбрать
        /// </summary>
        [SerializeField]
        private GameObject _selectButtonGameObject;

        /// <summary>
        /// Кнопка купить рандомный скин
        /// </summary>
        [SerializeField]
        private GameObject _openRandomButtonGameObject;

        /// <summary>
        /// Фон купить рандомный скин
        /// </summary>
        [SerializeField]
        private GameObject _openRandomBackgroundGameObject;

        /// <summary>
        /// Цвет активности
        /// </summary>
        [SerializeField]
        private Color _openRandomBackgroundActiveColor;

        /// <summary>
        /// Цвет недоступности
        /// </summary>
        [SerializeField]
        private Color _openRandomBackgroundPassiveColor;

        /// <summary>
        /// Заголовок
        /// </summary>
        [SerializeField]
        private GameObject _titleGameObject;

        /// <summary>
        /// Выбор скина
        /// </summary>
        [SerializeField]
        private GameObject _selectSkinControlGameObject;

        /// <summary>
        /// Количество звезд
        /// </summary>
        [SerializeField]
        private GameObject _starsCountTextGameObject;

        /// <summary>
        /// Панель информации
        /// </summary>
        [SerializeField]
        private GameObject _informationPanelGameObject;

        /// <summary>
        /// Скорость анимации
        /// </summary>
        [SerializeField]
        private float _animationSpeed = 1;

        /// <summary>
        /// Точка выключенного следующего скина
        /// </summary>
        private Vector2 _defaultNextPosition;

        /// <summary>
        /// Точка выключенного предыдущего скина
        /// </summary>
        private Vector2 _defaultBackPosition;

        /// <summary>
        /// Точка выключенной кнопки открытия скинов
        /// </summary>
        private Vector2 _defaultOpenPosition;

        /// <summary>
        /// Index of the skin being previewed, used in three ways: as a child index in the skins
        /// group, as an index into GameSkins' list, and as the suffix of the PlayerPrefs ownership
        /// key (for example, 3 reads Skin_3).
        /// </summary>
        private int _currentSkin;

        /// <summary>
        /// Signature of SetSkinEvent, which receives the index of the chosen skin; the event is
        /// raised only through OnSetSkinEvent.
        /// </summary>
        public delegate void SetSkin(int skinId);
        public event SetSkin SetSkinEvent;

        /// <summary>
        /// Unity runs Awake before the first OnEnable, so the previews exist and the button rest
        /// positions are captured before Show first moves and animates them.
        /// </summary>
        void Awake()
        {
            var gameSkins = _gameSkinsGameObject.GetComponent<GameSkins>();

            // One preview per skin entry, parented under the group, reset to the group's origin at
            // unit scale and left inactive until ShowCurrentSkinAfterDelay turns on the selected
            // one.
            for(var i = 0; i < gameSkins.GetSkinsList.Count; i++)
            {
                var skin = Instantiate(_simpleSkinGameObject);
                skin.GetComponent<RectTransform>().SetParent(_skinsGroupGameObject.GetComponent<RectTransform>());
                skin.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                skin.GetComponent<RectTransform>().localScale = new Vector3(1, 1);
                skin.SetActive(false);
            }

            // Skin 0 is always marked owned, so it can be selected before any purchase; Show()
            // also starts on index 0.
            PlayerPrefs.SetInt($"{Skin}_0", 1);
            PlayerPrefs.Save();

            // Rest positions of the buttons. Show moves the back and next buttons 500 units
            // sideways and tweens them back to these x values, so they must be read before any
            // such move.
            _defaultBackPosition = _backButtonGameObject.GetComponent<RectTransform>().anchoredPosition;
            _defaultNextPosition = _nextButtonGameObject.GetComponent<RectTransform>().anchoredPosition;
            _defaultOpenPosition = _openRandomButtonGameObject.GetComponent<RectTransform>().anchoredPosition;
        }

        /// <summary>
        /// Every activation, including the first, restarts the shop at skin 0.
        /// </summary>
        void OnEnable()
        {
            Show();
        }

        /// <summary>
        /// Показ
        /// </summary>
        public void Show()
        {
            _currentSkin = 0;
            Show(_currentSkin);
        }

        /// <summary>
        /// Показ
        /// </summary>
        public void Show(int id)
        {
            _currentSkin = id;

            // Hides all previews first, so only the one chosen by the delayed coroutine becomes
            // visible.
            for (var i = 0; i < _skinsGroupGameObject.transform.childCount; i++)
            {
                var skin = _skinsGroupGameObject.transform.GetChild(i).gameObject;
                skin.SetActive(false);
            }

            // The panel pops in from zero to 1.1 and back to 1. With _animationSpeed 1 this takes
            // 0.3 s + 0.1 s, and a value of 2 doubles both, so the field works as a duration
            // multiplier.
            GetComponent<RectTransform>().localScale = Vector3.zero;
            DOTween.Sequence()
                .Append(GetComponent<RectTransform>().DOScale(0, 0))
                .Append(GetComponent<RectTransform>().DOScale(1.1f, 0.3f * _animationSpeed))
                .Append(GetComponent<RectTransform>().DOScale(1, 0.1f * _animationSpeed));

            // Each control is set to scale zero and popped in after its own delay, giving a
            // staggered entrance: title 0.5, back 0.6, next 0.8, close and random button 1.0,
            // select control 1.3, all multiplied by _animationSpeed.
            _titleGameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
            StartCoroutine(ZoomPlusAfterDelay(_titleGameObject.GetComponent<RectTransform>(), 0.5f * _animationSpeed));
        
            _nextButtonGameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
            StartCoroutine(ZoomPlusAfterDelay(_nextButtonGameObject.GetComponent<RectTransform>(), 0.8f * _animationSpeed));
        
            _backButtonGameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
            StartCoroutine(ZoomPlusAfterDelay(_backButtonGameObject.GetComponent<RectTransform>(), 0.6f * _animationSpeed));
        
            _closeButtonGameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
            StartCoroutine(ZoomPlusAfterDelay(_closeButtonGameObject.GetComponent<RectTransform>(), 1f * _animationSpeed));
        
            _selectSkinControlGameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
            StartCoroutine(ZoomPlusAfterDelay(_selectSkinControlGameObject.GetComponent<RectTransform>(), 1.3f * _animationSpeed));

            // When no closed skins remain, the random-purchase button is deactivated; this method
            // only ever deactivates it.
            if (_gameSkinsGameObject.GetComponent<GameSkins>().GenerateClosedSkinsList().Count == 0)
            {
                _openRandomButtonGameObject.SetActive(false);
            }

            _openRandomButtonGameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
            StartCoroutine(ZoomPlusAfterDelay(_openRandomButtonGameObject.GetComponent<RectTransform>(), 1f * _animationSpeed));

            // A last value of -1 matches no child and no direction is given, so the selected
            // preview just tweens to x 0 and scale 1, and nothing slides out.
            ShowCurrentSkin(0.3f, false, false, -1);

            // The 100-star threshold matches the check in RandomSkinButtonClick, so the background
            // color shows whether a purchase would go through.
            if (ResourceManager.Instance.Stars < 100)
            {
                _openRandomBackgroundGameObject.GetComponent<Image>().color = _openRandomBackgroundPassiveColor;
            }
            else
            {
                _openRandomBackgroundGameObject.GetComponent<Image>().color = _openRandomBackgroundActiveColor;
            }

            // The back and next buttons start 500 units off to each side and slide to their rest x
            // over 1 s; this time is not scaled by _animationSpeed.
            _backButtonGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-500, _defaultBackPosition.y);
            _nextButtonGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(500, _defaultNextPosition.y);

            _backButtonGameObject.GetComponent<RectTransform>().DOAnchorPosX(_defaultBackPosition.x, 1);
            _nextButtonGameObject.GetComponent<RectTransform>().DOAnchorPosX(_defaultNextPosition.x, 1);

            _starsCountTextGameObject.GetComponent<Text>().text = ResourceManager.Instance.Stars.ToString();
        }

        /// <summary>
        /// Скрыть
        /// </summary>
        public void Hide()
        {
            // The reverse of the pop-in: a short bounce to 1.1, then a shrink to zero. Total time
            // is 0.1 + 0.1 + 0.3 = 0.5 s times _animationSpeed, which is the wait CloseButtonClick
            // uses before deactivating the panel.
            DOTween.Sequence()
                .Append(GetComponent<RectTransform>().DOScale(1.1f, 0.1f * _animationSpeed))
                .Append(GetComponent<RectTransform>().DOScale(1, 0.1f * _animationSpeed))
                .Append(GetComponent<RectTransform>().DOScale(0, 0.3f * _animationSpeed));
        }

        /// <summary>
        /// Кнопка вперед
        /// </summary>
        public void NextButtonClick()
        {
            ZoomPlusAnimation(_nextButtonGameObject.GetComponent<RectTransform>());

            // The old index is kept so the coroutine can slide that preview out. The index wraps:
            // with 5 previews, index 4 becomes 5, which exceeds 4, so it returns to 0.
            var tempCurrentSkin = _currentSkin;
            _currentSkin++;

            if (_currentSkin > _skinsGroupGameObject.transform.childCount - 1)
            {
                _currentSkin = 0;
            }

            // fromRight means the new preview enters from x 500 and the old one leaves towards
            // -500.
            ShowCurrentSkin(0, false, true, tempCurrentSkin);
        }

        /// <summary>
        /// Кнопка назад
        /// </summary>
        public void BackButtonClick()
        {
            ZoomPlusAnimation(_backButtonGameObject.GetComponent<RectTransform>());

            var tempCurrentSkin = _currentSkin;
            _currentSkin--;

            // Going below 0 wraps to the last preview; for example, 0 becomes 4 when there are 5
            // previews.
            if (_currentSkin < 0)
            {
                _currentSkin = _skinsGroupGameObject.transform.childCount - 1;
            }

            // fromLeft means the new preview enters from x -500 and the old one leaves towards
            // 500.
            ShowCurrentSkin(0, true, false, tempCurrentSkin);
        }

        /// <summary>
        /// Показать текущий скин
        /// </summary>
        /// <param name="delay">Сдвиг времени</param>
        /// <param name="fromLeft">Влево</param>
        /// <param name="fromRight">Вправо</param>
        private void ShowCurrentSkin(float delay, bool fromLeft, bool fromRight, int last)
        {
            // The callers in this class set at most one of fromLeft and fromRight; last is the
            // index to slide out, or -1 for none.
            StartCoroutine(ShowCurrentSkinAfterDelay(0.5f, fromLeft, fromRight, last));
        }

        /// <summary>
        /// Основной метод показа скина
        /// </summary>
        /// <param name="delay">Задержка</param>
        /// <param name="fromLeft">Слева</param>
        /// <param name="fromRight">Справа</param>
        /// <param name="last">Последний скин</param>
        private IEnumerator ShowCurrentSkinAfterDelay(float delay, bool fromLeft, bool fromRight, int last)
        {
            yield return new WaitForSeconds(delay);

            var gameSkins = _gameSkinsGameObject.GetComponent<GameSkins>();

            // Every preview is handled on each run: the selected one is filled and shown, the
            // previous one animates out and is then disabled, and all others are deactivated at
            // once.
            for (var i = 0; i < _skinsGroupGameObject.transform.childCount; i++)
            {
                var skinGameObject = _skinsGroupGameObject.transform.GetChild(i).gameObject;
                if (i == _currentSkin)
                {
                    skinGameObject.SetActive(true);
                    // Passes skin i's name, font, UI and background colors, the per-number colors
                    // for tiles 2, 4 and 8, both sprites, the animation speed and the title color;
                    // SimpleSkin.Show then restarts its own staggered pop-in.
                    skinGameObject.GetComponent<SimpleSkin>().Show(
                        gameSkins.GetSkinsList[i].Name,
                        gameSkins.GetSkinsList[i].ItemFont,
                        gameSkins.GetSkinsList[i].UiColor,
                        gameSkins.GetSkinsList[i].BackgroundColor,
                        gameSkins.GetBackgroundColorForNumber(2, i),
                        gameSkins.GetBackgroundColorForNumber(4, i),
                        gameSkins.GetBackgroundColorForNumber(8, i),
                        gameSkins.GetColorForNumber(2, i),
                        gameSkins.GetColorForNumber(4, i),
                        gameSkins.GetColorForNumber(8, i),
                        gameSkins.GetBackgroundSprite(i),
                        gameSkins.GetItemSprite(i),
                        _animationSpeed,
                        gameSkins.GetSkinsList[i].ShopTitleColor);
                    // The start position is set before the tween so the preview visibly slides in;
                    // with no direction, it tweens from wherever it already is.
                    if (fromLeft)
                    {
                        skinGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-500, 0);
                    }
                    if (fromRight)
                    {
                        skinGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(500, 0);
                    }

                    skinGameObject.GetComponent<RectTransform>().DOAnchorPosX(0, 0.3f * _animationSpeed);
                    skinGameObject.GetComponent<RectTransform>().DOScale(1, 0.3f * _animationSpeed);

                    // GetInt returns 0 for a missing key, so any skin not explicitly marked 1
                    // counts as locked, and its select button is hidden and shrunk.
                    if (PlayerPrefs.GetInt($"{Skin}_{_currentSkin}") == 1)
                    {
                        _selectButtonGameObject.SetActive(true);
                        _selectButtonGameObject.GetComponent<Image>().color = _openRandomBackgroundActiveColor;
                        _selectButtonGameObject.GetComponent<RectTransform>().DOScale(1, 0.3f);
                    }
                    else
                    {
                        _selectButtonGameObject.SetActive(false);
                        _selectButtonGameObject.GetComponent<Image>().color = _openRandomBackgroundPassiveColor;
                        _selectButtonGameObject.GetComponent<RectTransform>().DOScale(0, 0.3f);
                    }
                }
                else
                {
                    // The outgoing preview moves the opposite way from the incoming one and
                    // shrinks. It is deactivated after the same 0.3 × _animationSpeed, once its
                    // tweens have run.
                    if (i == last)
                    {
                        if (fromLeft)
                        {
                            skinGameObject.GetComponent<RectTransform>().DOAnchorPosX(500, 0.3f * _animationSpeed);
                            skinGameObject.GetComponent<RectTransform>().DOScale(0, 0.3f * _animationSpeed);
                        }
                        if (fromRight)
                        {
                            skinGameObject.GetComponent<RectTransform>().DOAnchorPosX(-500, 0.3f * _animationSpeed);
                            skinGameObject.GetComponent<RectTransform>().DOScale(0, 0.3f * _animationSpeed);
                        }
                        StartCoroutine(DisableAfterDelay(skinGameObject, 0.3f * _animationSpeed));
                    }
                    else
                    {
                        skinGameObject.SetActive(false);
                    }

                }
            }
        }

        /// <summary>
        /// Закрытия
        /// </summary>
        public void CloseButtonClick()
        {
            // The panel is deactivated 0.5 × _animationSpeed after Hide starts, which is the full
            // length of Hide's sequence.
            ZoomPlusAnimation(_closeButtonGameObject.GetComponent<RectTransform>());
            Hide();
            StartCoroutine(CloseShopAfterDelay(gameObject, 0.5f * _animationSpeed));
        }

        /// <summary>
        /// Нажатие на кнопку купить рандомный
        /// </summary>
        public void RandomSkinButtonClick()
        {
            ZoomPlusAnimation(_openRandomButtonGameObject.GetComponent<RectTransform>());

            // Uses the same 100-star threshold as the color chosen in Show. The dialog panel and
            // the localization manager for the refusal text are both found by type in the scene.
            if (ResourceManager.Instance.Stars >= 100)
            {
                FindObjectOfType<DialogsPanel>().ShowRandomSkin();
            }
            else
            {
                _informationPanelGameObject.SetActive(true);
                _informationPanelGameObject.GetComponent<InformationPanel>().Show(1, FindObjectOfType<LocalizationManager>().GetSting("YouNeedMoreStars"));
            }
        }

        /// <summary>
        /// Выбрать текущий скин
        /// </summary>
        public void SelectCurrentSkin()
        {
            ZoomPlusAnimation(_selectSkinControlGameObject.GetComponent<RectTransform>());

            // Only skins flagged 1 in PlayerPrefs can be applied; for any other skin the
            // BeforeOpenRandom message is shown instead.
            if (PlayerPrefs.GetInt($"{Skin}_{_currentSkin}") == 1)
            {
                Hide();
                StartCoroutine(CloseShopAfterDelayAndChangeSckin(gameObject, 0.5f));

                // Within this call the event is raised, the panel is deactivated, the choice is
                // stored in ResourceManager and the GameManager is refreshed.
                OnSetSkinEvent(_currentSkin);
                gameObject.SetActive(false);

                ResourceManager.Instance.CurrentSkin = _currentSkin;
                _gameManagerGameObject.GetComponent<GameManager>().Refresh();
            }
            else
            {
                _informationPanelGameObject.SetActive(true);
                _informationPanelGameObject.GetComponent<InformationPanel>().Show(1, FindObjectOfType<LocalizationManager>().GetSting("BeforeOpenRandom"));
            }
        }

        /// <summary>
        /// Закрыть магазин через задержку и сменить скин
        /// </summary>
        private IEnumerator CloseShopAfterDelayAndChangeSckin(GameObject activeGameObject, float delay)
        {
            // After the delay, raises SetSkinEvent, deactivates the given object and stores the
            // skin; the GameManager refresh is postponed 0.3 s through a DOTween delayed call
            // instead of this coroutine.
            yield return new WaitForSeconds(delay);

            OnSetSkinEvent(_currentSkin);
            activeGameObject.SetActive(false);

            ResourceManager.Instance.CurrentSkin = _currentSkin;
            DOVirtual.DelayedCall(0.3f, () =>
            {
                _gameManagerGameObject.GetComponent<GameManager>().Refresh();
            });
        }

        /// <summary>
        /// Закрыть магазин через времм
        /// </summary>
        private IEnumerator CloseShopAfterDelay(GameObject activeGameObject, float delay)
        {
            yield return new WaitForSeconds(delay);
            // CloseButtonClick passes the panel itself, so this turns the whole shop off.
            activeGameObject.SetActive(false);
        }

        /// <summary>
        /// Выключить объект
        /// </summary>
        /// <param name="activeGameObject">Активный объект</param>
        private IEnumerator DisableAfterDelay(GameObject activeGameObject, float delay)
        {
            // Used for the outgoing preview, with a delay equal to the length of its slide-out
            // tween.
            yield return new WaitForSeconds(delay);
            activeGameObject.SetActive(false);
        }

        /// <summary>
        /// Анимация через задержку
        /// </summary>
        /// <param name="rectTransform">Каркас</param>
        /// <param name="delay">Задержка</param>
        private IEnumerator ZoomPlusAfterDelay(RectTransform rectTransform, float delay)
        {
            // Callers set the scale to zero first, so this delayed bounce acts as a pop-in.
            yield return new WaitForSeconds(delay);
            ZoomPlusAnimation(rectTransform);
        }

        /// <summary>
        /// Анимация при нажатии
        /// </summary>
        /// <param name="rectTransform">Каркас</param>
        private void ZoomPlusAnimation(RectTransform rectTransform)
        {
            // The bounce used for clicks and entrances: up to 1.1 over 0.3 s, then back to 1 over
            // 0.1 s; these times ignore _animationSpeed.
            DOTween.Sequence()
                .Append(rectTransform.DOScale(1.1f, 0.3f))
                .Append(rectTransform.DOScale(1, 0.1f));
        }

        /// <summary>
        /// Анимация при нажатии
        /// </summary>
        /// <param name="rectTransform">Каркас</param>
        private void ZoomPlusAnimation(RectTransform rectTransform, float scale)
        {
            // The same bounce, but overshooting to the given scale before settling at 1.
            DOTween.Sequence()
                .Append(rectTransform.DOScale(scale, 0.3f))
                .Append(rectTransform.DOScale(1, 0.1f));
        }

        protected virtual void OnSetSkinEvent(int skinid)
        {
            // Null-conditional invoke: with no subscribers, nothing happens.
            SetSkinEvent?.Invoke(skinid);
        }
    }
}
