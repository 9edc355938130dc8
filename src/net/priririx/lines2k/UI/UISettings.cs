/*
 * Mirrors sound, music, no-ads and sign-in state in the settings window and forwards button
 * clicks. OnEnable subscribes to change events, then calls each handler once with the current
 * value, because the events only report later changes. OnDisable removes the same handlers. A
 * coroutine started in OnEnable refreshes the sign-in button every half second. Restoring
 * purchases is rate-limited and is blocked by a PlayerPrefs flag once any restore finishes.
 * Several buttons call static methods on an Android Java class.
 */
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Synonia.Data;
using Assets.Scripts.Synonia;

namespace net.priririx.lines2k.UI
{
    public class UISettings : UIWindow
    {
        [SerializeField] private UIController uiContoller;
        /// <summary>
        /// Used only for the restore-complete event; the restore request itself goes through
        /// purchaser.
        /// </summary>
        [SerializeField] private Purchaser iap;

        [SerializeField] private Purchaser purchaser;
        [SerializeField] private SoundManager soundManager;

        [SerializeField] private Image soundButtonImage;
        [SerializeField] private Sprite soundOnSprite;
        [SerializeField] private Sprite soundOffSprite;

        [SerializeField] private Image musicButtonImage;
        [SerializeField] private Sprite musicOnSprite;
        [SerializeField] private Sprite musicOffSprite;

        [SerializeField] private Button isNoAdsButton;
        [SerializeField] private Text isNoAdsText;

        [SerializeField] private Color32 activeColorIsNoAds;
        [SerializeField] private Color32 disableColorIsNoAds;

        [SerializeField] private Color32 activeColorRestorePurchases;
        [SerializeField] private Color32 disableColorRestorePurchases;
        [SerializeField] private Button restorePurchasesButton;

        [SerializeField] [Header("Play game services button")]
        private Button gpgBtn;
        [SerializeField] private Text gpgText;
        [SerializeField] private Image gpgIcon;
        [SerializeField] private Sprite gpgActiveIcon;
        [SerializeField] private Sprite gpgDeactiveIcon;

        private float latestClickRestore;
        private Coroutine coroutineUpdateGPGBtn;

        private void Start()
        {
            // Hidden at start, and nothing in this class shows it again.
            restorePurchasesButton.gameObject.SetActive(false);
            gpgBtn.gameObject.SetActive(true);
        }

        private void OnEnable()
        {
            ResourceManager.Instance.OnChangeIsNoAds += ResourceManager_OnChangeIsNoAds;
            iap.OnRestorePurchasesComplete += IAP_OnRestorePurchasesComplete;
            soundManager.OnChangeEnabledSound += SoundManager_OnChangeEnabledSound;
            soundManager.OnChangeEnabledMusic += SoundManager_OnChangeEnabledMusic;

            // Sets the icons from the current values before any change event arrives.
            SoundManager_OnChangeEnabledSound(soundManager.IsSoundEnabled);
            SoundManager_OnChangeEnabledMusic(soundManager.IsMusicEnabled);
            ResourceManager_OnChangeIsNoAds(ResourceManager.Instance.IsNoAds);
            LanguageManager.Instance.OnChangeLanguage += LanguageManager_OnChangeLanguage;

            // Stops a loop left from an earlier enable, so only one polling loop runs.
            if (coroutineUpdateGPGBtn != null)
            {
                StopCoroutine(coroutineUpdateGPGBtn);
            }

            coroutineUpdateGPGBtn = StartCoroutine(UpdateGPGBtnCoroutine());
        }

        private void OnDisable()
        {
            // Each unsubscribe is guarded, so teardown never touches a manager or reference that
            // is already gone.
            if (soundManager != null)
            {
                soundManager.OnChangeEnabledSound -= SoundManager_OnChangeEnabledSound;
                soundManager.OnChangeEnabledMusic -= SoundManager_OnChangeEnabledMusic;
            }

            if (iap != null)
            {
                iap.OnRestorePurchasesComplete -= IAP_OnRestorePurchasesComplete;
            }

            if (!ResourceManager.IsNull)
            {
                ResourceManager.Instance.OnChangeIsNoAds -= ResourceManager_OnChangeIsNoAds;
            }

            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= LanguageManager_OnChangeLanguage;
            }

            if (coroutineUpdateGPGBtn != null)
            {
                StopCoroutine(coroutineUpdateGPGBtn);
            }
        }

        /// <summary>
        /// Sign-in state has no change event here, so the button is polled every 0.5 s until
        /// OnDisable stops the loop.
        /// </summary>
        private IEnumerator UpdateGPGBtnCoroutine()
        {
            while (true)
            {
                UpdateGPGBtn();
                yield return new WaitForSeconds(0.5f);
            }
        }

