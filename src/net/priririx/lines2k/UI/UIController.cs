/*
 * Keeps the game's UI in step with the game state and runs every window and popup's show and hide
 * animations. GameManager state-change and launch events, and GridMatch new-maximum events, arrive
 * through handlers subscribed in OnEnable; those handlers open or close windows that slide in from
 * y = 1000 over a dimmed background. Public Click/Change methods, wired to UI buttons, usually
 * just ask GameManager for a new state and let the state-change handler redraw. Escape is routed
 * in Update: it closes the topmost open popup first and otherwise acts on the current state.
 * Several hide methods ignore calls that come too soon, using Time.time stamps kept in fields, and
 * the reached-star popup's open state is saved in PlayerPrefs so it can be shown again next
 * launch.
 */
using Assets.Scripts.Synonia;
using Assets.Scripts.Synonia.Grid;
using DG.Tweening;
using net.priririx.lines2k;
using SmartLocalization;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace net.priririx.lines2k.UI {

    /// <summary>
    /// Needs gameManager and gridMatch assigned in the inspector before OnEnable runs, because
    /// OnEnable subscribes to them without null checks.
    /// </summary>
    public class UIController : MonoBehaviour {
        // save states for Reached Star Popup
        private const string REACHED_STAR_POPUP_STATUS = "REACHED_STAR_POPUP_STATUS";
        /// <summary>
        /// PlayerPrefs key that is reset to 0 with the status key when the reached-star popup
        /// closes; this class never sets it to any other value.
        /// </summary>
        private const string REACHED_STAR_POPUP_RWD = "REACHED_STAR_POPUP_RWD";

        /// <summary>
        /// Source of game state and its change events; most state-driven window changes in this
        /// class start from its OnChangeGameState event.
        /// </summary>
        [SerializeField] private GameManager gameManager;
        [SerializeField] private GridMatch gridMatch;

        [Header("UI")]
        [SerializeField] private Image bgFade;
        [SerializeField] private UIWindow menu;
        [SerializeField] private UIWindow pause;
        [SerializeField] private UISettings settings;
        [SerializeField] private UIGameOver gameOver;
        [SerializeField] private UISkins skins;
        [SerializeField] private UIRateUs rateUs;
        [SerializeField] private UIWindow loading;
        [SerializeField] private UINoMoreMovesPopup noMoreMoves;
        [SerializeField] private UIRevive revive;
        [SerializeField] private Image bgFadeRateUs;

        [Header("UI Message popup")]
        [SerializeField] private Image bgFadeWindowPopup;
        [SerializeField] private UIMessagePopup messagePopupWindow;

        [Header("Popups")]
        [SerializeField] private Image bgFadeWelcomeBackPopup;
        [SerializeField] private UIWindow welcomeBackPopup;
        [SerializeField] private Image bgFadeReachedStarPopup;
        [SerializeField] private UIReachedStar reachedStarPopup;
        [SerializeField] private Image bgFadeShopStarsPopup;
        [SerializeField] private UIShopStars shopStarsPopup;

        #region Get-Set
        public UIMessagePopup MessagePopupWindow {
            get { return messagePopupWindow; }
        }

        public UIReachedStar ReachedStarPopup {
            get { return reachedStarPopup; }
        }
        #endregion // Get-Set

        /* === UNITY === */

        void Start() {
            // These subscriptions are made in Start and pair with the handlers at the end of the
            // class that stop and restart Time.timeScale.
            PublishingService.Instance.OnSessionStartHidden += PublishingService_OnSessionStartHidden;
            PublishingService.Instance.OnSessionStartShown += PublishingService_OnSessionStartShown;
        }

        /// <summary>
        /// Time.time at which the welcome-back popup last started showing; AnimHideWelcomeBackPopup
        /// compares against it to ignore closes within the first second.
        /// </summary>
        private float startShowWelcomeBackPopupTime;
        private float startShowReachedStarPopupTime;
        /// <summary>
        /// Time.time of the last accepted ChangeToPrevState call, used to ignore repeats within
        /// 0.61 seconds.
        /// </summary>
        private float lastChangePrevStateTime;

        void OnEnable() {
            gameManager.OnChangeGameState += GameManager_OnChangeGameState;
            gameManager.OnLaunchGame += GameManager_OnLaunchGame;
            gridMatch.OnMatchNewMaxElem += GridMatch_OnMatchNewMaxElem;
        }

        void OnDisable() {
            // Unity objects compare equal to null once destroyed, so these checks skip
            // unsubscribing from objects already torn down when this component is disabled.
            if (gameManager != null) {
                gameManager.OnChangeGameState -= GameManager_OnChangeGameState;
                gameManager.OnLaunchGame -= GameManager_OnLaunchGame;
            }

            if (gridMatch != null) {
                gridMatch.OnMatchNewMaxElem -= GridMatch_OnMatchNewMaxElem;
            }
        }

        void Update() {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                // Checks run from the top popup down, and each return makes sure one Escape press
                // closes only one thing.
                if (shopStarsPopup.ActiveSelf) {
                    AnimHideShopStarsPopup();
                    return;
                }
                
                if (reachedStarPopup.ActiveSelf) {
                    reachedStarPopup.ClickContinue();
                    return;
                }

                if (welcomeBackPopup.ActiveSelf) {
                    AnimHideWelcomeBackPopup();
                    return;
                }

                if (gameOver.IsShowFullscreenshot) {
                    gameOver.HideFullScreenshot();
                    return;
                }

                if (messagePopupWindow.ActiveSelf) {
                    HideMessagePopup();
                    return;
                }

                // if RateUS is shown then close it and return
                if (rateUs.ActiveSelf) {
                    HideRateUsWindow();
                    return;
                }

                // Reached only when no popup above was open; each state gets its own back action,
                // and states not listed here ignore Escape.
                switch (gameManager.GetGameState()) {
                    case GameState.Play:
                        ChangeStateToPause();
                        break;
                    case GameState.Pause:
                            gameManager.SetGameState(GameState.Play);
                        break;
                    case GameState.GameOver:
                        RestartGame();
                        break;
                    case GameState.NoMoreMoves:
                        // The no-more-moves window is hidden only if it is showing, and the game
                        // then moves on to game over.
                        if (noMoreMoves.ActiveSelf)
                            AnimHideWindow(noMoreMoves);
                        gameManager.GameOverAfterNoMoreMoves();
                        break;
                    case GameState.Shop:
                        ChangeToPrevState();
                        break;
                    case GameState.Settings:
                        ChangeToPrevState();
                        break;
                    case GameState.Revive:
                        revive.OnCloseButtonClicked();
                        break;
                }
            }
        }
        /* === !UNITY === */

        private void GameManager_OnLaunchGame() {
            // The 3.1-second delay comes before both popups; the reached-star popup is shown again
            // only if the saved status is still 1, meaning it was opened in an earlier session and
            // never closed through AnimHideReachedStarPopup.
            DOVirtual.DelayedCall(3.1f, () => {
                AnimShowWelcomeBackPopup();

                if (PlayerPrefs.GetInt(REACHED_STAR_POPUP_STATUS, 0) == 1) {
                    // The second argument is always true in this branch, because the branch is
                    // only entered when the saved status equals 1.
                    reachedStarPopup.UpdateValues(gridMatch.CurrMaxElement, PlayerPrefs.GetInt(REACHED_STAR_POPUP_STATUS, 0) == 1);
                    AnimShowReachedStarPopup();
                }
            });
        }

        /// <summary>
        /// Set when the component is created, so it holds a value even before the first pause
        /// event.
        /// </summary>
        double pauseTimestamp = Helpers.GetCurrentUnixTimestamp();

        private void OnApplicationPause(bool isPaused) {
            if (isPaused) {
                // after 5 minutes show welcome back popup 
                pauseTimestamp = Helpers.GetCurrentUnixTimestamp();
            } else if(!isPaused) {
                // Resuming shows the popup only after a gap of at least 300 seconds and only
                // during Play; for example, paused at 1000 and resumed at 1299 shows nothing,
                // while resumed at 1300 shows it.
                if (Helpers.GetCurrentUnixTimestamp() - pauseTimestamp >= 300 && gameManager.GetGameState() == GameState.Play) {
                    AnimShowWelcomeBackPopup();
                }

                if(gameManager.GetGameState() == GameState.Play) {
                    GameAnalytics.Instance.TrackIAPShopImpression();
                }
            }
        }

        /// <summary>
        /// Makes the windows match the new state; every branch except Loading also turns the
        /// loading window off.
        /// </summary>
        private void GameManager_OnChangeGameState(GameState state) {
            switch (state) {
                case GameState.Menu:
                    if (!menu.ActiveSelf)
                        AnimShowWindow(menu);
                    if (settings.ActiveSelf)
                        AnimHideWindow(settings);
                    loading.SetActive(false);
                    break;
                case GameState.Play:
                    // The menu is turned off at once, with no slide-out animation.
                    menu.SetActive(false);
                    if (settings.ActiveSelf)
                        AnimHideWindow(settings);
                    if (pause.ActiveSelf)
                        AnimHideWindow(pause);
                    if (noMoreMoves.ActiveSelf)
                        AnimHideWindow(noMoreMoves);
                    if (revive.ActiveSelf)
                        AnimHideWindow(revive);
                    if (gameOver.ActiveSelf)
                        AnimHideWindow(gameOver);
                    // The skins screen is a plain GameObject, not a UIWindow, so it is switched on
                    // and off directly with no animation.
                    if (skins.gameObject.activeSelf)
                        skins.gameObject.SetActive(false);
                    loading.SetActive(false);
                    GameAnalytics.Instance.TrackIAPShopImpression();
                    break;
                case GameState.Pause:
                    if (!pause.ActiveSelf)
                        AnimShowWindow(pause);
                    if (settings.ActiveSelf)
                        AnimHideWindow(settings);
                    if (menu.ActiveSelf)
                        AnimHideWindow(menu);
                    if (skins.gameObject.activeSelf)
                        skins.gameObject.SetActive(false);
                    loading.SetActive(false);
                    GameAnalytics.Instance.TrackIAPShopImpression();
                    break;
                case GameState.Settings:
                    if (!settings.ActiveSelf)
                        AnimShowWindow(settings);
                    loading.SetActive(false);
                    break;
                case GameState.Tutorial:
                    // The pause window is turned off at once, while the other windows slide out.
                    pause.SetActive(false);
                    if (gameOver.ActiveSelf)
                        AnimHideWindow(gameOver);
                    if (menu.ActiveSelf)
                        AnimHideWindow(menu);
                    if (settings.ActiveSelf)
                        AnimHideWindow(settings);
                    loading.SetActive(false);
                    break;
                case GameState.GameOver:
                    if (noMoreMoves.ActiveSelf)
                        AnimHideWindow(noMoreMoves);
                    if (skins.gameObject.activeSelf)
                        skins.gameObject.SetActive(false);
                    if (!gameOver.ActiveSelf)
                        AnimShowWindow(gameOver);
                    if (settings.ActiveSelf)
                        AnimHideWindow(settings);
                    loading.SetActive(false);
                    GameAnalytics.Instance.TrackIAPShopImpression();
                    break;
                case GameState.Shop:
                    if (!skins.gameObject.activeSelf)
                        skins.gameObject.SetActive(true);
                    loading.SetActive(false);
                    break;
                case GameState.VkPanel:
                    loading.SetActive(false);
                    break;
                case GameState.VkFriends:
                    loading.SetActive(false);
                    break;
                case GameState.Loading:
                    loading.SetActive(true);
                    break;
                case GameState.VkLogin:
                    loading.SetActive(false);
                    break;
                case GameState.NoMoreMoves:
                    if (revive.ActiveSelf)
                        AnimHideWindow(revive);
                    // This is shown without checking whether the window is already active, unlike
                    // the other branches.
                    AnimShowWindow(noMoreMoves);
                    break;
                case GameState.Revive:
                    AnimShowWindow(revive);
                    break;
            }
        }

        private void GridMatch_OnMatchNewMaxElem(int bestCellNum) {
            // Only a new maximum of 512 or more opens the popup; for example, 256 is ignored and
            // 512 shows it with false as the second argument.
            if(bestCellNum >= 512) {
                reachedStarPopup.UpdateValues(bestCellNum, false);
                AnimShowReachedStarPopup();
            }
        }

        #region Animations
        private void AnimShowWindow(UIWindow window) {
            // The fade image is only faded in if it is not active yet, so opening a second window
            // on top of another does not replay the fade.
            bool isFirstAnim = !bgFade.gameObject.activeSelf;

            var mySequence = DOTween.Sequence();

            window.SetActive(true);
            window.OnShowPopup();
            // The window is placed 1000 units above its rest position and slides to (0, 0) over
            // 0.4 seconds, at the same time as the fade.
            window.RectTr.anchoredPosition = new Vector2(0, 1000);
            if (isFirstAnim) {
                bgFade.gameObject.SetActive(true);
                mySequence.Insert(0, bgFade.DOFade(0.6f, 0.4f));

            }
            mySequence.Insert(0, window.RectTr.DOAnchorPos(new Vector2(0, 0), 0.4f));
        }

        private void AnimHideWindow(UIWindow window) {
            var mySequence = DOTween.Sequence();

            window.RectTr.anchoredPosition = new Vector2(0, 0);
            // The shared fade is only faded out in Menu or Tutorial; in other states it stays
            // dimmed for the window the new state opens.
            if (gameManager.GetGameState() == GameState.Menu || gameManager.GetGameState() == GameState.Tutorial)
                mySequence.Insert(0, bgFade.DOFade(0f, 0.4f));
            mySequence.Insert(0, window.RectTr.DOAnchorPos(new Vector2(0, 1000), 0.4f));
            mySequence.OnComplete(() => {
                window.OnHidePopup();
                window.GO.SetActive(false);
                // The state is read again when the 0.4-second tween ends, so a state change during
                // the animation decides whether the fade object is turned off.
                if (gameManager.GetGameState() == GameState.Menu || gameManager.GetGameState() == GameState.Tutorial)
                    bgFade.gameObject.SetActive(false);
            });
        }

        public void AnimShowMessagePopup() {
            bool isFirstAnim = !bgFadeWindowPopup.gameObject.activeSelf;

            var mySequence = DOTween.Sequence();

            messagePopupWindow.SetActive(true);
            messagePopupWindow.OnShowPopup();
            messagePopupWindow.RectTr.anchoredPosition = new Vector2(0, 1000);
            if (isFirstAnim) {
                bgFadeWindowPopup.gameObject.SetActive(true);
                mySequence.Insert(0, bgFadeWindowPopup.DOFade(0.6f, 0.4f));

            }
            mySequence.Insert(0, messagePopupWindow.RectTr.DOAnchorPos(new Vector2(0, 0), 0.4f));
        }

        public void AnimHideMessagePopup() {
            var mySequence = DOTween.Sequence();

            messagePopupWindow.RectTr.anchoredPosition = new Vector2(0, 0);
            // Unlike the shared window fade, the message popup always fades out and turns off its
            // own background.
            mySequence.Insert(0, bgFadeWindowPopup.DOFade(0f, 0.4f));
            mySequence.Insert(0, messagePopupWindow.RectTr.DOAnchorPos(new Vector2(0, 1000), 0.4f));
            mySequence.OnComplete(() => {
                messagePopupWindow.OnHidePopup();
                messagePopupWindow.GO.SetActive(false);
                bgFadeWindowPopup.gameObject.SetActive(false);
            });
        }

        public void AnimShowWelcomeBackPopup() {
            startShowWelcomeBackPopupTime = Time.time;

            bool isFirstAnim = !bgFadeWelcomeBackPopup.gameObject.activeSelf;

            var mySequence = DOTween.Sequence();

            welcomeBackPopup.SetActive(true);
            welcomeBackPopup.OnShowPopup();
            welcomeBackPopup.RectTr.anchoredPosition = new Vector2(0, 1000);
            if (isFirstAnim) {
                bgFadeWelcomeBackPopup.gameObject.SetActive(true);
                mySequence.Insert(0, bgFadeWelcomeBackPopup.DOFade(0.6f, 0.4f));

            }
            mySequence.Insert(0, welcomeBackPopup.RectTr.DOAnchorPos(new Vector2(0, 0), 0.4f));
        }

        public void AnimHideWelcomeBackPopup() {
            // Closing is ignored until more than one second after the show started; for example,
            // shown at Time.time 10.0, a close at 10.8 does nothing and one at 11.2 goes ahead.
            if(startShowWelcomeBackPopupTime + 1f < Time.time) {
                var mySequence = DOTween.Sequence();

                welcomeBackPopup.RectTr.anchoredPosition = new Vector2(0, 0);
                mySequence.Insert(0, bgFadeWelcomeBackPopup.DOFade(0f, 0.4f));
                mySequence.Insert(0, welcomeBackPopup.RectTr.DOAnchorPos(new Vector2(0, 1000), 0.4f));
                mySequence.OnComplete(() => {
                    welcomeBackPopup.OnHidePopup();
                    welcomeBackPopup.GO.SetActive(false);
                    bgFadeWelcomeBackPopup.gameObject.SetActive(false);
                });
            }
        }

        public void ClickWelcomeBackContinue() {
            // The hide and the interstitial tracking run inside the callback passed to
            // ShowSceneTransition, not straight away.
            PublishingService.Instance.ShowSceneTransition(new Action(() => {
                AnimHideWelcomeBackPopup();
                GameAnalytics.Instance.TrackInterstitial();
            }));
        }

        public void ClickWelcomeBackStartNewGame() {
            PublishingService.Instance.ShowSceneTransition( new Action(() => {
                // if you use hummer power up then not return product
                ResourceManager.Instance.HammerPowerUp.IsUse = false;
                ResourceManager.Instance.X2PowerUp.IsUse = false;

                gameManager.OnRestartGameChosen();

                AnimHideWelcomeBackPopup();
                GameAnalytics.Instance.TrackInterstitial();
            })
            );
        }

        public void AnimShowReachedStarPopup() {
            startShowReachedStarPopupTime = Time.time;

            bool isFirstAnim = !bgFadeReachedStarPopup.gameObject.activeSelf;

            var mySequence = DOTween.Sequence();

            reachedStarPopup.SetActive(true);
            reachedStarPopup.OnShowPopup();
            reachedStarPopup.RectTr.anchoredPosition = new Vector2(0, 1000);
            if (isFirstAnim) {
                bgFadeReachedStarPopup.gameObject.SetActive(true);
                mySequence.Insert(0, bgFadeReachedStarPopup.DOFade(0.6f, 0.4f));

            }
            mySequence.Insert(0, reachedStarPopup.RectTr.DOAnchorPos(new Vector2(0, 0), 0.4f));

            // Saving 1 here is what lets GameManager_OnLaunchGame show the popup again on a later
            // launch if it is never closed.
            PlayerPrefs.SetInt(REACHED_STAR_POPUP_STATUS, 1);
        }

        public void AnimHideReachedStarPopup() {
            // Uses the same one-second guard as the welcome-back popup; both saved keys are reset
            // to 0 only when this guard lets the close go ahead.
            if (startShowReachedStarPopupTime + 1f < Time.time) {
                var mySequence = DOTween.Sequence();

                reachedStarPopup.RectTr.anchoredPosition = new Vector2(0, 0);
                mySequence.Insert(0, bgFadeReachedStarPopup.DOFade(0f, 0.4f));
                mySequence.Insert(0, reachedStarPopup.RectTr.DOAnchorPos(new Vector2(0, 1000), 0.4f));
                mySequence.OnComplete(() => {
                    reachedStarPopup.OnHidePopup();
                    reachedStarPopup.GO.SetActive(false);
                    bgFadeReachedStarPopup.gameObject.SetActive(false);
                });

                PlayerPrefs.SetInt(REACHED_STAR_POPUP_STATUS, 0);
                PlayerPrefs.SetInt(REACHED_STAR_POPUP_RWD, 0);
            }
        }

        public void AnimShowShopStarsPopup() {
            bool isFirstAnim = !bgFadeShopStarsPopup.gameObject.activeSelf;

            var mySequence = DOTween.Sequence();

            shopStarsPopup.SetActive(true);
            shopStarsPopup.OnShowPopup();
            shopStarsPopup.RectTr.anchoredPosition = new Vector2(0, 1000);
            if (isFirstAnim) {
                bgFadeShopStarsPopup.gameObject.SetActive(true);
                mySequence.Insert(0, bgFadeShopStarsPopup.DOFade(0.6f, 0.4f));
            }
            mySequence.Insert(0, shopStarsPopup.RectTr.DOAnchorPos(new Vector2(0, 0), 0.4f));

            GameAnalytics.Instance.TrackIAPShop();
        }

        public void AnimHideShopStarsPopup() {
            // Both branches play the same hide animation; when IsAlreadyLookedAd is false, the
            // hide runs inside the ShowSceneTransition callback.
            if (shopStarsPopup.IsAlreadyLookedAd) {
                var mySequence = DOTween.Sequence();

                shopStarsPopup.RectTr.anchoredPosition = new Vector2(0, 0);
                mySequence.Insert(0, bgFadeShopStarsPopup.DOFade(0f, 0.4f));
                mySequence.Insert(0, shopStarsPopup.RectTr.DOAnchorPos(new Vector2(0, 1000), 0.4f));
                mySequence.OnComplete(() => {
                    shopStarsPopup.OnHidePopup();
                    shopStarsPopup.GO.SetActive(false);
                    bgFadeShopStarsPopup.gameObject.SetActive(false);
                });
            }
            else {
                PublishingService.Instance.ShowSceneTransition(new Action(() => {
                    var mySequence = DOTween.Sequence();

                    shopStarsPopup.RectTr.anchoredPosition = new Vector2(0, 0);
                    mySequence.Insert(0, bgFadeShopStarsPopup.DOFade(0f, 0.4f));
                    mySequence.Insert(0, shopStarsPopup.RectTr.DOAnchorPos(new Vector2(0, 1000), 0.4f));
                    mySequence.OnComplete(() => {
                        shopStarsPopup.OnHidePopup();
                        shopStarsPopup.GO.SetActive(false);
                        bgFadeShopStarsPopup.gameObject.SetActive(false);
                    });
                }));
            }
        }
        #endregion // Animations

        public void ChangeStateToMenu() {
            gameManager.SetGameState(GameState.Menu);
        }

        public void ReviveGame() {
            // If no rewarded video is ready, nothing happens and the current state stays.
            if(PublishingService.Instance.IsRewardedVideoReady()) {
                GameAnalytics.Instance.TrackRV("REVIVE");
                PublishingService.Instance.ShowRewardedVideo((isCompleted) =>
                {
                    if (isCompleted) {
                        gameManager.Revive();
                        GameAnalytics.Instance.TrackRVComplete("REVIVE");
                    }
                    else {
                        // A video that is not finished goes through ChangeToPrevState, which in
                        // the Revive state calls revive.OnCloseButtonClicked, unless a call came
                        // less than 0.61 seconds earlier.
                        ChangeToPrevState();
                    }
                });
            }
        }

        public void RestartGame() {
            gameManager.Restart();

            // After the restart, a static method is called on an Android Java class; the using
            // block disposes the Java class reference when done.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.puzzles.game2244.Twodots")) {
                jc.CallStatic("onGameMenuHome");
            }
        }

        public void ChangeStateToShop() {
            gameManager.SetGameState(GameState.Shop);
            GameAnalytics.Instance.TrackIAPShop();
        }

        public void ChangeStateToPause() {
            gameManager.SetGameState(GameState.Pause);
        }

        public void ChangeStateToSettings() {
            gameManager.SetGameState(GameState.Settings);
            GameAnalytics.Instance.TrackIAPShop();
        }

        public void ChangeToPrevState() {
            // Debounce: the timestamp is updated before any branch, so closing Rate Us also uses
            // up the window; for example, an accepted call at 5.0 makes a call at 5.5 do nothing
            // and one at 5.7 go ahead.
            if(lastChangePrevStateTime + 0.61f < Time.time) {
                lastChangePrevStateTime = Time.time;

                if (rateUs.ActiveSelf) {
                    HideRateUsWindow();
                    return;
                }

                // при удаленном предыдущим стейте, при выходе на паузу из іграю - предыдущій состояніем является состояніе Settings, нужно вернуть в игру
                if (gameManager.GetGameState() == GameState.Pause && gameManager.GetPrevGameState() == GameState.Settings) {
                    gameManager.SetGameState(GameState.Play);
                    return;
                }

                // GameOver, NoMoreMoves and Revive each have their own back action; any other
                // state goes back through ChangePrevGameState.
                if (gameManager.GetGameState() == GameState.GameOver) {
                    gameManager.Restart();
                }
                else if (gameManager.GetGameState() == GameState.NoMoreMoves) {
                    gameManager.ContinueGameAfterNoMoreMoves();
                }
                else if (gameManager.GetGameState() == GameState.Revive) {
                    revive.OnCloseButtonClicked();
                }
                else {
                    gameManager.ChangePrevGameState();
                }
            }
        }

        public void ChangeStateToRndSkinShop() {
            // Only a check: with 99 stars, 99 - 100 = -1 fails and the state does not change, and
            // no stars are taken away here.
            if (ResourceManager.Instance.Stars - 100 >= 0) {
                gameManager.SetGameState(GameState.RandomSkin);
            }
        }

        public void ChangeStateToVkPanel() {
            gameManager.SetGameState(GameState.VkPanel);
        }

        public void ChangeStateToVkFriends() {
            gameManager.SetGameState(GameState.VkFriends);
        }

        public void ShowRateUsWindow() {
            // Rate Us switches on its own fade image at once as well as using AnimShowWindow,
            // which may also fade in the shared background.
            bgFadeRateUs.gameObject.SetActive(true);
            AnimShowWindow(rateUs);
        }

        public void HideRateUsWindow() {
            bgFadeRateUs.gameObject.SetActive(false);
            AnimHideWindow(rateUs);
        }

        public void HideReviveWindow() {
            AnimHideWindow(revive);
        }

        public void HideNoMoreMovesWindow() {
            AnimHideWindow(noMoreMoves);
        }

        public void ShowRestartGameConfirmPopup() {
            // The first action closes the popup and restarts inside a scene transition; the second
            // action only closes it, and values are set before the popup is animated in.
            messagePopupWindow.SetValues(UIMessagePopup.MessageType.TwoBtn,
                LanguageManager.Instance.GetTextValue("YouWantToRestart"), new Action(() => {
                    AnimHideMessagePopup();
                    PublishingService.Instance.ShowSceneTransition(new Action(()=> {
                        gameManager.OnRestartGameChosen();
                        GameAnalytics.Instance.TrackInterstitial();
                    }));
                }), new Action(() => {
                    AnimHideMessagePopup();
                }));
            AnimShowMessagePopup();
        }

        public void HideMessagePopup() {
            AnimHideMessagePopup();
        }

        public void SocialShare() {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.puzzles.game2244.Twodots")) {
                jc.CallStatic("onShowMore");
            }
        }

        public void OnMoreAppsButtonClicked() {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.puzzles.game2244.Twodots")) {
                jc.CallStatic("onShowMore");
            }
        }

        private void PublishingService_OnSessionStartShown() {
            Debug.Log("PublishingService_OnSessionStartShown");
            // A timeScale of 0 halts scaled time, so Time.time stops and tweens using default
            // update settings freeze until the hidden event sets it back to 1.
            Time.timeScale = 0;
        }

        private void PublishingService_OnSessionStartHidden() {
            Debug.Log("PublishingService_OnSessionStartHidden");
            Time.timeScale = 1;
        }
    }
}
