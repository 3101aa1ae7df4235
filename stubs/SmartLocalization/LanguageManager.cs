// Stand-in for Smart Localization's LanguageManager: answers text values from data/lang/<language>.json
// (one flat JSON object key -> text per language; null for a key it doesn't hold) and fires
// OnChangeLanguage when the language changes. Default language "en".
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;

        /// <summary>The manager in the scene; one is created when there is none.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null) instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
                return instance;
            }
        }

        public static bool HasInstance { get { return instance != null; } }

        public event ChangeLanguageEventHandler OnChangeLanguage;

        private string language = "en";
        private Dictionary<string, string> texts;

        /// <summary>The language the texts come from.</summary>
        public string CurrentLanguage { get { return language; } }

        void Awake() { if (instance == null) instance = this; }

        public void ChangeLanguage(string languageName)
        {
            language = languageName;
            texts = Load(languageName);
            OnChangeLanguage?.Invoke(this);
        }

        public string GetTextValue(string key)
        {
            if (texts == null) texts = Load(language);
            string value;
            return key != null && texts.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>data/lang/&lt;language&gt;.json; an absent file gives no texts.</summary>
        static Dictionary<string, string> Load(string languageName)
        {
            string data = AssetLoader.DataFolder;
            if (string.IsNullOrEmpty(data)) data = Path.Combine(System.AppContext.BaseDirectory, "data");
            string file = Path.Combine(data, "lang", languageName + ".json");
            if (!File.Exists(file)) return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
        }
    }
}
