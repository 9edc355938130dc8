/*
 * Switches UI text between English and Russian through SmartLocalization's LanguageManager and
 * stores the choice in PlayerPrefs. Awake collects Text and TextMesh objects whose names carry the
 * SText or SBText marker, hooks the language manager's change event and applies the saved or
 * system-derived language. On each change, the handler derives a key from every marked object's
 * name and fills in its text, upper-cased for SBText.
 */
using System;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace Synonia.Data
{
    public class LocalizationManager : MonoBehaviour
    {
        public delegate void ChangeLanguage();
        private readonly string _englishLanguage = "en";

        private readonly string _language = "Language";

        private readonly string _russianLanguage = "ru-RU";

        private readonly string _smartBigText = "SBText";

        private readonly string _smartText = "SText";


        private LanguageManager _languageManager;

        [SerializeField] private Text[] _textGameObjects;
        [SerializeField] private TextMesh[] _textMeshGameObjects;

        public event ChangeLanguage OnChangeLanguageEvent;

        private void Awake()
        {
            // Resources.FindObjectsOfTypeAll also returns inactive objects, so hidden panels get
            // translated too. The Inspector-assigned arrays are replaced here.
            _textGameObjects = Resources.FindObjectsOfTypeAll<Text>();
            _textMeshGameObjects = Resources.FindObjectsOfTypeAll<TextMesh>();

            _textGameObjects = _textGameObjects.ToList().Where(text => text.name.Contains(_smartText) || text.name.Contains(_smartBigText)).ToArray();

            _languageManager = LanguageManager.Instance;
            // Subscribed before the first language change below, so that change can reach the text
            // handler.
            _languageManager.OnChangeLanguage += OnChangeLanguage;

            // The "null" default marks a first launch. A Russian system language picks ru-RU and
            // any other picks en, and SetLanguage stores the result.
            if (PlayerPrefs.GetString(_language, "null").Equals("null"))
                SetLanguage(Application.systemLanguage == SystemLanguage.Russian ? _russianLanguage : _englishLanguage);
            else
                _languageManager.ChangeLanguage(PlayerPrefs.GetString(_language, _englishLanguage));
        }

        public void OnChangeLanguage()
        {
            // Toggles between the two languages: a stored "en" switches to ru-RU, and any other
            // stored value switches to en.
            if (PlayerPrefs.GetString(_language, _englishLanguage).Equals(_englishLanguage))
                SetLanguage(_russianLanguage);
            else
                SetLanguage(_englishLanguage);
        }

        /// <summary>
        /// Applies the language, saves it and raises OnChangeLanguageEvent for other listeners.
        /// </summary>
        private void SetLanguage(string language)
        {
            _languageManager.ChangeLanguage(language);
            PlayerPrefs.SetString(_language, language);
            PlayerPrefs.Save();
            OnOnChangeLanguageEvent();
        }

        private void OnChangeLanguage(LanguageManager thisLanguageManager)
        {
            foreach (var text in _textGameObjects)
            {
                // The marker that the name holds is removed to leave a clean key.
                var key = text.gameObject.name.Replace(text.gameObject.name.Contains(_smartBigText) ? _smartBigText : _smartText,
                    string.Empty);

                // Example: an object named "SBText Play Button" gives the key "PlayButton", and
                // its text is shown upper-cased.
                key = key.Replace(" ", string.Empty);

                if (text.gameObject == null) continue;
                // A failed lookup for a Text is logged with its key, and the remaining texts still
                // update.
                try
                {
                    text.text = text.gameObject.name.Contains(_smartBigText)
                        ? thisLanguageManager.GetTextValue(key).ToUpper()
                        : thisLanguageManager.GetTextValue(key);
                }
                catch (Exception)
                {
                    Debug.LogWarning(key + " don't found");
                }
            }

            foreach (var text in _textMeshGameObjects)
            {
                // TextMesh objects were not filtered in Awake, so the marker check happens here.
                if (text.gameObject.name.Contains(_smartText) || text.gameObject.name.Contains(_smartBigText))
                {
                    var key = text.gameObject.name.Replace(text.gameObject.name.Contains(_smartBigText) ? _smartBigText : _smartText,
                        string.Empty);

                    key = key.Replace(" ", string.Empty);

                    text.text = text.gameObject.name.Contains(_smartBigText)
                        ? thisLanguageManager.GetTextValue(key).ToUpper()
                        : thisLanguageManager.GetTextValue(key);
                }
            }
        }

        /// <summary>
        /// Direct lookup for code that needs a translated string outside the marked objects.
        /// </summary>
        public string GetSting(string key)
        {
            return _languageManager.GetTextValue(key);
        }

        protected virtual void OnOnChangeLanguageEvent()
        {
            var handler = OnChangeLanguageEvent;
            if (handler != null) handler();
        }
    }
}
