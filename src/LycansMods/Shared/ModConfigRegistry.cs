/*
 * Collects one settings entry per mod in a list kept in the AppDomain, where the panel reads it.
 * RegisterMod fills a dictionary with defaults, adds it to the list at once, and returns a
 * ModConfigEntry wrapping that same dictionary. The chained calls (Chapter, InGroup, Wiki, AddInt)
 * therefore change an entry that is already listed, and the panel sees the changes on its next
 * frame.
 */
using System;
using System.Collections.Generic;

namespace LycansMods.Shared
{
    /// <summary>
    /// Réglages des mods montrés dans le panneau en jeu : une entrée par mod, gardée dans l'AppDomain en types du
    /// framework pour que le panneau, installé par un seul mod, montre aussi les entrées des autres.
    /// </summary>
    public static class ModConfigRegistry
    {
        private const string EntriesKey = "lycans.mods.config.entries";

        public static ModConfigEntry RegisterMod(string name, Func<bool> get, Action<bool> set)
        {
            // Every key the panel reads gets a value here, empty strings and an empty field list
            // included, so an entry that is never configured still draws without a missing key.
            var data = new Dictionary<string, object>
            {
                ["name"] = name, ["get"] = get, ["set"] = set, ["chapter"] = "", ["chapterText"] = "", ["group"] = "", ["wiki"] = "",
                ["fields"] = new List<Dictionary<string, object>>(),
            };
            // Each call adds a new entry, so registering the same name twice shows it twice.
            Entries().Add(data);
            return new ModConfigEntry(data);
        }

        internal static List<Dictionary<string, object>> Entries() => DomainData.Get<List<Dictionary<string, object>>>(EntriesKey);
    }

    public sealed class ModConfigEntry
    {
        private readonly Dictionary<string, object> _data;

        /// <summary>
        /// Internal, so entries only come from RegisterMod and always wrap a listed dictionary.
        /// </summary>
        internal ModConfigEntry(Dictionary<string, object> data) => _data = data;

        public ModConfigEntry Chapter(string id, string text)
        {
            _data["chapter"] = id;
            return Set("chapterText", text);
        }

        public ModConfigEntry InGroup(string group) => Set("group", group);

        public ModConfigEntry Wiki(string text) => Set("wiki", text);

        /// <summary>
        /// The type is stored as an int and the bounds as boxed ints, matching the (int) unboxing
        /// in ModConfigPanel.DrawMod.
        /// </summary>
        public ModConfigEntry AddInt(string label, Func<int> get, Action<int> set, int min, int max, string hint)
        {
            ((List<Dictionary<string, object>>)_data["fields"]).Add(new Dictionary<string, object>
            {
                ["type"] = (int)ModConfigFieldType.Int, ["label"] = label, ["get"] = get, ["set"] = set,
                ["min"] = min, ["max"] = max, ["hint"] = hint,
            });
            return this;
        }

        /// <summary>
        /// Returns the same instance so the calls chain.
        /// </summary>
        private ModConfigEntry Set(string key, object value)
        {
            _data[key] = value;
            return this;
        }
    }
}
