/*
 * Creates the scene's camera and manager objects in code and fills their fields with fixed values
 * and blank placeholder assets (clips, sprites, fonts, material). BuildManagers makes the objects:
 * most managers share one "Managers" object, while localization, the star system, skins, sound and
 * the firework get child objects of it. WireManagers then gives the managers their references to
 * the grid, panels, tutorial, logo and star icon. It must run after BuildManagers and after those
 * scene parts are assigned, or it passes nulls. The public fields keep every result so the
 * window-building code can bind buttons to these managers.
 */
using System.Collections.Generic;
using Assets.Scripts.Synonia;
using Assets.Scripts.Synonia.Data;
using Assets.Scripts.Tallerel.Particles;
using net.priririx.lines2k;
using net.priririx.lines2k.UI;
using Synonia.Data;
using UnityEngine;

namespace Lines2K.Start
{
    /// <summary>
    /// The scene's managers: game flow, progress, skins, sound, language, store, startup and
    /// effects.
    /// </summary>
    public partial class GameScene
    {
        public GameManager GameManager;
        public ResourceManager ResourceManager;
        public UndoManager Undo;
        public GameSkins GameSkins;
        public SoundManager SoundManager;
        public LocalizationManager Localization;
        public Purchaser Purchaser;
        public StartupManager Startup;
        public ParticlesCustom Particles;
        public SocialUrl SocialUrl;
        public UIController UIController;
        public Camera Camera;
        public GameObject StarsSystemObject;
        public GameObject GameplayObject;

        private void BuildManagers()
        {
            // Tagging the camera "MainCamera" lets Camera.main find it; an untagged camera would
            // make Camera.main return null.
            Camera = Obj("Main Camera", null).AddComponent<Camera>();
            Camera.tag = "MainCamera";
            var managers = Obj("Managers", null);
            GameManager = managers.AddComponent<GameManager>();
            // Each power-up is built from a start cost and a step cost, so the x2 power-up gets 10
            // and 5, hammer 15 and 5, and shuffle 20 and 5.
            ResourceManager = Add<ResourceManager>(managers,
                "_x2PowerUp", PowerUp(10, 5), "_hammerPowerUp", PowerUp(15, 5), "_shufflePowerUp", PowerUp(20, 5));
            Undo = managers.AddComponent<UndoManager>();
            managers.AddComponent<GameColors>();
            SocialUrl = Add<SocialUrl>(managers, "_storeUrl", "market://details?id=com.puzzles.game2244");
            Purchaser = managers.AddComponent<Purchaser>();
            Localization = Obj("Localization", managers.transform).AddComponent<LocalizationManager>();
            StarsSystemObject = Obj("StarsSystem", managers.transform);

            GameSkins = Obj("GameSkins", managers.transform).AddComponent<GameSkins>();
            // Overwrites the fields of the existing GameSkins component from the "Skins" text
            // asset. If no such asset is found under Resources, Load gives null and reading .text
            // throws, so the rest of the build never runs.
            JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Skins").text, GameSkins);
            // The skins list only exists after the JSON load, so the placeholder font and sprite
            // are set afterwards and the JSON cannot overwrite them.
            foreach (var skin in GameSkins.GetSkinsList)
            {
                Set(skin, "_itemFont", BlankFont);
                Set(skin, "_itemSprite", BlankSprite);
                // The paid skins (3 to 8) are pictures: a blank placeholder stands for each.
                if (skin.Id >= 3) Set(skin, "_backgroundSprite", BlankSprite);
            }
            // The background has no parent, so it sits at the scene root rather than under
            // Managers; GameSkins receives it through _backgroundGameObject.
            var background = Obj("Background", null);
            background.AddComponent<SpriteRenderer>();
            Set(GameSkins, "_backgroundGameObject", background);
            Set(GameSkins, "_UiMaterial", BlankMaterial);

            // The sound object carries its own AudioSource, and its looping "Music" child is
            // passed on as _backgroundMusicGameObject.
            var sound = Obj("SoundManager", managers.transform);
            sound.AddComponent<AudioSource>();
            var music = Obj("Music", sound.transform);
            music.AddComponent<AudioSource>().loop = true;
            // Field names and values alternate in this call, so every name must be followed by
            // exactly one value. Three blank clips fill the item-click list.
            SoundManager = Add<SoundManager>(sound,
                "_itemClickaudioSources", new List<AudioClip> { BlankClip, BlankClip, BlankClip },
                "_dialogOpenAudioClip", BlankClip, "_dialogHideAudioClip", BlankClip, "_makeLineAudioClip", BlankClip,
                "_openPackAudioClip", BlankClip, "_gameOverAudioClip", BlankClip, "_matchNewNumberAudioClip", BlankClip,
                "_uiClickAudioClip", BlankClip, "_uiNegativeClickAudioClip", BlankClip,
                "_soundOnSprite", BlankSprite, "_soundOffSprite", BlankSprite, "_backgroundMusicGameObject", music);

            var firework = Obj("Firework", managers.transform, false).AddComponent<ParticleSystem>();
            Particles = Add<ParticlesCustom>(managers, "_particles", new List<ParticleSystem> { firework });
            Startup = managers.AddComponent<StartupManager>();
            UIController = Rect("UIController", Canvas).gameObject.AddComponent<UIController>();
            GameplayObject = Obj("Gameplay", null, false);
        }

