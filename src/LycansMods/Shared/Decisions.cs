using System;
using System.Collections.Generic;

namespace LycansMods.Shared
{
    /// <summary>
    /// Décisions du <b>joueur</b> (jour), mises en commun pour que plusieurs mods puissent y participer :
    /// le vote (qui pèse combien).
    /// </summary>
    public static class VoteRules
    {
        public const string Method = "GameManager.EndVote";

        public static void Before(int priority, string owner, Action<VoteContext> step) =>
            HookPipeline.Register(Method, priority, owner, HookPhase.Before, data => step(new VoteContext(data)));

        public static void After(int priority, string owner, Action<VoteContext> step) =>
            HookPipeline.Register(Method, priority, owner, HookPhase.After, data => step(new VoteContext(data)));

        /// <summary>Données d'une résolution de vote complète : poids (1 par défaut) + annulation.</summary>
        public static IDictionary<string, object> NewData() => new Dictionary<string, object>
        {
            ["weights"] = new Dictionary<int, int>(),
            ["cancel"] = HookPipeline.False,
        };
    }

    /// <summary>Résolution du vote de fin de jour : qui a voté pour qui, à combien.</summary>
    public sealed class VoteContext
    {
        private readonly IDictionary<string, object> _data;

        internal VoteContext(IDictionary<string, object> data) => _data = data;

        /// <summary>
        /// Throws if the data was not built with a weights entry, as NewData provides.
        /// </summary>
        private Dictionary<int, int> Weights => (Dictionary<int, int>)_data["weights"];

        /// <summary>Poids actuel du vote du joueur (1 par défaut).</summary>
        public int GetWeight(PlayerController voter) =>
            Weights.TryGetValue(voter.Ref.PlayerId, out int w) ? w : 1;

        /// <summary>
        /// Keyed by player id, so setting a weight twice for the same voter keeps the last value.
        /// </summary>
        public void SetWeight(PlayerController voter, int weight) => Weights[voter.Ref.PlayerId] = weight;

        /// <summary>Le joueur éliminé par le vote, ou null s'il n'est pas renseigné.</summary>
        public PlayerController Eliminated =>
            _data.TryGetValue("eliminated", out object o) ? (PlayerController)o : null;

        public bool Cancel { get => HookPipeline.IsCancelled(_data); set => _data["cancel"] = HookPipeline.Box(value); }
    }
}
