using System.Collections.Generic;

namespace LycansMods.Shared
{
    /// <summary>
    /// Victoire / défaite mises en commun : les règles des mods donnent leur avis dans l'ordre de priorité ;
    /// un avis tranché pose la décision et annule la vérification d'origine.
    /// </summary>
    public static class VictoryRules
    {
        public const string Method = "GameManager.CheckForEndGame";

        /// <summary>
        /// The first rule, by priority, that returns a firm decision records it and cancels the
        /// game's check; NoOpinion leaves both untouched so later rules still get asked.
        /// </summary>
        public static void Decide(int priority, string owner, System.Func<VictoryContext, VictoryDecision> step) =>
            HookPipeline.Register(Method, priority, owner, HookPhase.Before, data =>
            {
                VictoryDecision decision = step(new VictoryContext(data));
                if (decision == VictoryDecision.NoOpinion) return;
                // Indexing by the enum value relies on Boxed following the enum order 0-3.
                data[DecisionKey] = Boxed[(int)decision];
                data["cancel"] = HookPipeline.True;
            });

        /// <summary>Lance les règles et rend la décision retenue (valeur de <see cref="VictoryDecision"/>).</summary>
        public static int Run(bool fromScore, int wolvesAlive, int othersAlive)
        {
            var data = new Dictionary<string, object>
            {
                ["fromScore"] = fromScore, ["wolves"] = wolvesAlive, ["others"] = othersAlive,
                [DecisionKey] = Boxed[(int)VictoryDecision.NoOpinion],
                ["cancel"] = HookPipeline.False,
            };
            HookPipeline.RunBefore(Method, data);
            // The decision is stored as a boxed int, so it is unboxed as int and not as the enum.
            return (int)data[DecisionKey];
        }

        private const string DecisionKey = "decision";

        // Valeurs déjà boxées : évite une allocation à chaque décision.
        private static readonly object[] Boxed = new object[]
        {
            (int)VictoryDecision.NoOpinion, (int)VictoryDecision.Continue,
            (int)VictoryDecision.Village, (int)VictoryDecision.Wolves,
        };
    }

    /// <summary>État d'une vérification de victoire, lu par les règles dans l'ordre de priorité.</summary>
    public sealed class VictoryContext
    {
        private readonly IDictionary<string, object> _data;

        internal VictoryContext(IDictionary<string, object> data) => _data = data;

        /// <summary>Vérification déclenchée par un changement de score.</summary>
        public bool FromScore => (bool)_data["fromScore"];
        public int WolvesAlive => (int)_data["wolves"];
        public int OthersAlive => (int)_data["others"];
        /// <summary>La partie est en réunion (vote du village).</summary>
        public bool IsMeeting => GameManager.State != null && GameManager.State.Current == GameState.EGameState.Meeting;
        public int Score => GameManager.Instance.Score;
        public int MaxScore => GameManager.Instance.MaxScore;
    }

    /// <summary>
    /// Numbers match the Boxed array order in VictoryRules; reordering breaks the lookup.
    /// </summary>
    public enum VictoryDecision
    {
        NoOpinion = 0,
        Continue = 1,
        Village = 2,
        Wolves = 3,
    }
}
