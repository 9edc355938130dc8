/*
 * Opens a random locked skin in exchange for 100 stars each time the panel is enabled, and
 * animates the reveal. Show charges the stars, picks a skin from the GameSkins closed list, marks
 * it owned in PlayerPrefs, raises OpenSkinEvent and starts the tweens. Update then counts the star
 * label down step by step. GetButtonClick shrinks the panel and, after a short delay, opens the
 * shop dialog on the skin id that Show stored.
 */
using System.Collections;
using System.Collections.Generic;
using net.priririx.lines2k;
using UnityEngine.UI;
using UnityEngine;
using Assets.Scripts.Synonia.Data;
using DG.Tweening;
using Assets.Scripts.Tallerel.Particles;

namespace Assets.Scripts.Synonia.GUI
{
    public class RandomSkinPanel : MonoBehaviour
    {
        public delegate void OpenSkin(int skinId);
        public event OpenSkin OpenSkinEvent;

        /// <summary>
        /// Multiplies the panel's own scale durations and pop-in delays, so 2 makes them twice as
        /// long; the Get button bobbing and the star label tweens don't use it.
        /// </summary>
        [SerializeField]
        private float _animationSpeed;
        [SerializeField]
        private GameObject _gameManagerGameObject;
        [SerializeField]
        private GameObject _skinsGameObject;
        [SerializeField]
        private GameObject _shopPanelGameObject;
        [SerializeField]
        private GameObject _giftImageGameObject;
        [SerializeField]
        private GameObject _getButtonGameObject;
        [SerializeField]
        private GameObject _starsCountTextGameObject;
        [SerializeField]
        private GameObject _starsSystemGameObject;

        /// <summary>
        /// The star value the label shows during the countdown; Update lowers it from _startStars
        /// to _startStars - 100.
        /// </summary>
        private int _currentStars;
        private int _startStars;
        /// <summary>
        /// Seconds that must build up in _deltaTimeToChangeText before the countdown begins
        /// decrementing.
        /// </summary>
        private float _deltaToChangeText = 0.1f;
        private float _deltaTimeToChangeText;
        /// <summary>
        /// Set by Show and read later by ShowShopAfterDelay, so the shop opens on the skin just
        /// won.
        /// </summary>
        private int _openSkinId;
        /// <summary>
        /// Kept so the looping bob can be killed before a new one starts; otherwise loops would
        /// stack on repeated openings.
        /// </summary>
        private Sequence _getButtonSequence;

        /// <summary>
        /// Each activation runs a full opening, including the 100-star charge and a new skin.
        /// </summary>
        private void OnEnable()
        {
            Show();
        }

        public void Show()
        {
            FindObjectOfType<SoundManager>().PlaySound("OpenPack");

            GetComponent<RectTransform>().localScale = Vector3.zero;

            // The zero-duration first step snaps the scale to 0 inside the sequence, then it
            // overshoots to 1.1 and settles at 1.
            DOTween.Sequence()
                .Append(GetComponent<RectTransform>().DOScale(0, 0))
                .Append(GetComponent<RectTransform>().DOScale(1.1f, 0.3f * _animationSpeed))
                .Append(GetComponent<RectTransform>().DOScale(1, 0.1f * _animationSpeed));


            // Finishes any running tween on the gift first, so that tween can't overwrite the zero
            // scale set next.
            _giftImageGameObject.GetComponent<RectTransform>().DOComplete();
            _giftImageGameObject.GetComponent<RectTransform>().localScale = Vector3.zero;

            // The gift and the Get button stay hidden until 1 × _animationSpeed seconds have
            // passed, then pop in.
            StartCoroutine(ZoomPlusAfterDelay(_giftImageGameObject.GetComponent<RectTransform>(), 1f * _animationSpeed));

            _getButtonGameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
            StartCoroutine(ZoomPlusAfterDelay(_getButtonGameObject.GetComponent<RectTransform>(), 1f * _animationSpeed));

            // Loops forever, bobbing the Get button between y 100 and 105, until the next opening
            // kills it.
            if (_getButtonSequence != null)
                _getButtonSequence.Kill();
            _getButtonSequence = DOTween.Sequence()
                .PrependInterval(0.5f)
                .Append(_getButtonGameObject.GetComponent<RectTransform>().DOAnchorPosY(100, 0.1f))
                .Append(_getButtonGameObject.GetComponent<RectTransform>().DOAnchorPosY(105, 0.3f))
                .Append(_getButtonGameObject.GetComponent<RectTransform>().DOAnchorPosY(100, 0.1f))
                .SetLoops(-1);

            // Both counters start at the old total so Update can count down from it, while Stars
            // drops by 100 at once; there is no check here that it held at least 100. For 350
            // stars the label runs down to 250 while Stars already holds 250.
            _currentStars = ResourceManager.Instance.Stars;
            _startStars = ResourceManager.Instance.Stars;
            ResourceManager.Instance.Stars = _startStars - 100;
            _openSkinId = GenerateOpendSkinId();
            // The skin is marked owned under "Skin_" plus its id and saved before listeners hear
            // of it.
            PlayerPrefs.SetInt("Skin_" + _openSkinId, 1);
            PlayerPrefs.Save();

            if (OpenSkinEvent != null)
                OpenSkinEvent(_openSkinId);

            FindObjectOfType<ParticlesCustom>().PlayParticle("Firework");

            GameServicesIntegration.Instance.ReportAchievement("YOUR_ACHIEVEMENT_ID");
        }

