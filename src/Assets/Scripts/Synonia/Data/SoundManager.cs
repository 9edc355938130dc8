/*
 * Keeps sound-effect and music on/off flags in PlayerPrefs and maps them onto two AudioSources:
 * the one on this object plays effects and the one on _backgroundMusicGameObject plays music.
 * Start loads the flags, applies volumes and subscribes to PublishingService. Its disable signal
 * mutes both sources, and its enable signal restores volumes from the flags. Effects play as
 * one-shots, chosen either by a click count or by a fixed set of names.
 */
using System.Collections.Generic;
using DG.Tweening;
using net.priririx.lines2k;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Synonia.Data
{
    public class SoundManager : MonoBehaviour
    {
        public delegate void _ChangeBoolDelegate(bool value);

        [SerializeField] private GameObject _gridInputGameObject;

        /// <summary>
        /// Ordered by count: entry k − 1 is played when k items are taken.
        /// </summary>
        [SerializeField] private List<AudioClip> _itemClickaudioSources = new List<AudioClip>();

        [SerializeField] private AudioClip _dialogOpenAudioClip;

        [SerializeField] private AudioClip _dialogHideAudioClip;

        [SerializeField] private AudioClip _makeLineAudioClip;

        [SerializeField] private AudioClip _openPackAudioClip;

        [SerializeField] private AudioClip _gameOverAudioClip;

        [SerializeField] private AudioClip _matchNewNumberAudioClip;

        [SerializeField] private AudioClip _uiClickAudioClip;
        [SerializeField] private AudioClip _uiNegativeClickAudioClip;

        [SerializeField] private Sprite _soundOnSprite;

        [SerializeField] private Sprite _soundOffSprite;

        [SerializeField] private GameObject _backgroundMusicGameObject;

        private bool isSoundEnabled;
        private bool isMusicEnabled;

        public event _ChangeBoolDelegate OnChangeEnabledSound;
        public event _ChangeBoolDelegate OnChangeEnabledMusic;

        /// <summary>
        /// Each set writes "Sound" to PlayerPrefs as 1 or 0, saves at once and raises
        /// OnChangeEnabledSound. The setter leaves the volume alone, so callers follow it with
        /// UpdateCurrentSoundVolume.
        /// </summary>
        public bool IsSoundEnabled
        {
            get { return isSoundEnabled; }
            set
            {
                isSoundEnabled = value;
                PlayerPrefs.SetInt("Sound", isSoundEnabled ? 1 : 0);
                PlayerPrefs.Save();
                if (OnChangeEnabledSound != null) OnChangeEnabledSound(isSoundEnabled);
            }
        }
        /// <summary>
        /// Same pattern as IsSoundEnabled, under the "Music" key and with OnChangeEnabledMusic.
        /// </summary>
        public bool IsMusicEnabled
        {
            get { return isMusicEnabled; }
            set
            {
                isMusicEnabled = value;
                PlayerPrefs.SetInt("Music", isMusicEnabled ? 1 : 0);
                PlayerPrefs.Save();
                if (OnChangeEnabledMusic != null) OnChangeEnabledMusic(isMusicEnabled);
            }
        }

        private void Start()
        {

            // Missing keys default to 1, so both are on at first launch. Assigning through the
            // properties also saves them again and raises both change events.
            IsSoundEnabled = PlayerPrefs.GetInt("Sound", 1) == 1;
            IsMusicEnabled = PlayerPrefs.GetInt("Music", 1) == 1;
            UpdateCurrentSoundVolume();
            UpdateCurrentMusicVolume();

            PublishingService.Instance.OnEnableMusic += PublishingService_OnEnableMusic;
            PublishingService.Instance.OnDisableMusic += PublishingService_OnDisableMusic;

        }

        /// <summary>
        /// Mutes both sources without changing the stored flags, so PublishingService_OnEnableMusic
        /// can bring back the user's own settings.
        /// </summary>
        private void PublishingService_OnDisableMusic()
        {
            GetComponent<AudioSource>().volume = 0;
            _backgroundMusicGameObject.GetComponent<AudioSource>().volume = 0;
        }

        private void PublishingService_OnEnableMusic()
        {
            UpdateCurrentSoundVolume();
            UpdateCurrentMusicVolume();
        }

        public void PlayTakeItemSound(int count)
        {
            // Counts below 1 play nothing, and higher counts are clamped to the last clip. With 5
            // clips, a count of 3 plays clip 2 and a count of 9 plays clip 4.
            if (count < 1) return;
            var index = Mathf.Min(count, _itemClickaudioSources.Count);
            GetComponent<AudioSource>().PlayOneShot(_itemClickaudioSources[index - 1]);
        }

        /// <summary>
        /// Names not listed below play nothing.
        /// </summary>
        public void PlaySound(string soundName)
        {
            switch (soundName)
            {
                case "DialogOpen":
                    GetComponent<AudioSource>().PlayOneShot(_dialogOpenAudioClip);
                    break;
                case "DialogHide":
                    GetComponent<AudioSource>().PlayOneShot(_dialogHideAudioClip);
                    break;
                case "LineDone":
                    GetComponent<AudioSource>().PlayOneShot(_makeLineAudioClip);
                    break;
                case "OpenPack":
                    GetComponent<AudioSource>().PlayOneShot(_openPackAudioClip);
                    break;
                case "GameOver":
                    GetComponent<AudioSource>().PlayOneShot(_gameOverAudioClip);
                    break;
                case "MatchNewNumber":
                    GetComponent<AudioSource>().PlayOneShot(_matchNewNumberAudioClip);
                    break;
                case "UIClick":
                    GetComponent<AudioSource>().PlayOneShot(_uiClickAudioClip);
                    break;
                case "UINegativeClick":
                    GetComponent<AudioSource>().PlayOneShot(_uiNegativeClickAudioClip);
                    break;
            }
        }

        /// <summary>
        /// The toggle goes through the property, so the new state is saved and announced before the
        /// volume is applied.
        /// </summary>
        public void ClickSoundButton()
        {
            IsSoundEnabled = !IsSoundEnabled;
            UpdateCurrentSoundVolume();
        }
        public void ClickMusicButton()
        {
            IsMusicEnabled = !IsMusicEnabled;
            UpdateCurrentMusicVolume();
        }

        private void UpdateCurrentSoundVolume()
        {
            // Effects play at 0.7 volume when enabled; music plays at full volume 1.
            GetComponent<AudioSource>().volume = IsSoundEnabled ? 0.7f : 0f;
        }

        private void UpdateCurrentMusicVolume()
        {
            _backgroundMusicGameObject.GetComponent<AudioSource>().volume = IsMusicEnabled ? 1f : 0f;
        }
    }
}
