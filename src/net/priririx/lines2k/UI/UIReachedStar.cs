/*
 * Shows the popup that rewards stars when the player reaches a number, and offers a rewarded video
 * that doubles them. UpdateValues fills the title and computes addedStars, and the video callback
 * may double it. ClickContinue then plays a fly-to-counter animation, adds addedStars to
 * ResourceManager.Instance.Stars and asks the UIController to hide the popup. addedStars and
 * isAlreadyLookedAd hold the state shared by these calls, and OnEnable clears the ad flag each
 * time the popup opens.
 */
using DG.Tweening;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace net.priririx.lines2k.UI
{
    public class UIReachedStar : UIWindow
    {
        /// <summary>
        /// PlayerPrefs key set to 1 once a doubling video completes.
        /// </summary>
        private const string REACHED_STAR_POPUP_RWD = "REACHED_STAR_POPUP_RWD";
        
        [SerializeField] private UIController uiController;
        [SerializeField] private Text titleText;
        [SerializeField] private Text starValueText;
        [SerializeField] private Button rwdBtn;
        [SerializeField] private GameObject animStarGameObject;
        [SerializeField] private RectTransform topStarIcon;

        /// <summary>
        /// Set by UpdateAddedStars, doubled by UpdateValues or the video callback, and granted by
        /// ClickContinue.
        /// </summary>
        private int addedStars;
        /// <summary>
        /// Set once the video callback has run, whether or not the video completed, and lets
        /// ClickContinue skip the scene transition.
        /// </summary>
        private bool isAlreadyLookedAd;

        private void OnEnable()
        {
            isAlreadyLookedAd = false;
        }

        /// <summary>
        /// With isAlreadyRwd the base of 5 is doubled at once, so the text shows 10 and the button
        /// is disabled. Otherwise the button is enabled only while a rewarded video is ready, and
        /// only then is an impression tracked.
        /// </summary>
        public void UpdateValues(int num, bool isAlreadyRwd = false)
        {
            titleText.text = $"{Helpers.FormatGameNumber(num)} {LanguageManager.Instance.GetTextValue("Reached")}";
            
            UpdateAddedStars(num);
            
            starValueText.text = addedStars.ToString();

            if (isAlreadyRwd)
            {
                rwdBtn.interactable = false;
                addedStars *= 2;
                starValueText.text = addedStars.ToString();
            }
            else
            {
                rwdBtn.interactable = PublishingService.Instance.IsRewardedVideoReady();
                
                if (PublishingService.Instance.IsRewardedVideoReady())
                {
                    GameAnalytics.Instance.TrackRVImpression("X2STARS");
                }
            }

            GameAnalytics.Instance.TrackPlayProgress("normal", num);
        }

        /// <summary>
        /// Every case, including default, sets 5, so 512 and any other num give the same reward.
        /// </summary>
        private void UpdateAddedStars(int num)
        {
            switch (num)
            {
                case 512:
                    addedStars = 5;
                    break;
                case 1024:
                    addedStars = 5;
                    break;
                case 2048:
                    addedStars = 5;
                    break;
                case 4096:
                    addedStars = 5;
                    break;
                case 8192:
                    addedStars = 5;
                    break;
                case 16384:
                    addedStars = 5;
                    break;
                default:
                    addedStars = 5;
                    break;
            }
        }

        public void ClickAddStarsAfterRwd()
        {
            if (PublishingService.Instance.IsRewardedVideoReady())
            {
                GameAnalytics.Instance.TrackRV("X2STARS");
                
                // Only a completed video doubles the stars (5 becomes 10) and stores the flag, but
                // the ad flag is set either way.
                PublishingService.Instance.ShowRewardedVideo(isComplete =>
                {
                    if (isComplete)
                    {
                        addedStars *= 2;
                        starValueText.text = addedStars.ToString();
                        GameAnalytics.Instance.TrackRVComplete("X2STARS");
                        PlayerPrefs.SetInt(REACHED_STAR_POPUP_RWD, 1);
                    }

                    isAlreadyLookedAd = true;
                });
                
                // Disabled right after the video is requested, so one popup cannot double the
                // reward twice.
                rwdBtn.interactable = false;
            }
        }

        /// <summary>
        /// Both branches run the same three steps in the same order; without a prior video they
        /// wait for the scene transition callback.
        /// </summary>
        public void ClickContinue()
        {
            if (isAlreadyLookedAd)
            {
                AnimCollectStars();
                ResourceManager.Instance.Stars += addedStars;
                uiController.AnimHideReachedStarPopup();
            }
            else
            {
                PublishingService.Instance.ShowSceneTransition(() =>
                {
                    AnimCollectStars();
                    ResourceManager.Instance.Stars += addedStars;
                    uiController.AnimHideReachedStarPopup();
                });
            }
        }

        /// <summary>
        /// Spawns a pooled star at the world origin and runs two sequences at once: scale to 0.2,
        /// hold 0.3 s, then 0.15 (0.5 s in all); move to (-1, 1, 0), then to the top star icon (1 s
        /// in all).
        /// </summary>
        private void AnimCollectStars()
        {
            var starObject = TrashMan.spawn(animStarGameObject);
            starObject.transform.position = Vector3.zero;

            DOTween.Sequence().Append(starObject.transform.DOScale(0.2f, 0.1f))
                .Append(starObject.transform.DOScale(0.2f, 0.3f))
                .Append(starObject.transform.DOScale(0.15f, 0.1f));

            DOTween.Sequence().Append(starObject.transform
                    .DOMove(starObject.transform.position - new Vector3(1, -1), 0.5f))
                .SetEase(Ease.OutSine)
                .Append(starObject.transform.DOMove(topStarIcon.transform.position, 0.5f))
                .OnComplete(() =>
                {
                    // Despawns after the move, which is the longer of the two sequences.
                    TrashMan.despawn(starObject);
                });
        }
    }
}
