/*
 * Builds every UI window and popup under the canvas: menu, pause, settings, game over, skins shop,
 * loading, no-more-moves, revive, rate-us, message, welcome-back, reached-star and stars shop.
 * Each window follows the same pattern. Its component is added first so that its methods can be
 * bound to buttons. Labels, images and buttons are then laid out in its RectTransform. A second
 * Add call on the same object then passes the component's references, and the last one passes
 * every window and background fade to the UIController. The code reads UIController, GameManager,
 * SoundManager, Localization, Purchaser and GameSkins, so BuildManagers must run first. Grid,
 * GridInput, GridMatch and TopStarIcon must also be set before this runs.
 */
using Assets.Scripts.Synonia;
using net.priririx.lines2k;
using net.priririx.lines2k.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lines2K.Start
{
    /// <summary>
    /// The UIController's windows and popups, their fades, fields and buttons.
    /// </summary>
    public partial class GameScene
    {
        public RectTransform MenuWindow;
        public UIWindow WelcomeBackWindow;

        private void BuildWindows()
        {
            var ui = UIController;
            // This fade is the one UIController receives as "bgFade". Four popups get their own
            // fades further down, created just before each popup, and the rate-us fade is the only
            // one with a non-zero alpha.
            var fade = WindowFade("BgFade");
            // Menu
            var menu = Add<UIWindow>(Screen("Menu", Canvas).gameObject);
            // t is reused as the current window's RectTransform for each section below.
            var t = MenuWindow = menu.RectTr;
            Label("SBText Menu", t, "Menu");
            WindowBtn("MenuPlayButton", t, "Play", () => GameManager.SetGameState(GameState.Play));
            WindowBtn("MenuSettingsButton", t, "Settings", ui.ChangeStateToSettings);
            WindowBtn("MenuShopButton", t, "Shop", ui.ChangeStateToShop);
            WindowBtn("MenuHowToPlayButton", t, "HowToPlay", () => GameManager.StartTutorial(true));
            WindowBtn("MenuMoreAppsButton", t, "MoreApps", ui.OnMoreAppsButtonClicked);
            WindowBtn("MenuShareButton", t, "Share", ui.SocialShare);
            // Pause
            var pause = Add<UIWindow>(Screen("Pause", Canvas).gameObject);
            t = pause.RectTr;
            Label("SBText Pause", t, "Pause");
            WindowBtn("PauseResumeButton", t, "Resume", () => GameManager.SetGameState(GameState.Play));
            WindowBtn("PauseRestartButton", t, "Restart", ui.ShowRestartGameConfirmPopup);
            WindowBtn("PauseMenuButton", t, "Menu", ui.ChangeStateToMenu);
            WindowBtn("PauseSettingsButton", t, "Settings", ui.ChangeStateToSettings);
            WindowBtn("PauseShopButton", t, "Shop", ui.ChangeStateToShop);
            // Settings
            var settings = Add<UISettings>(Screen("Settings", Canvas).gameObject);
            t = settings.RectTr;
            Label("SBText Settings", t, "Settings");
            // The sound and music buttons are kept so their images can go to UISettings, which
            // swaps between the on and off sprites.
            var sound = WindowBtn("SettingsSoundButton", t, "Sound", SoundManager.ClickSoundButton);
            var music = WindowBtn("SettingsMusicButton", t, "Music", SoundManager.ClickMusicButton);
            WindowBtn("SettingsLanguageButton", t, "Language", Localization.OnChangeLanguage);
            // The sign-in and remove-ads buttons are made with Btn and get no key label. Their
            // text labels are created in the Add call below and passed as gpgText and isNoAdsText.
            var gpg = Btn("SettingsSignInButton", t, settings.ClickGPGSign);
            WindowBtn("SettingsLeaderboardButton", t, "Leaderboard", settings.ShowLeaderboard);
            WindowBtn("SettingsAchievementsButton", t, "Achievements", settings.ShowAchievements);
            var noAds = Btn("SettingsRemoveAdsButton", t, settings.BuyRemoveAds);
            var restore = WindowBtn("SettingsRestoreButton", t, "RestorePurchases", settings.RestorePurchases);
            WindowBtn("SettingsCloseButton", t, "Back", ui.ChangeToPrevState);
            // Purchaser is passed twice, under "iap" and under "purchaser". The disabled colors
            // keep white but drop alpha from 255 to 100, about 39% opacity.
            Add<UISettings>(settings.gameObject, "uiContoller", ui, "iap", Purchaser, "purchaser", Purchaser, "soundManager", SoundManager,
                "soundButtonImage", sound.image, "soundOnSprite", WindowSprite("SoundOn"), "soundOffSprite", WindowSprite("SoundOff"),
                "musicButtonImage", music.image, "musicOnSprite", WindowSprite("MusicOn"), "musicOffSprite", WindowSprite("MusicOff"),
                "isNoAdsButton", noAds, "isNoAdsText", Label("SText RemoveAds", noAds.transform, "RemoveAds"),
                "activeColorIsNoAds", new Color32(255, 255, 255, 255), "disableColorIsNoAds", new Color32(255, 255, 255, 100),
                "activeColorRestorePurchases", new Color32(255, 255, 255, 255), "disableColorRestorePurchases", new Color32(255, 255, 255, 100),
                "restorePurchasesButton", restore, "gpgBtn", gpg, "gpgText", Label("SettingsSignInText", gpg.transform),
                "gpgIcon", Img("SettingsSignInIcon", gpg.transform), "gpgActiveIcon", WindowSprite("SignIn"), "gpgDeactiveIcon", WindowSprite("SignOut"));
            // Game over
            var over = Add<UIGameOver>(Screen("GameOver", Canvas).gameObject);
            t = over.RectTr;
            Label("SBText GameOver", t, "GameOver");
            Label("SText Score", t, "Score");
            // The score and stars labels start at "0" and are handed to UIGameOver as currentScore
            // and currentStars.
            var score = Label("GameOverScore", t, "0");
            var stars = Label("GameOverStars", t, "0");
            // This button's own image doubles as the screenshot preview (screenshotImage) in the
            // Add call below.
            var shot = Btn("GameOverScreenshotButton", t, over.ShowFullScreenshot);
            var rwd = Btn("GameOverStarsButton", t, over.ClickShowRwdAd);
            // "+25" is only the starting text of the label inside the rewarded-stars button.
            Label("GameOverStarsAmount", rwd.transform, "+25");
            var store = WindowBtn("GameOverStoreButton", t, "Shop", ui.ChangeStateToShop);
            Label("SText LastTile", t, "LastTile");
            var last = Img("GameOverLastTile", t);
            Label("SText BestTile", t, "BestTile");
            var best = Img("GameOverBestTile", t);
            WindowBtn("GameOverRestartButton", t, "Restart", ui.RestartGame);
            WindowBtn("GameOverRateButton", t, "RateUs", ui.ShowRateUsWindow);
            WindowBtn("GameOverShareButton", t, "Share", ui.SocialShare);
            // The hide button's image is passed as fullScreenshotRect, and the full-size
            // screenshot image is created as its child.
            var full = Btn("GameOverHideScreenshotButton", t, over.HideFullScreenshot, false);
            Add<UIGameOver>(over.gameObject, "uiController", ui, "currentScore", score, "currentStars", stars, "screenshotImage", shot.image,
                "rwdAddStarsBtn", rwd, "rwdStarsIcon", Img("GameOverStarsIcon", rwd.transform), "storeBtn", store, "storeBtnRectTr", store.transform,
                "gameSkins", GameSkins, "lastCellNumImage", last, "lastCellNumText", Label("GameOverLastTileNumber", last.transform),
                "bestCellNumImage", best, "bestCellNumText", Label("GameOverBestTileNumber", best.transform),
                "fullScreenshotRect", full.image, "fullScreenshotImage", Img("GameOverFullScreenshot", full.transform));
            // Skins list with its cell template
            var skins = Add<UISkins>(Screen("Skins", Canvas).gameObject);
            // Here the RectTransform is read from the transform directly rather than through
            // RectTr as for the other windows.
            t = (RectTransform)skins.transform;
            Label("SBText Skins", t, "Skins");
            WindowBtn("SkinsCloseButton", t, "Back", ui.ChangeToPrevState);
            // The price label shows "0.99 $" until UIIAPPriceValue, given the product id and
            // Purchaser, updates it.
            Add<UIIAPPriceValue>(Label("SkinsWinterPrice", t, "0.99 $").gameObject, "productId", "com.norsano.twodots.winter", "purchaser", Purchaser);
            // The skin cell is a template that UISkins receives as cellTemplate. Listeners added
            // with AddListener at run time are not serialized, so Instantiate would not copy them
            // to the clones. That is why its buttons are built with PrefabBtn instead of Btn.
            var cell = Add<UISkinCell>(Prefab(Rect("SkinsCell", null).gameObject));
            var c = cell.transform;
            var r2 = Img("SkinsCellRound2", c);
            var r4 = Img("SkinsCellRound4", c);
            var r8 = Img("SkinsCellRound8", c);
            // nameof keeps each method-name string in step with UISkinCell; a renamed method would
            // otherwise fail silently at click time.
            var selected = PrefabBtn("SkinsCellSelectedButton", cell, nameof(UISkinCell.AlreadySelectedSkin));
            var use = PrefabBtn("SkinsCellUseButton", cell, nameof(UISkinCell.SelectSkin));
            var buyCell = PrefabBtn("SkinsCellBuyButton", cell, nameof(UISkinCell.BuySkin));
            // The round images and their number labels "2", "4" and "8" are children of the cell,
            // so clones of the template get their own copies.
            Add<UISkinCell>(cell.gameObject, "title", Label("SkinsCellTitle", c), "background", Img("SkinsCellBackground", c),
                "round2Image", r2, "round4Image", r4, "round8Image", r8, "round2Text", Label("SkinsCellNumber2", r2.transform, "2"),
                "round4Text", Label("SkinsCellNumber4", r4.transform, "4"), "round8Text", Label("SkinsCellNumber8", r8.transform, "8"),
                "selected", selected.gameObject, "selectedText", Label("SkinsCellSelectedText", selected.transform),
                "useBtn", use.gameObject, "useText", Label("SkinsCellUseText", use.transform),
                "buyBtn", buyCell.gameObject, "cost", Label("SkinsCellCost", buyCell.transform));
            Add<UISkins>(skins.gameObject, "skins", GameSkins, "gameManager", GameManager, "uiController", ui, "purchaser", Purchaser,
                "soundManager", SoundManager, "cellTemplate", cell, "content", Rect("SkinsContent", t));
            // Loading
            var loading = Add<UIWindow>(Screen("Loading", Canvas).gameObject);
            Label("SText Loading", loading.RectTr, "Loading");
            // No more moves, with its own power-up panel
            var noMoves = Add<UINoMoreMovesPopup>(Screen("NoMoreMoves", Canvas).gameObject);
            t = noMoves.RectTr;
            Label("SBText NoMoreMoves", t, "NoMoreMoves");
            // This power-up panel belongs to the no-more-moves popup, which isOnNoMovesPopup marks
            // as true. Its buttons call the popup's methods rather than the panel's.
            var panel = Add<UIPowerUpPanel>(Rect("NoMoreMovesPowerUps", t).gameObject);
            var p = panel.transform;
            var x2 = Btn("NoMoreMovesX2Button", p, noMoves.ClickX2PowerUp);
            var hammer = Btn("NoMoreMovesHammerButton", p, noMoves.ClickHammerPowerUp);
            var shuffle = Btn("NoMoreMovesShuffleButton", p, noMoves.ClickShufflePowerUp);
            // Only the x2 and hammer power-ups get a mask with a "tap tile" hint; shuffle has a
            // shadow but no mask.
            var x2Mask = Rect("NoMoreMovesX2Mask", p, false);
            var hammerMask = Rect("NoMoreMovesHammerMask", p, false);
            Add<UIPowerUpPanel>(panel.gameObject, "uiController", ui, "isOnNoMovesPopup", true,
                "maskX2PowerUp", x2Mask, "textMaskX2PowerUp", Label("SText TapTile", x2Mask, "TapTile").rectTransform,
                "maskHammerPowerUp", hammerMask, "textHammerPowerUp", Label("SText TapTileHammer", hammerMask, "TapTileHammer").rectTransform,
                "gameManager", GameManager, "gridInput", GridInput, "grid", Grid,
                "x2Btn", x2, "x2Shadow", Rect("NoMoreMovesX2Shadow", p), "hammerBtn", hammer, "hammerShadow", Rect("NoMoreMovesHammerShadow", p),
                "shuffleBtn", shuffle, "shuffleShadow", Rect("NoMoreMovesShuffleShadow", p),
                "availableBtnColor", new Color32(255, 255, 255, 255), "notAvailableBtnColor", new Color32(160, 160, 160, 255),
                "x2CostText", Label("NoMoreMovesX2Cost", x2.transform), "hammerCostText", Label("NoMoreMovesHammerCost", hammer.transform),
                "shuffleCostText", Label("NoMoreMovesShuffleCost", shuffle.transform));
            // The undo button's image serves both as undoStepPanel (through its RectTransform) and
            // as undoBGImage.
            var undo = WindowBtn("NoMoreMovesUndoButton", t, "Undo", noMoves.ClickUndoStep);
            var undoTime = Rect("NoMoreMovesUndoTimer", t, false);
            Label("SText UndoRefill", undoTime, "UndoRefill");
            Add<UINoMoreMovesPopup>(noMoves.gameObject, "uiPowerUpPanel", panel, "gameManager", GameManager, "uiController", ui, "grid", Grid,
                "undoStepPanel", undo.image.rectTransform, "undoCountStepText", Label("NoMoreMovesUndoSteps", undo.transform),
                "undoRewardedGameObject", Img("NoMoreMovesUndoVideoIcon", undo.transform).gameObject, "undoBGImage", undo.image,
                "undoTimePanel", undoTime, "undoTimeText", Label("NoMoreMovesUndoTime", undoTime));
            WindowBtn("NoMoreMovesNewGameButton", t, "NewGame", noMoves.ClickNewGame);
            // Revive
            var revive = Add<UIRevive>(Screen("Revive", Canvas).gameObject);
            t = revive.RectTr;
            Label("SBText SecondChance", t, "SecondChance");
            Add<UIRevive>(revive.gameObject, "gameManager", GameManager, "uiController", ui, "centerIcon", Img("ReviveIcon", t), "timerText", Label("ReviveTimer", t, "5"));
            WindowBtn("ReviveVideoButton", t, "Revive", revive.OnReviveButtonClicked);
            WindowBtn("ReviveCloseButton", t, "NoThanks", revive.OnCloseButtonClicked);
            // Rate us
            var rateFade = WindowFade("BgFadeRateUs", 0.6f);
            var rate = Add<UIRateUs>(Screen("RateUs", Canvas).gameObject, "uiController", ui);
            t = rate.RectTr;
            Label("SText RateUsMessage", t, "RateUsMessage");
            WindowBtn("RateUsYesButton", t, "RateNow", rate.ClickYes);
            WindowBtn("RateUsNoButton", t, "Later", rate.ClickNo);
            WindowBtn("RateUsNeverButton", t, "Never", rate.ClickNoAskAgain);
            // Message popup: the script wires its buttons
            var messageFade = WindowFade("BgFadeMessagePopup");
            var message = Add<UIMessagePopup>(Screen("MessagePopup", Canvas).gameObject);
            t = message.RectTr;
            // The message buttons get a null listener here because UIMessagePopup receives them as
            // yesButton, noButton and oneYesButton.
            Add<UIMessagePopup>(message.gameObject, "messageLabel", Label("MessagePopupText", t), "yesButton", WindowBtn("MessagePopupYesButton", t, "Yes", null),
                "noButton", WindowBtn("MessagePopupNoButton", t, "No", null), "oneYesButton", WindowBtn("MessagePopupOkButton", t, "Ok", null));
            // Welcome back
            var welcomeFade = WindowFade("BgFadeWelcomeBack");
            WelcomeBackWindow = Add<UIWindow>(Screen("WelcomeBack", Canvas).gameObject);
            t = WelcomeBackWindow.RectTr;
            Label("SBText WelcomeBack", t, "WelcomeBack");
            WindowBtn("WelcomeBackContinueButton", t, "Continue", ui.ClickWelcomeBackContinue);
            WindowBtn("WelcomeBackNewGameButton", t, "NewGame", ui.ClickWelcomeBackStartNewGame);
            // Reached star
            var reachedFade = WindowFade("BgFadeReachedStar");
            var reached = Add<UIReachedStar>(Screen("ReachedStar", Canvas).gameObject);
            t = reached.RectTr;
            // The reached-star title has no starting text, while the value label starts at "5".
            // The reward button is built inline and passed as rwdBtn.
            Add<UIReachedStar>(reached.gameObject, "uiController", ui, "titleText", Label("ReachedStarTitle", t), "starValueText", Label("ReachedStarValue", t, "5"),
                "rwdBtn", WindowBtn("ReachedStarRewardButton", t, "DoubleStars", reached.ClickAddStarsAfterRwd),
                "animStarGameObject", Prefab(Img("ReachedStarFlyingStar", null).gameObject), "topStarIcon", TopStarIcon);
            WindowBtn("ReachedStarContinueButton", t, "Continue", reached.ClickContinue);
            // Stars shop: five buttons, ids 0 to 4
            var shopFade = WindowFade("BgFadeShopStars");
            var shop = Add<UIShopStars>(Screen("ShopStars", Canvas).gameObject);
            t = shop.RectTr;
            Label("SBText GetStars", t, "GetStars");
            // buy0 starts null and keeps the first button made (id 0), because ?? keeps a value
            // once it is set.
            Button buy0 = null;
            for (var i = 0; i < 5; i++)
            {
                // The copy is needed because all loop passes share one i. Without it every lambda
                // would read i after the loop and call ClickBuyStars(5) instead of 0 to 4.
                var id = i;
                var buy = Btn("ShopStarsBuy" + i + "Button", t, () => shop.ClickBuyStars(id));
                Label("ShopStarsAmount" + i, buy.transform, "+25");
                buy0 = buy0 ?? buy;
            }
            // The id-0 button is also the rewarded button and holds the video icon. This line
            // reads buy0.transform, so the loop must run at least once.
            Add<UIShopStars>(shop.gameObject, "uiController", ui, "rwdBuyBtn", buy0, "purchaser", Purchaser, "rwdStarsIcon", Img("ShopStarsVideoIcon", buy0.transform));
            WindowBtn("ShopStarsCloseButton", t, "Back", ui.AnimHideShopStarsPopup);
            // This last call hands the UIController every window and its fade. It must come after
            // all the sections above, since it reads their local variables.
            Add<UIController>(ui.gameObject, "gameManager", GameManager, "gridMatch", GridMatch, "bgFade", fade, "menu", menu, "pause", pause,
                "settings", settings, "gameOver", over, "skins", skins, "rateUs", rate, "loading", loading, "noMoreMoves", noMoves, "revive", revive,
                "bgFadeRateUs", rateFade, "bgFadeWindowPopup", messageFade, "messagePopupWindow", message,
                "bgFadeWelcomeBackPopup", welcomeFade, "welcomeBackPopup", WelcomeBackWindow, "bgFadeReachedStarPopup", reachedFade,
                "reachedStarPopup", reached, "bgFadeShopStarsPopup", shopFade, "shopStarsPopup", shop);
        }

        /// <summary>
        /// Builds a black image on the canvas with the given alpha. Example:
        /// WindowFade("BgFadeRateUs", 0.6f) gives color (0, 0, 0, 0.6).
        /// </summary>
        private Image WindowFade(string name, float alpha = 0f)
        {
            var image = Img(name, Canvas, false);
            image.color = Rgb(0f, 0f, 0f, alpha);
            return image;
        }

        /// <summary>
        /// Adds a child label named "SText " plus the key, showing the key as text. Example: key
        /// "Play" gives a child "SText Play" that reads "Play".
        /// </summary>
        private static Button WindowBtn(string name, Transform parent, string key, UnityAction onClick)
        {
            var button = Btn(name, parent, onClick);
            Label("SText " + key, button.transform, key);
            return button;
        }

        /// <summary>
        /// The button gets no direct listener. Instead a PrefabClick on the button stores the
        /// target object and method name in serialized fields, which Instantiate copies with the
        /// prefab.
        /// </summary>
        private static Button PrefabBtn(string name, Component target, string method)
        {
            var button = Btn(name, target.transform, null);
            Add<PrefabClick>(button.gameObject, "target", target.gameObject, "method", method);
            return button;
        }

        /// <summary>
        /// Each call makes a new 1×1 texture and a sprite centred on it. The name is the only thing
        /// that tells one sprite from another.
        /// </summary>
        private static Sprite WindowSprite(string name)
        {
            var sprite = Sprite.Create(new Texture2D(1, 1), new UnityEngine.Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// A button's listener as the scene file keeps it: copied with its prefab by Instantiate.
        /// </summary>
        private sealed class PrefabClick : MonoBehaviour
        {
            /// <summary>
            /// Both fields are serialized so that they survive Instantiate. Within a copied
            /// hierarchy, a target inside the prefab is remapped to the clone's own object.
            /// </summary>
            [SerializeField] private GameObject target;
            [SerializeField] private string method;

            private void Awake()
            {
                // The listener is added when each instance awakes, so every clone gets its own.
                // SendMessage calls the named method on every script on the target, and by default
                // Unity logs an error when no script has it.
                GetComponent<Button>().onClick.AddListener(() => target.SendMessage(method));
            }
        }
    }
}
