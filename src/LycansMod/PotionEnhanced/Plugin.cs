/*
 * Exposes each of the game's own potion effects as a config option: whether it can be drawn, and
 * how long it lasts. Awake creates a config entry pair for every row of Effects and shows each
 * pair in the shared mod panel. It then registers one step with PotionRules. That step drops
 * disabled effects from the drawn list and rewrites the duration of the effects that remain.
 * _active, _durations and _gameDurations are all keyed by the first column of Effects, which
 * TypeOf reproduces from the effect's runtime class.
 */
using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;
using LycansMods.Shared;

namespace LycansMod.PotionEnhanced
{
    /// <summary>
    /// The attribute reads Plugin's own constants, so Guid and Version here are what BepInEx sees,
    /// not the values in MyPluginInfo.
    /// </summary>
    [BepInPlugin(Guid, Name, Version)]
    public class Plugin : BaseUnityPlugin
    {
        public const string Guid = "lycans.potion-enhanced";
        public const string Name = "Lycans Potion Enhanced";
        public const string Version = "1.0.1";
        /// <summary>
        /// Passed to DevMode.Guard together with Name before anything else is set up.
        /// </summary>
        public const string Status = "stable";

        /// <summary>
        /// Ordering value handed to PotionRules.Before along with Name.
        /// </summary>
        private const int Priority = 10;

        // type de l'effet → { nom affiché, résumé, texte du wiki }
        private static readonly string[][] Effects =
        {
            new[] { "AuditionEffect", "Audition", "Entendre les autres de beaucoup plus loin.",
                "<b>Potion du jeu</b> · positive\nPendant l'effet, tu <b>entends les autres de beaucoup plus loin</b>." },
            new[] { "FlatulenceEffect", "Flatulence", "Le buveur fait des bruits… gênants.",
                "<b>Potion du jeu</b> · négative\nLe buveur fait des <b>bruits gênants</b> que tout le monde entend autour de lui." },
            new[] { "GiantEffect", "Géant", "Le buveur devient immense (et immobile, sauf avec « Géant mobile »).",
                "<b>Potion du jeu</b> · neutre\nLe buveur devient <b>géant</b> et ne peut plus bouger (sauf avec le mod « Géant mobile »)." },
            new[] { "GlowingEffect", "Lueur", "Le buveur brille dans la nuit.",
                "<b>Potion du jeu</b> · négative\nLe buveur <b>brille</b> : on le repère de loin, même la nuit (et à travers le brouillard)." },
            new[] { "InvisibilityEffect", "Invisibilité", "Le buveur devient invisible.",
                "<b>Potion du jeu</b> · positive\nLe buveur devient <b>invisible</b> pendant la durée de l'effet." },
            new[] { "NightVision", "Vision nocturne", "Voir clair la nuit.",
                "<b>Potion du jeu</b> · positive\nLe buveur <b>voit clair la nuit</b>." },
            new[] { "ParanoiaEffect", "Paranoïa", "Des bruits inquiétants autour du buveur.",
                "<b>Potion du jeu</b> · négative\nLe buveur entend des <b>bruits inquiétants</b> autour de lui." },
            new[] { "SatiatedEffect", "Rassasié", "Plus besoin de manger pendant un temps.",
                "<b>Potion du jeu</b> · positive\nLe buveur n'a <b>plus faim</b> pendant un temps." },
            new[] { "SpeedEffect", "Vitesse", "Le buveur court plus vite.",
                "<b>Potion du jeu</b> · positive\nLe buveur <b>court plus vite</b>." },
            new[] { "TeleportationEffect", "Téléportation", "Le buveur est téléporté ailleurs sur la carte.",
                "<b>Potion du jeu</b> · neutre\nLe buveur est <b>téléporté</b> ailleurs sur la carte (effet instantané : la durée ne change rien)." },
        };

        /// <summary>
        /// Enable switch per effect type key, read by IsActive when the drawn list is filtered.
        /// </summary>
        private readonly Dictionary<string, ConfigEntry<bool>> _active = new Dictionary<string, ConfigEntry<bool>>();
        /// <summary>
        /// Duration override in seconds per effect type key, where 0 means the game's own duration.
        /// </summary>
        private readonly Dictionary<string, ConfigEntry<int>> _durations = new Dictionary<string, ConfigEntry<int>>();
        /// <summary>
        /// Game duration per type, captured the first time ApplyDuration sees that type and kept
        /// for the plugin's lifetime.
        /// </summary>
        private readonly Dictionary<string, float> _gameDurations = new Dictionary<string, float>();