        private void LanguageManager_OnChangeLanguage(LanguageManager thisLanguageManager)
        {
            UpdateGPGBtn();
        }

        private void SoundManager_OnChangeEnabledSound(bool value)
        {
            soundButtonImage.sprite = (value) ? soundOnSprite : soundOffSprite;
        }

        private void SoundManager_OnChangeEnabledMusic(bool value)
        {
            musicButtonImage.sprite = (value) ? musicOnSprite : musicOffSprite;
        }

        /// <summary>
        /// When no-ads is on, the label takes the disabled color.
        /// </summary>
        private void ResourceManager_OnChangeIsNoAds(bool value)
        {
            isNoAdsText.color = (value) ? disableColorIsNoAds : activeColorIsNoAds;
        }

        /// <summary>
        /// Calls the static Java method onRate through Unity's Android bridge, whatever the current
        /// sign-in state.
        /// </summary>
        public void ClickGPGSign()
        {
            AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
            cls.CallStatic("onRate");
        }

        public void UpdateGPGBtn()
        {
            gpgText.text = (GameServicesIntegration.Instance.IsAuthenticated)
                ? LanguageManager.Instance.GetTextValue("GPGSignOut")
                : LanguageManager.Instance.GetTextValue("GPGSignIn");

            // When signed in, the button shows the sign-out label with the deactive icon;
            // otherwise it shows sign-in with the active icon.
            gpgIcon.sprite = (GameServicesIntegration.Instance.IsAuthenticated) ? gpgDeactiveIcon : gpgActiveIcon;
        }

        public void ShowLeaderboard()
        {
            AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
            cls.CallStatic("onShowMore");
        }

        public void ShowAchievements()
        {
            AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
            cls.CallStatic("onExit");
        }

        /// <summary>
        /// Calls the same Java method as ShowLeaderboard.
        /// </summary>
        public void BuyRemoveAds()
        {
            AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
            cls.CallStatic("onShowMore");
        }

        /// <summary>
        /// Ignores clicks within 0.5 s of the last accepted click. With latestClickRestore at 10.0,
        /// a click at 10.3 is dropped and one at 10.6 goes through. Ignored clicks leave the
        /// timestamp unchanged.
        /// </summary>
        public void RestorePurchases()
        {
            if (latestClickRestore + 0.5f < Time.time)
            {
                // Once any restore has completed, a click only plays a negative sound.
                if (PlayerPrefs.GetInt("IS_ALREADY_RESTORE", 0) == 1)
                {
                    soundManager.PlaySound("UINegativeClick");
                }
                else
                {
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        uiContoller.MessagePopupWindow.SetValues(UIMessagePopup.MessageType.OneBtn,
                            LanguageManager.Instance.GetTextValue("NoInternetConnection"),
                            () => { uiContoller.AnimHideMessagePopup(); },
                            () => { uiContoller.AnimHideMessagePopup(); }
                        );

                        uiContoller.AnimShowMessagePopup();
                    }
                    else
                    {
                        purchaser.RestorePurchases();
                    }

                    // Plays both when the no-internet popup shows and when a restore is requested.
                    soundManager.PlaySound("UIClick");
                }

                latestClickRestore = Time.time;
            }
        }

        private void IAP_OnRestorePurchasesComplete(bool result)
        {
            if (result)
            {
                uiContoller.MessagePopupWindow.SetValues(UIMessagePopup.MessageType.OneBtn,
                    LanguageManager.Instance.GetTextValue("RestoredSuccessfully"),
                    () => { uiContoller.AnimHideMessagePopup(); },
                    () => { uiContoller.AnimHideMessagePopup(); }
                );
            }
            else
            {
                uiContoller.MessagePopupWindow.SetValues(UIMessagePopup.MessageType.OneBtn,
                    LanguageManager.Instance.GetTextValue("NoPreviouslyMadePurchases"),
                    () => { uiContoller.AnimHideMessagePopup(); },
                    () => { uiContoller.AnimHideMessagePopup(); }
                );
            }

            uiContoller.AnimShowMessagePopup();

            // Set whatever the result, so a failed or empty restore also blocks later attempts.
            PlayerPrefs.SetInt("IS_ALREADY_RESTORE", 1);
            UpdateRestorePurchasesBtn();
        }

        /// <summary>
        /// Checks the same flag as RestorePurchases; in this class it runs only after a restore
        /// completes.
        /// </summary>
        private void UpdateRestorePurchasesBtn()
        {
            if (PlayerPrefs.GetInt("IS_ALREADY_RESTORE", 0) == 1)
            {
                restorePurchasesButton.image.color = disableColorRestorePurchases;
            }
            else
            {
                restorePurchasesButton.image.color = activeColorRestorePurchases;
            }
        }
    }
}