        /// <summary>
        /// Random.Range with int bounds excludes the upper one, so the index falls in 0..Count-1;
        /// the closed list must not be empty.
        /// </summary>
        private int GenerateOpendSkinId()
        {
            var closedSkins = _skinsGameObject.GetComponent<GameSkins>().GenerateClosedSkinsList();
            int randomIndex = Random.Range(0, closedSkins.Count);

            return _skinsGameObject.GetComponent<GameSkins>().GetIdForSkin(closedSkins[randomIndex]);
        }

        /// <summary>
        /// The timer is never reset after a step, so once 0.1 s has built up the count drops by one
        /// every frame until it reaches _startStars - 100. The label is scaled to 1.3 while the
        /// count is still at the start value and back to 1 on the last step.
        /// </summary>
        void Update()
        {
            if (_currentStars > _startStars - 100)
            {
                if (_currentStars == _startStars)
                {
                    _starsCountTextGameObject.GetComponent<RectTransform>().DOScale(1.3f, 0.3f);
                }

                if (_deltaTimeToChangeText >= _deltaToChangeText)
                {
                    _currentStars--;
                    _starsCountTextGameObject.GetComponent<Text>().text = _currentStars.ToString();
                }

                if (_currentStars == _startStars - 100)
                {
                    _starsCountTextGameObject.GetComponent<RectTransform>().DOScale(1, 0.3f);
                }

                _deltaTimeToChangeText += Time.deltaTime;
            }
        }

        /// <summary>
        /// Hide doesn't deactivate the panel; the shop dialog opens 0.4 s later, a fixed delay not
        /// scaled by _animationSpeed.
        /// </summary>
        public void GetButtonClick()
        {
            Hide();
            StartCoroutine(ShowShopAfterDelay(gameObject, 0.4f));
        }

        /// <summary>
        /// Overshoots to 1.1, returns to 1, then shrinks to 0, taking 0.5 × _animationSpeed seconds
        /// in total.
        /// </summary>
        public void Hide()
        {
            DOTween.Sequence()
                .Append(GetComponent<RectTransform>().DOScale(1.1f, 0.1f * _animationSpeed))
                .Append(GetComponent<RectTransform>().DOScale(1, 0.1f * _animationSpeed))
                .Append(GetComponent<RectTransform>().DOScale(0, 0.3f * _animationSpeed));
        }

        IEnumerator ShowShopAfterDelay(GameObject activeGameObject, float delay)
        {
            yield return new WaitForSeconds(delay);

            FindObjectOfType<DialogsPanel>().ShowShopDialog(_openSkinId);

            FindObjectOfType<ParticlesCustom>().PlayParticle("Firework", 0.5f);
        }

        IEnumerator DisableAfterDelay(GameObject activeGameObject, float delay)
        {
            yield return new WaitForSeconds(delay);
            activeGameObject.SetActive(false);
        }

        IEnumerator ZoomPlusAfterDelay(RectTransform rectTransform, float delay)
        {
            yield return new WaitForSeconds(delay);
            ZoomPlusAnimation(rectTransform);
        }

        private void ZoomPlusAnimation(RectTransform rectTransform)
        {
            DOTween.Sequence()
                .Append(rectTransform.DOScale(1.1f, 0.3f))
                .Append(rectTransform.DOScale(1, 0.1f));
        }

        /// <summary>
        /// Same pop as the overload above, but overshooting to the given scale instead of 1.1.
        /// </summary>
        private void ZoomPlusAnimation(RectTransform rectTransform, float scale)
        {
            DOTween.Sequence()
                .Append(rectTransform.DOScale(scale, 0.3f))
                .Append(rectTransform.DOScale(1, 0.1f));
        }

        /// <summary>
        /// Copies the delegate to a local first, so an unsubscribe between the null check and the
        /// call can't leave it null.
        /// </summary>
        protected virtual void OnOpenSkinEvent(int skinid)
        {
            OpenSkin handler = OpenSkinEvent;
            if (handler != null)
            {
                handler(skinid);
            }
        }
    }
}
