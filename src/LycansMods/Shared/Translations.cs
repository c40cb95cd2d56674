/*
 * Keeps one translation table per AppDomain, shared by every mod that uses these keys. Entries are
 * arrays of texts in the order of Languages. Pick resolves an entry to the current language,
 * falling back to English, then French. TryPush writes every resolved entry into the game's "UI
 * Text" string table. That push runs after each Add, after every language change, when the
 * selected locale changes, and after GameManager spawns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace LycansMods.Shared
{
    /// <summary>
    /// Traductions partagées entre les mods : les entrées sont gardées dans l'AppDomain (une seule table
    /// pour tous les mods chargés) et poussées dans la table « UI Text » du jeu.
    /// </summary>
    public static class Translations
    {
        /// <summary>
        /// Names of the AppDomain slots; every mod that must share the table has to use exactly
        /// these strings.
        /// </summary>
        private const string EntriesKey = "lycans.mods.translations.entries6";
        private const string InstalledKey = "lycans.mods.translations.installed6";
        private const string OverrideKey = "lycans.mods.translations.language";
        private const string SetterKey = "lycans.mods.translations.languagesetter";

        /// <summary>
        /// The index of each code is also the index into each entry array and into Add's parameter
        /// order. LanguageNames runs in parallel.
        /// </summary>
        public static readonly string[] Languages = { "fr", "en", "de", "es", "tr", "it" };
        public static readonly string[] LanguageNames = { "Français", "English", "Deutsch", "Español", "Türkçe", "Italiano" };

        public static void Add(string key, string fr, string en, string de = null, string es = null, string tr = null, string it = null)
        {
            // Adding a key again replaces its texts; languages that are not given stay null.
            Entries()[key] = new[] { fr, en, de, es, tr, it };
            EnsureInstalled();
            TryPush();
        }

        /// <summary>Texte traduit de la clé, ou la clé elle-même si elle est inconnue.</summary>
        public static string Get(string key) =>
            Entries().TryGetValue(key, out string[] texts) ? Pick(texts) : key;

        /// <summary>
        /// Resolves texts on the spot without storing or pushing them.
        /// </summary>
        public static string Text(string fr, string en, string de = null, string es = null, string tr = null, string it = null) =>
            Pick(new[] { fr, en, de, es, tr, it });

        // Langue courante, sinon l'anglais, sinon le français.
        private static string Pick(string[] texts)
        {
            // Example: Language "de" gives index 2. A null German text falls back to texts[1]
            // (English), and an empty English text falls back to texts[0] (French).
            int index = Array.IndexOf(Languages, Language);
            string text = index >= 0 && index < texts.Length ? texts[index] : null;
            if (string.IsNullOrEmpty(text)) text = texts[1];
            return !string.IsNullOrEmpty(text) ? text : texts[0];
        }

        public static bool IsFrench() => Language == "fr";

        /// <summary>Langue choisie dans les réglages (« auto » par défaut).</summary>
        public static string Choice => AppDomain.CurrentDomain.GetData(OverrideKey) as string ?? "auto";

        public static string Language
        {
            get
            {
                string choice = Choice;
                // An explicit supported code wins; "auto" or any unknown value falls through to
                // detection.
                if (Array.IndexOf(Languages, choice) >= 0) return choice;
                // The game locale is only checked for French; the other languages come from the
                // operating system language, with English as the default.
                if (GameLocale().StartsWith("fr", StringComparison.OrdinalIgnoreCase)) return "fr";
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.German: return "de";
                    case SystemLanguage.Spanish: return "es";
                    case SystemLanguage.Turkish: return "tr";
                    case SystemLanguage.Italian: return "it";
                    default: return "en";
                }
            }
        }

        public static void SetLanguage(string choice)
        {
            // An empty choice is stored as "auto". The published setter then receives the stored
            // choice so it can be saved, and the table is re-pushed in the new language.
            AppDomain.CurrentDomain.SetData(OverrideKey, string.IsNullOrEmpty(choice) ? "auto" : choice);
            (AppDomain.CurrentDomain.GetData(SetterKey) as Action<string>)?.Invoke(Choice);
            TryPush();
        }

        public static void PublishLanguageSetting(string initial, Action<string> save)
        {
            // Stores the save callback that SetLanguage invokes.
            AppDomain.CurrentDomain.SetData(SetterKey, save);
            AppDomain.CurrentDomain.SetData(OverrideKey, string.IsNullOrEmpty(initial) ? "auto" : initial);
            TryPush();
        }

        private static string GameLocale()
        {
            try
            {
                Locale locale = LocalizationSettings.SelectedLocale;
                // A missing locale or a thrown exception both yield "", which never matches "fr".
                return (locale == null ? null : locale.Identifier.Code) ?? "";
            }
            catch
            {
                return "";
            }
        }

        private static void EnsureInstalled()
        {
            // The handlers below are attached only when DomainData.First returns true for the
            // shared installed key.
            if (!DomainData.First(InstalledKey)) return;
            LocalizationSettings.SelectedLocaleChanged += _ => TryPush();
            // orig runs first so the game's own spawn logic completes before the entries are
            // written.
            On.GameManager.Spawned += (orig, self) =>
            {
                orig(self);
                TryPush();
            };
        }

        private static void TryPush()
        {
            try
            {
                // GetTable can throw or return null before localization is ready. The warning is
                // logged and the next trigger tries again.
                StringTable table = LocalizationSettings.StringDatabase.GetTable("UI Text");
                if (table == null) return;
                foreach (KeyValuePair<string, string[]> entry in Entries())
                {
                    string text = Pick(entry.Value);
                    StringTableEntry existing = table.GetEntry(entry.Key);
                    // Existing entries are overwritten, which is how a language switch replaces
                    // texts that were already pushed.
                    if (existing != null) existing.Value = text;
                    else table.AddEntry(entry.Key, text);
                }
            }
            catch (Exception e)
            {
                Log.Warning("[Translations] Table « UI Text » pas encore prête : " + e.Message);
            }
        }

        private static Dictionary<string, string[]> Entries() => DomainData.Get<Dictionary<string, string[]>>(EntriesKey);
    }
}
