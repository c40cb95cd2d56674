using System;
using System.Collections.Generic;
using Step = System.Tuple<int, string, int, System.Action<System.Collections.Generic.IDictionary<string, object>>>;

namespace LycansMods.Shared
{
    /// <summary>
    /// Étapes des mods autour d'une méthode du jeu, dans l'ordre de priorité (la plus basse d'abord, à égalité dans
    /// l'ordre d'enregistrement). Une seule table par méthode pour tous les mods, gardée dans l'AppDomain en types
    /// du framework (la phase en int) pour que chaque copie du code partagé la lise.
    /// </summary>
    public static class HookPipeline
    {
        private const string TableKey = "lycans.mods.hooks.table";

        public static readonly object True = true;
        public static readonly object False = false;

        public static object Box(bool value) => value ? True : False;

        public static bool IsCancelled(IDictionary<string, object> data) =>
            data.TryGetValue("cancel", out object cancel) && true.Equals(cancel);

        public static void Register(string method, int priority, string owner, HookPhase phase, Action<IDictionary<string, object>> step)
        {
            Dictionary<string, List<Step>> table = Table();
            if (!table.TryGetValue(method, out List<Step> steps)) table[method] = steps = new List<Step>();
            int index = steps.FindIndex(s => s.Item1 > priority);
            steps.Insert(index < 0 ? steps.Count : index, Tuple.Create(priority, owner, (int)phase, step));
        }

        /// <summary>Lance les étapes Before ; rend vrai si la méthode d'origine du jeu doit encore s'exécuter.</summary>
        public static bool RunBefore(string method, IDictionary<string, object> data)
        {
            Run(method, HookPhase.Before, data);
            return !IsCancelled(data);
        }

        public static void RunAfter(string method, IDictionary<string, object> data) => Run(method, HookPhase.After, data);

        private static Dictionary<string, List<Step>> Table() => DomainData.Get<Dictionary<string, List<Step>>>(TableKey);

        private static void Run(string method, HookPhase phase, IDictionary<string, object> data)
        {
            if (!Table().TryGetValue(method, out List<Step> steps)) return;
            foreach (Step step in steps.ToArray())
            {
                if (phase == HookPhase.Before && IsCancelled(data)) return;
                if (step.Item3 != (int)phase) continue;
                try
                {
                    step.Item4(data);
                }
                catch (Exception e)
                {
                    Log.Warning($"[HookPipeline] {method} : l'étape de {step.Item2} a échoué : {e.Message}");
                }
            }
        }
    }
}
