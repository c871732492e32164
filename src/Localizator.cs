// The game's localizer: LocalizeSpace.Localizator.Instance with GetWord and
// CurrentLanguage, reading the words from Resources/Localization.json. A key with no word comes back as is.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LocalizeSpace
{
    /// <summary>
    /// One key and its word; Serializable so Unity can store the list of them inside the
    /// LocalizationTable asset.
    /// </summary>
    [Serializable]
    public class LocalizedWord
    {
        public string key;
        public string value;
    }

    /// <summary>
    /// The Localization.json asset: the language code and its words.
    /// </summary>
    public class LocalizationTable : ScriptableObject
    {
        public string language = "EN";
        public List<LocalizedWord> words = new List<LocalizedWord>();
    }

    public class Localizator
    {
        private static Localizator instance;

        /// <summary>
        /// Built on the first access and kept afterwards. If Resources.Load finds no
        /// LocalizationTable named Localization, the constructor only logs an error, so the
        /// instance has no words and every GetWord returns its key.
        /// </summary>
        public static Localizator Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Localizator(Resources.Load<LocalizationTable>("Localization"));
                }
                return instance;
            }
        }

        private readonly Dictionary<string, string> words = new Dictionary<string, string>();

        public string CurrentLanguage { get; private set; }

        private Localizator(LocalizationTable table)
        {
            CurrentLanguage = "EN";
            // Set before the null check, so a missing table still reports "EN".
            if (table == null)
            {
                Debug.LogError("Localizator: Resources/Localization not found");
                return;
            }
            // An asset whose language is empty or null also keeps "EN".
            if (!string.IsNullOrEmpty(table.language))
            {
                CurrentLanguage = table.language;
            }
            for (int i = 0; i < table.words.Count; i++)
            {
                // The indexer overwrites, so when a key appears twice the later entry wins.
                words[table.words[i].key] = table.words[i].value;
            }
        }

        public string GetWord(string key)
        {
            string value;
            // The null check comes first because Dictionary.TryGetValue throws on a null key;
            // GetWord(null) returns null, and GetWord("Play") with no such entry returns "Play".
            if (key != null && words.TryGetValue(key, out value))
            {
                return value;
            }
            return key;
        }
    }
}
