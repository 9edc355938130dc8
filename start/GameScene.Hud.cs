/*
 * Builds the in-game interface under GameUI. The top panel holds the score, best score, praise
 * text, stars, next-item preview, and the pause, restart, shop and settings buttons. The bottom
 * panel holds the power-ups and undo. The wiring reads Grid, GridInput, GameSkins, GameManager and
 * UIController, so those must already exist when BuildHud runs. It then hands GameSkins the undo
 * images, the score and star objects, and the plus icon.
 */
using System.Collections.Generic;
using Assets.Scripts.Synonia.GUI;
using net.priririx.lines2k;
using net.priririx.lines2k.UI;
using Synonia.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Lines2K.Start
{
    /// <summary>
    /// The game UI: score, stars, next item, power-ups, undo, the developer panel and the buttons
    /// for pause, restart, shop and settings.
    /// </summary>
    public partial class GameScene
    {
        public GameObject GameUIObject;
        public RectTransform TopPanel;
        public RectTransform BottomPanel;
        public RectTransform TopStarIcon;
        public ScorePanel ScorePanel;
        public UIPowerUpPanel PowerUpPanel;
        public UIUndo UndoPanel;

        private void BuildHud()
        {
            GameUIObject = Screen("GameUI", Canvas, true).gameObject;
            TopPanel = Rect("TopPanel", GameUIObject.transform);
            BottomPanel = Rect("BottomPanel", GameUIObject.transform);

            var score = Label("Score", TopPanel);
            var best = Label("BestScore", TopPanel);
            Label("SText Best", TopPanel);
            // ScorePanel gets the five praise words from Good to Incredible, with the Praise label
            // as nextScoreText.
            ScorePanel = Add<ScorePanel>(TopPanel.gameObject, "_gridItem", Grid.gameObject, "_bestSoceNumberGameObject", best.gameObject,
                "_currentSoceNumberGameObject", score.gameObject, "nextScoreText", Label("Praise", TopPanel),
                "_addScoreStrings", new List<string> { "Good", "Great", "Excellent", "Amazing", "Incredible" },
                "_soundManagerGameObject", SoundManager.gameObject);

            TopStarIcon = Img("StarIcon", TopPanel).rectTransform;
            // The stars count label is wired to UITopStarsPanel along with Grid.
            Add<UITopStarsPanel>(TopStarIcon.gameObject, "grid", Grid, "starsCountText", Label("Stars", TopPanel));

            var next = Rect("NextItemPanel", TopPanel);
            // The current and next items each get an image, a line image and a number label; the
            // default round colour is light grey and the line text colour is dark grey.
            Add<NextItemPanel>(next.gameObject, "_gridGameObject", Grid.gameObject, "_gameSkinsGameObject", GameSkins.gameObject,
                "_gridNextItemGameObject", Img("NextItem", next).gameObject, "_gridCurrentItemGameObject", Img("CurrentItem", next).gameObject,
                "_gridNextItemLineGameObject", Img("NextItemLine", next).gameObject, "_gridCurrentItemLineGameObject", Img("CurrentItemLine", next).gameObject,
                "_nextItemTextGameObject", Label("NextNumber", next).gameObject, "_currentItemTextGameObject", Label("CurrentNumber", next).gameObject,
                "_lineTextGameObject", Label("ChainCount", next).gameObject, "_defaultGridNextItemGameObjectRoundColor", Rgb(0.9f, 0.9f, 0.9f),
                "_defaultLineTextColor", Rgb(0.35f, 0.35f, 0.35f));

            // These bind UIController methods directly.
            Btn("PauseButton", TopPanel, UIController.ChangeStateToPause);
            Btn("RestartButton", TopPanel, UIController.ShowRestartGameConfirmPopup);
            Btn("ShopButton", TopPanel, UIController.ChangeStateToShop);
            Btn("SettingsButton", TopPanel, UIController.ChangeStateToSettings);

            // The HUD's own power-up panel, with isOnNoMovesPopup false.
            PowerUpPanel = PowerUps("PowerUp", BottomPanel, false);

            var undo = Rect("Undo", BottomPanel);
            var step = Group("UndoStep", undo, false);
            // Created without a handler because UIUndo does not exist yet; its listener is added
            // once UndoPanel is built.
            var undoButton = Btn("UndoButton", step.transform, null);
            var time = Group("UndoTime", undo, false);
            // The step group holds the step count and the rewarded icon; the time group holds the
            // time-left label.
            UndoPanel = Add<UIUndo>(undo.gameObject, "uiContoller", UIController, "gameManager", GameManager, "grid", Grid,
                "stepPanel", step, "countUndoStepText", Label("UndoSteps", step.transform),
                "rewardedGameObject", Img("UndoRewardedIcon", step.transform).gameObject,
                "timePanel", time, "timeValue", Label("UndoTimeLeft", time.transform));
            undoButton.onClick.AddListener(UndoPanel.ClickUndoStep);

            // Developer panel: a tap area opens it, and the panel offers a doubles action and a
            // hide button.
            var developer = Add<UIDeveloperPanel>(Rect("Developer", GameUIObject.transform).gameObject, "grid", Grid);
            var developerPanel = Screen("DeveloperPanel", GameUIObject.transform);
            // Set afterwards because the panel screen is created after the component.
            Set(developer, "developerPanel", developerPanel);
            Btn("DeveloperTapArea", developer.transform, developer.ClickForOpenDeveloperPanel);
            Btn("DeveloperDoublesButton", developerPanel, developer.ClickDoublesDots);
            Btn("DeveloperHideButton", developerPanel, developer.ClickHideDeveloperPanel);

            var undoBackground = Img("UndoBackground", undo);
            // GameSkins receives the undo background and shadow, the score, best-score and star
            // icon objects, and the plus image, while its power-up image and shadow arrays are
            // left empty.
            Set(GameSkins, "undoBGImage", undoBackground);
            Set(GameSkins, "undoShadowImage", Img("UndoShadow", undo));
            Set(GameSkins, "_UiElements", new List<GameObject> { score.gameObject, best.gameObject, TopStarIcon.gameObject });
            Set(GameSkins, "powerUpImages", new Image[0]);
            Set(GameSkins, "powerUpShadows", new Image[0]);
            Set(GameSkins, "plusImage", Img("StarsPlus", TopPanel));
        }

        /// <summary>
        /// A power-up panel: x2, hammer and shuffle buttons with their costs and masks; the no-moves
        /// popup holds a second one.
        /// </summary>
        public UIPowerUpPanel PowerUps(string name, Transform parent, bool isOnNoMovesPopup)
        {
            var panel = Rect(name + "Panel", parent);
            var maskX2 = Rect(name + "X2Mask", panel, false);
            var maskHammer = Rect(name + "HammerMask", panel, false);
            // The component is added before its buttons because the button handlers are its own
            // methods.
            var component = Add<UIPowerUpPanel>(panel.gameObject, "uiController", UIController, "isOnNoMovesPopup", isOnNoMovesPopup,
                "maskX2PowerUp", maskX2, "textMaskX2PowerUp", Label("SText TapTile", maskX2).rectTransform,
                "maskHammerPowerUp", maskHammer, "textHammerPowerUp", Label("SText TapTileHammer", maskHammer).rectTransform,
                "gameManager", GameManager, "gridInput", GridInput, "grid", Grid,
                "x2Shadow", Rect(name + "X2Shadow", panel), "hammerShadow", Rect(name + "HammerShadow", panel),
                "shuffleShadow", Rect(name + "ShuffleShadow", panel),
                "availableBtnColor", (Color32)Rgb(1, 1, 1), "notAvailableBtnColor", (Color32)Rgb(0.6f, 0.6f, 0.6f),
                "x2CostText", Label(name + "X2Cost", panel), "hammerCostText", Label(name + "HammerCost", panel),
                "shuffleCostText", Label(name + "ShuffleCost", panel));
            // Each button is created with its handler and then stored on the component.
            Set(component, "x2Btn", Btn(name + "X2Button", panel, component.ClickX2PowerUp));
            Set(component, "hammerBtn", Btn(name + "HammerButton", panel, component.ClickHammerPowerUp));
            Set(component, "shuffleBtn", Btn(name + "ShuffleButton", panel, component.ClickShufflePowerUp));
            return component;
        }
    }
}
