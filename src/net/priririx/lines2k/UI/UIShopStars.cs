/*
 * Runs the window that earns stars through rewarded videos. Each opening clears the watched flag,
 * enables the reward button only when PublishingService reports a video ready, and tracks an
 * impression when it is ready. ClickBuyStars calls a native Android class and, when online,
 * requests the rewarded video. The video callback grants 25 stars on completion and sets
 * IsAlreadyLookedAd.
 */
using UnityEngine;
using UnityEngine.UI;


namespace net.priririx.lines2k.UI
{
    public class UIShopStars : UIWindow
    {
        [SerializeField]
        UIController uiController;
        [SerializeField]
        Button rwdBuyBtn;
        [SerializeField]
        Assets.Scripts.Synonia.Purchaser purchaser;
        [SerializeField]
        Image rwdStarsIcon;

        /// <summary>
        /// Set by every rewarded-video callback, whether the video completed or not, and cleared on
        /// each enable; the offline path never sets it.
        /// </summary>
        bool isAlreadyLookedAd = false;
        public bool IsAlreadyLookedAd { get { return isAlreadyLookedAd; } }

        void OnEnable()
        {
            isAlreadyLookedAd = false;

            // Readiness is checked once per opening, so the button stays disabled even if a video
            // becomes ready while the window is open.
            if (PublishingService.Instance.IsRewardedVideoReady())
            {
                rwdBuyBtn.interactable = true;
                GameAnalytics.Instance.TrackRVImpression("SHOP_STARS_25");
                // The icon takes the button's own normal or disabled color so that it matches the
                // button state.
                rwdStarsIcon.color = rwdBuyBtn.colors.normalColor;
            }
            else
            {
                rwdBuyBtn.interactable = false;
                rwdStarsIcon.color = rwdBuyBtn.colors.disabledColor;
            }
        }

        void OnDisable()
        {
        }

        /// <summary>
        /// All five ids behave the same. Offline, a plain ad is shown with no reward. Online, a
        /// video is shown and 25 stars are added when it completes.
        /// </summary>
        public void ClickBuyStars(int id)
        {
            // Ids outside 0 to 4 match no case and do nothing.
            switch (id)
            {
                case 0:
                    // Offline, the native class gets onShowAd with an empty string and no callback
                    // is registered, so neither stars nor the watched flag change.
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
                        cls.CallStatic("onShowAd", "");
                    }
                    else
                    {
                        AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
                        // The native onShowVideo call comes before the rewarded video is requested
                        // through PublishingService.
                        cls.CallStatic("onShowVideo");
                        // Granted only once the video is watched to the end.
                        PublishingService.Instance.ShowRewardedVideo(OnRewardedVideoComplete);
                    }
                    break;
                case 1:
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
                        cls.CallStatic("onShowAd", "");
                    }
                    else
                    {
                        AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
                        cls.CallStatic("onShowVideo");
                        PublishingService.Instance.ShowRewardedVideo(OnRewardedVideoComplete);
                    }
                    break;
                case 2:
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
                        cls.CallStatic("onShowAd", "");
                    }
                    else
                    {
                        AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
                        cls.CallStatic("onShowVideo");
                        PublishingService.Instance.ShowRewardedVideo(OnRewardedVideoComplete);
                    }
                    break;
                case 3:
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
                        cls.CallStatic("onShowAd", "");
                    }
                    else
                    {
                        AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
                        cls.CallStatic("onShowVideo");
                        PublishingService.Instance.ShowRewardedVideo(OnRewardedVideoComplete);
                    }
                    break;
                case 4:
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
                        cls.CallStatic("onShowAd", "");
                    }
                    else
                    {
                        AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
                        cls.CallStatic("onShowVideo");
                        PublishingService.Instance.ShowRewardedVideo(OnRewardedVideoComplete);
                    }
                    break;
            }
        }

        void OnRewardedVideoComplete(bool isComplete)
        {
            if(isComplete)
            {
                // With 10 stars, a completed video leaves 35. The analytics label is the same one
                // used for the impression in OnEnable.
                ResourceManager.Instance.Stars += 25;
                GameAnalytics.Instance.TrackRVComplete("SHOP_STARS_25");
            }
            isAlreadyLookedAd = true;
        }

        /// <summary>
        /// The eight message-popup handlers, Reload and One alike, each only hide the message
        /// popup.
        /// </summary>
        void ClickIAPNotWorking_ReloadButton()
        {
            uiController.AnimHideMessagePopup();
        }

        void ClickIAPNotWorking_OneButton()
        {
            uiController.AnimHideMessagePopup();
        }

        void ClickIAPMatchFinish_ReloadButton()
        {
            uiController.AnimHideMessagePopup();
        }

        void ClickIAPMatchFinish_OneButton()
        {
            uiController.AnimHideMessagePopup();
        }

        void ClickIAPNoInternetConnection_ReloadButton()
        {
            uiController.AnimHideMessagePopup();
        }

        void ClickIAPNoInternetConnection_OneButton()
        {
            uiController.AnimHideMessagePopup();
        }

        void ClickIAPAlreadyHasGoldSkin_ReloadButton()
        {
            uiController.AnimHideMessagePopup();
        }

        void ClickIAPAlreadyHasGoldSkin_OneButton()
        {
            uiController.AnimHideMessagePopup();
        }
    }
}
