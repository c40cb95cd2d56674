/*
 * Draws one IMGUI panel shared by every mod that uses this code. EnsureInstalled creates the panel
 * once per AppDomain, and Update toggles it with the key. While it is open, OnGUI rereads the
 * registry entries every frame and groups them by chapter, then by group. DrawMod shows each
 * entry's switch, texts and int fields and writes changes back through the delegates stored in the
 * entry. The entries are plain dictionaries, so every value is cast back to the type that
 * ModConfigRegistry stored under that key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Panneau de configuration en jeu (IMGUI), un seul pour tous les mods : F8 l'ouvre et le ferme ; il montre les
    /// mods enregistrés par chapitre et par groupe, avec leur interrupteur, leurs textes et leurs champs.
    /// </summary>
    public class ModConfigPanel : MonoBehaviour
    {
        private const string InstalledKey = "lycans.mods.configpanel.installed";
        private const KeyCode Key = KeyCode.F8;

        private bool _open;

        public static void EnsureInstalled()
        {
            // Only the first call for this key in the AppDomain goes on, so several mods calling
            // this still get a single panel.
            if (!DomainData.First(InstalledKey)) return;
            var panel = new GameObject("LycansMods.ModConfigPanel");
            // Keeps the panel alive across scene loads.
            DontDestroyOnLoad(panel);
            panel.AddComponent<ModConfigPanel>();
        }

        private void Update()
        {
            // GetKeyDown is true only on the frame the key goes down, so holding F8 does not make
            // the panel flicker.
            if (Input.GetKeyDown(Key)) _open = !_open;
        }

        private void OnGUI()
        {
            if (!_open) return;
            // GroupBy keeps the order in which keys first appear, so chapters follow registration
            // order; entries with no chapter share the "" group.
            foreach (IGrouping<object, Dictionary<string, object>> chapter in ModConfigRegistry.Entries().GroupBy(mod => mod["chapter"]))
            {
                GUILayout.Label($"== {chapter.Key} ==");
                foreach (IGrouping<object, Dictionary<string, object>> group in chapter.GroupBy(mod => mod["group"]))
                {
                    GUILayout.Label($"-- {group.Key} --");
                    foreach (Dictionary<string, object> mod in group) DrawMod(mod);
                }
            }
        }

        private static void DrawMod(Dictionary<string, object> mod)
        {
            bool on = ((Func<bool>)mod["get"])();
            // Toggle returns the state after the click, so set is only called on the frame the
            // user changes it.
            if (GUILayout.Toggle(on, (string)mod["name"]) != on) ((Action<bool>)mod["set"])(!on);
            GUILayout.Label((string)mod["chapterText"]);
            GUILayout.Label((string)mod["wiki"]);
            foreach (Dictionary<string, object> field in (List<Dictionary<string, object>>)mod["fields"])
            {
                // The type is compared as an int because each mod has its own copy of the enum;
                // fields of other types are not drawn.
                if ((int)field["type"] != (int)ModConfigFieldType.Int) continue;
                int min = (int)field["min"], max = (int)field["max"], value = ((Func<int>)field["get"])();
                GUILayout.Label($"{field["label"]} ({min}-{max}) : {field["hint"]}");
                // Une valeur hors limites est ramenée dans min..max.
                if (int.TryParse(GUILayout.TextField(value.ToString()), out int typed) && (typed = Math.Max(min, Math.Min(max, typed))) != value)
                    ((Action<int>)field["set"])(typed);
            }
        }
    }
}
