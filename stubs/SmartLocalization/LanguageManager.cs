// Stand-in for Smart Localization's LanguageManager, written from the game's calls: Instance,
// HasInstance, GetTextValue, ChangeLanguage and the OnChangeLanguage event. Language files are flat
// JSON objects {"Key": "Text", ...} loaded with Resources.Load<TextAsset>("Languages/<code>").
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager
    {
        private const string DefaultLanguage = "en";

        private static LanguageManager instance;

        private Dictionary<string, string> texts;

        public static LanguageManager Instance => instance ??= new LanguageManager();

        /// <summary>A new session (PlayerLoop.Reset) gets a new instance.</summary>
        static LanguageManager()
        {
            UnityEngine.PlayerLoop.OnReset += () => instance = null;
        }

        public static bool HasInstance => instance != null;

        public event ChangeLanguageEventHandler OnChangeLanguage;

        /// <summary>The text for the key in the loaded language, or null when the key is missing.</summary>
        public string GetTextValue(string key)
        {
            if (texts == null)
            {
                texts = Load(DefaultLanguage);
            }
            return key != null && texts.TryGetValue(key, out var text) ? text : null;
        }

        /// <summary>Loads the language's file and tells the listeners.</summary>
        public void ChangeLanguage(string languageCode)
        {
            texts = Load(languageCode);
            OnChangeLanguage?.Invoke(this);
        }

        private static Dictionary<string, string> Load(string languageCode)
        {
            var asset = Resources.Load<TextAsset>("Languages/" + languageCode);
            if (asset == null)
            {
                Debug.LogWarning("LanguageManager: no language file for " + languageCode);
                return new Dictionary<string, string>();
            }
            try
            {
                return JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text)
                    ?? new Dictionary<string, string>();
            }
            catch (JsonException e)
            {
                Debug.LogWarning("LanguageManager: bad language file " + languageCode + ": " + e.Message);
                return new Dictionary<string, string>();
            }
        }
    }
}