        private void Awake()
        {
            Log.Use(Logger); // avant tout (DevMode compris)
            // When the guard refuses, Awake returns before any config, panel entry or potion step
            // exists.
            if (!DevMode.Guard(this, Name, Status)) return;

            // Une entrée active/durée par effet du jeu.
            foreach (string[] def in Effects)
            {
                // def[0] is the key matched against TypeOf, def[1] the displayed name, def[2] the
                // summary and def[3] the wiki text.
                string type = def[0];
                string fr = def[1];
                // Defaults to true, so every listed potion can be drawn until the player disables
                // it.
                ConfigEntry<bool> active = Config.Bind("Actives", type, true,
                    $"Potion « {fr} » tirée dans les potions de la partie.");
                // The same key as the enable switch, but in a different section, so the two
                // entries do not collide.
                ConfigEntry<int> duration = Config.Bind("Durées", type, 0,
                    $"Durée (s) de l'effet « {fr} » ; 0 = durée du jeu.");
                _active[type] = active;
                _durations[type] = duration;

                // active and duration are declared inside the loop body, so each panel getter and
                // setter captures its own effect's entries. The integer field is clamped to 0–300.
                ModConfigRegistry.RegisterMod($"Lycans {fr} (jeu)", () => active.Value, v => active.Value = v)
                    .Chapter("potions", $"Potion du jeu : {def[2]}").InGroup("native")
                    .Wiki(def[3] + "\n• Désactivée : jamais tirée parmi les potions de la partie.\n"
                        + "• Durée 0 : durée d'origine du jeu.")
                    .AddInt("Durée (s)", () => duration.Value, v => duration.Value = v, 0, 300,
                        "0 = durée d'origine du jeu.");
            }

            ModRegistry.Register(Guid, new[] { "potions:native" });
            ModConfigPanel.EnsureInstalled();
            // Filtering comes first, so durations are only read and cached for effects that stay
            // in the drawn list.
            PotionRules.Before(Priority, Name, ctx =>
            {
                // Effects are removed only when their type is known and switched off.
                ctx.NativeEffects.RemoveAll(effect => !IsActive(effect));
                foreach (Effect effect in ctx.NativeEffects) ApplyDuration(effect);
            });
            Logger.LogInfo($"{Name} {Version} chargé.");
        }

        /// <summary>
        /// Uses the runtime class name. The one exception is NightVisionEffect, which becomes
        /// "NightVision" to match its row in Effects; for example, a SpeedEffect instance yields
        /// "SpeedEffect".
        /// </summary>
        private static string TypeOf(Effect effect)
        {
            string t = effect.GetType().Name;
            return t == "NightVisionEffect" ? "NightVision" : t;
        }

        private bool IsActive(Effect effect)
        {
            // A null effect, or a type with no config entry, counts as active and is kept.
            return effect == null || !_active.TryGetValue(TypeOf(effect), out ConfigEntry<bool> active) || active.Value;
        }

        private void ApplyDuration(Effect effect)
        {
            string type = TypeOf(effect);
            // Types with no duration entry keep whatever duration the game gave them.
            if (!_durations.TryGetValue(type, out ConfigEntry<int> seconds)) return;
            // Durée « du jeu » mémorisée au premier tir (relire effect.duration serait circulaire) ;
            // la durée d'origine est restituée telle quelle si l'option est à 0.
            if (!_gameDurations.ContainsKey(type)) _gameDurations[type] = effect.duration;
            // Example: the game gives 30 s, so 30 is cached. A setting of 60 gives 60; if the
            // setting is later put back to 0, the cached 30 is restored rather than the 60 the
            // effect last carried.
            effect.duration = seconds.Value > 0 ? seconds.Value : _gameDurations[type];
        }
    }

    /// <summary>
    /// Separate constants whose GUID and version differ from Plugin's.
    /// </summary>
    public static class MyPluginInfo
    {
        public const string PLUGIN_GUID = "LycansMod.PotionEnhanced";
        public const string PLUGIN_NAME = "LycansMod.PotionEnhanced";
        public const string PLUGIN_VERSION = "1.0.0";
    }
}