        /// <summary>
        /// Example: PowerUp(15, 5) gives a new PowerUp whose _startCost field is 15 and whose
        /// _stepCost field is 5.
        /// </summary>
        private static PowerUp PowerUp(int startCost, int stepCost)
        {
            var powerUp = new PowerUp();
            Set(powerUp, "_startCost", startCost);
            Set(powerUp, "_stepCost", stepCost);
            return powerUp;
        }

        /// <summary>
        /// The managers' references to the other parts of the scene.
        /// </summary>
        private void WireManagers()
        {
            // Every field name here must match the field in the receiving class exactly.
            // _scorePanelGameObject and _scoreSystemGameObject both get the ScorePanel object.
            Set(GameManager, "_gridShitGameObject", Grid.gameObject);
            Set(GameManager, "_scoreSystemGameObject", ScorePanel.gameObject);
            Set(GameManager, "_tutorialGameObject", Tutorial.gameObject);
            Set(GameManager, "_tutorialUIGameObject", TutorialUIObject);
            Set(GameManager, "_gameUIGameObject", GameUIObject);
            Set(GameManager, "_randomPanelUIGameObject", RandomSkinPanelObject);
            // _mobileManagerGameObject gets the object that GameManager itself lives on, which is
            // the shared "Managers" object.
            Set(GameManager, "_mobileManagerGameObject", GameManager.gameObject);
            Set(GameManager, "_scorePanelGameObject", ScorePanel.gameObject);
            Set(GameManager, "_starsSystemGameObject", StarsSystemObject);
            Set(GameManager, "_dialogsPanelGameObject", DialogsPanel.gameObject);
            Set(GameManager, "_gridAnimationGameObject", GridAnimations.gameObject);
            Set(GameManager, "_gameplayGameObject", GameplayObject);
            Set(GameManager, "_helpSystemGameObject", HelpSystem.gameObject);
            Set(SoundManager, "_gridInputGameObject", Grid.gameObject);
            // Each entry in _animations gets the same top star icon object.
            foreach (var animations in _animations)
                Set(animations, "topStarIcon", TopStarIcon.gameObject);
            Set(Startup, "_gameManager", GameManager);
            Set(Startup, "_logoGameObject", LogoObject);
            // The logo panel collapses 0.3 s + _logoDelay after it is enabled, for 0.3 s, ending by 4.1 s.
            Set(Startup, "_logoTime", 4.2f);
            // Only the top and bottom panels are handed over, in that order.
            Set(Startup, "_uiPanels", new List<RectTransform> { TopPanel, BottomPanel });
        }
    }
}
