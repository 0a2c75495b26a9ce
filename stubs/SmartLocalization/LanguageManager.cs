// Stands in for SmartLocalization's LanguageManager: per-language key=value tables read from the text asset Resources "Localization/<code>".
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public SmartCultureInfo(string languageCode) { this.languageCode = languageCode; }
        public string languageCode;
    }

    public class LanguageManager
    {
        public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);
        public event ChangeLanguageEventHandler OnChangeLanguage;

        static LanguageManager instance;
        public static LanguageManager Instance
        {
            get
            {
                // Here the first access always loads en-US, whatever language data exists, while
                // the real manager starts in the default language from its exported settings.
                if (instance == null) { instance = new LanguageManager(); instance.ChangeLanguage("en-US"); }
                return instance;
            }
        }
        public static bool HasInstance { get { return instance != null; } }

        readonly Dictionary<string, string> table = new Dictionary<string, string>();
        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        // Table: one "key=value" a line; "\n" in a value stands for a line break.
        public void ChangeLanguage(string languageCode)
        {
            table.Clear();
            TextAsset asset = Resources.Load<TextAsset>("Localization/" + languageCode);
            if (asset != null)
                foreach (string line in asset.text.Split('\n'))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
            OnChangeLanguage?.Invoke(this);
        }

        public string GetTextValue(string key) { return key != null && table.TryGetValue(key, out string v) ? v : null; }
        public bool HasKey(string key) { return key != null && table.ContainsKey(key); }
    }
}
