// Dialog screens and intro panels: the dialog shop with its random-skin panel and notices, the
// carousel shop, the rate-app dialog, the logo panels and the more-games panel.
using Assets.Scripts.Synonia.GUI;
using net.priririx.lines2k.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lines2K.Start
{
    public partial class GameScene
    {
        /// <summary>
        /// Filled by BuildDialogs; DialogsPanel shows ShopPanel and hides RandomSkinPanelObject
        /// along with it.
        /// </summary>
        public DialogsPanel DialogsPanel;
        public ShopPanel ShopPanel;
        public GameObject RandomSkinPanelObject;
        public GameObject LogoObject;
        public GameObject UIShopObject;

        /// <summary>
        /// In each section the scene objects are created before the component fields are wired,
        /// since the field lists refer to them; the menu button comes last and calls into the panel
        /// just built.
        /// </summary>
        private void BuildDialogs()
        {
            // Dialog shop (DialogsPanel.ShowShopDialog), random-skin panel (GameManager) and notices
            var shop = Screen("ShopPanel", Canvas);
            var random = Screen("RandomSkinPanel", Canvas);
            var info = Screen("InformationPanel", Canvas);
            // Notice template, passed to InformationPanel as _infromationBlockGameObject.
            var notice = Prefab(Img("InformationBlock", null).gameObject);
            Label("InformationBlockText", notice.transform);
            Add<InformationPanel>(info.gameObject, "_infromationBlockGameObject", notice);
            RandomSkinPanelObject = random.gameObject;
            // ShopPanel must exist now because the back, next, close and select buttons below bind
            // its methods.
            ShopPanel = Add<ShopPanel>(shop.gameObject);
            var shopTitle = Label("SBText Skins", shop);
            var shopStars = Label("ShopPanelStarsText", shop, "0");
            var shopSkins = Rect("ShopPanelSkins", shop);
            var shopBack = Btn("ShopPanelBackButton", shop, ShopPanel.BackButtonClick);
            var shopNext = Btn("ShopPanelNextButton", shop, ShopPanel.NextButtonClick);
            var shopClose = Btn("ShopPanelCloseButton", shop, ShopPanel.CloseButtonClick);
            // The select control takes the tap; the select button inside it is only shown for an owned skin.
            var shopSelectControl = Btn("ShopPanelSelectControl", shop, ShopPanel.SelectCurrentSkin).transform;
            var shopSelect = Img("ShopPanelSelectButton", shopSelectControl);
            Label("SText Select", shopSelect.transform);
            var shopRandom = DialogBtn("ShopPanelOpenRandomButton", shop, ShopPanel.RandomSkinButtonClick, "SText OpenRandom");
            // Back and next sit 250 units left and right of the centre, and the random button sits
            // 300 units below it.
            shopBack.image.rectTransform.anchoredPosition = new Vector2(-250, 0);
            shopNext.image.rectTransform.anchoredPosition = new Vector2(250, 0);
            shopRandom.image.rectTransform.anchoredPosition = new Vector2(0, -300);
            // The open-random button is passed both as the button and as the background whose
            // colour switches between orange (active) and grey (passive).
            Add<ShopPanel>(shop.gameObject, "_gameManagerGameObject", GameManager.gameObject, "_gameSkinsGameObject", GameSkins.gameObject,
                "_starsSystemGameObject", StarsSystemObject, "_randomSkinPanelGameObject", random.gameObject, "_skinsGroupGameObject", shopSkins.gameObject,
                "_simpleSkinGameObject", SkinCard("ShopPanelSkinCard"), "_nextButtonGameObject", shopNext.gameObject, "_backButtonGameObject", shopBack.gameObject,
                "_closeButtonGameObject", shopClose.gameObject, "_selectButtonGameObject", shopSelect.gameObject, "_openRandomButtonGameObject", shopRandom.gameObject,
                "_openRandomBackgroundGameObject", shopRandom.gameObject, "_openRandomBackgroundActiveColor", Rgb(1f, 0.76f, 0.2f),
                "_openRandomBackgroundPassiveColor", Rgb(0.6f, 0.6f, 0.6f), "_titleGameObject", shopTitle.gameObject,
                "_selectSkinControlGameObject", shopSelectControl.gameObject, "_starsCountTextGameObject", shopStars.gameObject,
                "_informationPanelGameObject", info.gameObject, "_animationSpeed", 1f);
            // Created before its Get button, which binds randomPanel.GetButtonClick.
            var randomPanel = Add<RandomSkinPanel>(random.gameObject);
            Label("SBText NewSkin", random);
            var gift = Img("RandomSkinGiftImage", random);
            var randomStars = Label("RandomSkinStarsText", random, "0");
            var get = DialogBtn("RandomSkinGetButton", random, randomPanel.GetButtonClick, "SText Get");
            // The random panel holds the shop's object in _shopPanelGameObject, just as the shop
            // holds the random panel's object in _randomSkinPanelGameObject.
            Add<RandomSkinPanel>(random.gameObject, "_animationSpeed", 1f, "_gameManagerGameObject", GameManager.gameObject, "_skinsGameObject", GameSkins.gameObject,
                "_shopPanelGameObject", shop.gameObject, "_giftImageGameObject", gift.gameObject, "_getButtonGameObject", get.gameObject,
                "_starsCountTextGameObject", randomStars.gameObject, "_starsSystemGameObject", StarsSystemObject);
            // DialogsPanel gets the same ShopPanel and random panel object, so CloseAllDialogs
            // hides exactly these two.
            DialogsPanel = Add<DialogsPanel>(Rect("DialogsPanel", Canvas).gameObject, "_gameManager", GameManager, "_shopPanel", ShopPanel, "_randomSkinPanelGameObject", random.gameObject);
            // Opens the dialog shop at skin 0.
            DialogBtn("MenuSkinsDialogButton", MenuWindow, () => DialogsPanel.ShowShopDialog(0), "SText SkinsDialog");

            // Carousel shop, opened from the menu window
            var ui = Screen("UIShop", Canvas);
            UIShopObject = ui.gameObject;
            var uiShop = Add<UIShop>(ui.gameObject);
            Label("SBText Skins", ui);
            var uiStars = Label("UIShopStarsText", ui, "0");
            var uiSkins = Rect("UIShopSkins", ui);
            Btn("UIShopBackButton", ui, uiShop.BackButtonClick);
            Btn("UIShopNextButton", ui, uiShop.NextButtonClick);
            var uiSelect = DialogBtn("UIShopSelectButton", ui, uiShop.SelectCurrentSkin, "SText Select");
            var uiBuy = DialogBtn("UIShopBuyButton", ui, uiShop.BuyCurrentSkin, "SText BuyFor100");
            DialogBtn("UIShopRandomButton", ui, uiShop.ClickOpenRndSkin, "SText OpenRandom");
            // Closing only deactivates the carousel and calls no UIShop method.
            Btn("UIShopCloseButton", ui, () => ui.gameObject.SetActive(false));
            var uiRandomFade = Img("UIShopRandomFade", ui, false);
            // The fade image starts as fully transparent black.
            uiRandomFade.color = Rgb(0f, 0f, 0f, 0f);
            var uiRandom = Rect("UIShopRandomWindow", ui, false);
            Add<UIRndSkin>(uiRandom.gameObject);
            Label("SText RandomSkin", uiRandom);
            var uiGift = Img("UIShopRandomGift", uiRandom);
            DialogBtn("UIShopGetRandomButton", uiRandom, uiShop.ClickGetRndSkin, "SText Get");
            // UIShop gets its skin card template, skins group, select and buy buttons, stars
            // label, random window, fade image and the gift's RectTransform.
            Add<UIShop>(ui.gameObject, "uiController", UIController, "gameManager", GameManager, "gameSkins", GameSkins, "templateSkin", SkinCard("UIShopSkinCard"),
                "skinsGroup", uiSkins, "selectBtn", uiSelect, "starsText", uiStars, "rndSkinWindow", uiRandom, "bgRndSkinImage", uiRandomFade,
                "rndSkinGiftRectTr", uiGift.rectTransform, "buySkinBtn", uiBuy);
            // The menu opens the carousel by activating it directly, not through DialogsPanel.
            DialogBtn("MenuSkinsCarouselButton", MenuWindow, () => ui.gameObject.SetActive(true), "SText SkinsCarousel");

            // Rate-app dialog, opened from the menu window; an answer closes it
            var rate = Screen("RateAppDialogPanel", Canvas);
            var rateApp = Add<RateAppDialogPanel>(rate.gameObject);
            Label("SText RateAppQuestion", rate);
            // Each answer runs the panel's handler first and then hides the dialog.
            DialogBtn("RateAppStoreButton", rate, () => { rateApp.YesClick(); rate.gameObject.SetActive(false); }, "SText RateApp");
            DialogBtn("RateAppFeedbackButton", rate, () => { rateApp.SendFeedbackClick(); rate.gameObject.SetActive(false); }, "SText SendFeedback");
            DialogBtn("RateAppNoButton", rate, () => { rateApp.NoClick(); rate.gameObject.SetActive(false); }, "SText No");
            DialogBtn("MenuRateAppButton", MenuWindow, () => rate.gameObject.SetActive(true), "SText RateApp");

            // Startup logo (StartupManager activates it), holding the older logo panel
            var logo = Screen("NewLogoPanel", Canvas);
            // Kept so that startup code can activate the logo screen.
            LogoObject = logo.gameObject;
            // Every logo image and the text are created inline as they are passed to NewLogoPanel,
            // with _logoDelay set to 3.5.
            Add<NewLogoPanel>(LogoObject, "_first8ImageGameObject", Img("NewLogoFirst8Image", logo).gameObject, "_second8ImageGameObject", Img("NewLogoSecond8Image", logo).gameObject,
                "_third8ImageGameObject", Img("NewLogoThird8Image", logo).gameObject, "_2kImageGameObject", Img("NewLogo2KImage", logo).gameObject,
                "_firstLineImageGameObject", Img("NewLogoFirstLineImage", logo).gameObject, "_secondLineImageGameObject", Img("NewLogoSecondLineImage", logo).gameObject,
                "_roundsGameObject", Img("NewLogoRoundsImage", logo).gameObject, "_logoTextGameObject", Label("NewLogoText", logo, "Lines 2K").gameObject, "_logoDelay", 3.5f);
            // The older logo panel is a child of the new one, so it is hidden whenever the new
            // panel is inactive.
            var oldLogo = Screen("LogoPanel", logo, true);
            Add<LogoPanel>(oldLogo.gameObject, "_2KImageGameObject", Img("Logo2KImage", oldLogo).gameObject, "_tallerelGamesGameObject", Label("LogoGamesText", oldLogo, "Tallerel Games").gameObject);

            // More-games panel: its button slides in a few seconds after start
            var more = Screen("MoreGamesPanel", Canvas, true);
            // The button is created with active false; MoreGamesPanel gets _timeToShow of 3.
            DialogBtn("MoreGamesButton", more, () => UIController.OnMoreAppsButtonClicked(), "SText MoreGames", false);
            Add<MoreGamesPanel>(more.gameObject, "_timeToShow", 3f);
        }

        /// <summary>
        /// A button with a text child holding the caption key; active is passed on to Btn.
        /// </summary>
        private static Button DialogBtn(string name, Transform parent, UnityAction onClick, string caption, bool active = true)
        {
            var button = Btn(name, parent, onClick, active);
            Label(caption, button.transform);
            return button;
        }

        private static GameObject SkinCard(string name)
        {
            // Each call makes its own template, so ShopPanel and UIShop get separate cards.
            var card = Prefab(Rect(name, null).gameObject);
            var skin = Add<SimpleSkin>(card, "_backgroundGameObject", Img(name + "Background", card.transform).gameObject,
                "_backgroundImageGameObject", Img(name + "Image", card.transform).gameObject, "_titleGameObject", Label(name + "Title", card.transform).gameObject);
            // Field names are built from the number: 4 gives _4RoundGameObject and
            // _4TextMeshRoundGameObject, whose label reads "4".
            foreach (var number in new[] { 2, 4, 8 })
            {
                var round = Img(name + "Round" + number, card.transform);
                Set(skin, $"_{number}RoundGameObject", round.gameObject);
                Set(skin, $"_{number}TextMeshRoundGameObject", Label(name + "Number" + number, round.transform, number.ToString()).gameObject);
            }
            return card;
        }
    }
}
