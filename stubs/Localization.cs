// Stand-in for Unity Localization: the selected locale, with its change event, and the string tables by name.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    /// <summary>
    /// Imitates the Unity Localization types the shared code uses: locales by code, the selected
    /// locale with its change event, and string tables looked up by name.
    /// </summary>
    public class Locale
    {
        public LocaleIdentifier Identifier { get; private set; }

        public static Locale CreateLocale(string code) => new Locale { Identifier = new LocaleIdentifier(code) };
    }

    public struct LocaleIdentifier
    {
        public LocaleIdentifier(string code) => Code = code;

        public string Code { get; }
    }
}

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        private static Locale _selected;

        public static event Action<Locale> SelectedLocaleChanged;

        public static Locale SelectedLocale
        {
            get => _selected;
            set
            {
                _selected = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
    }

    public class LocalizedStringDatabase
    {
        internal readonly Dictionary<string, StringTable> Tables = new Dictionary<string, StringTable>();

        public StringTable GetTable(string tableReference) => Tables.TryGetValue(tableReference, out StringTable table) ? table : null;
    }
}

namespace UnityEngine.Localization.Tables
{
    public class StringTable
    {
        private readonly Dictionary<string, StringTableEntry> _entries = new Dictionary<string, StringTableEntry>();

        public StringTableEntry GetEntry(string key) => _entries.TryGetValue(key, out StringTableEntry entry) ? entry : null;

        public StringTableEntry AddEntry(string key, string localized) => _entries[key] = new StringTableEntry { Value = localized };
    }

    public class StringTableEntry
    {
        public string Value { get; set; }
    }
}
