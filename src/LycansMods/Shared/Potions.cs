using System;
using System.Collections.Generic;

namespace LycansMods.Shared
{
    /// <summary>
    /// Potions de la partie mises en commun : les règles des mods retirent ou modifient les effets du jeu avant que
    /// le jeu tire ses potions parmi ceux qui restent.
    /// </summary>
    public static class PotionRules
    {
        public const string Method = "GameManager.DrawPotions";
        private const string InstalledKey = "lycans.mods.potions.installed";

        public static void Before(int priority, string owner, Action<PotionContext> step)
        {
            EnsureInstalled();
            HookPipeline.Register(Method, priority, owner, HookPhase.Before, data => step(new PotionContext(data)));
        }

        private static void EnsureInstalled()
        {
            if (!DomainData.First(InstalledKey)) return;
            On.GameManager.DrawPotions += (orig, self, effects, count) =>
            {
                var data = new Dictionary<string, object> { ["effects"] = new List<Effect>(effects), ["cancel"] = HookPipeline.False };
                return HookPipeline.RunBefore(Method, data) ? orig(self, (List<Effect>)data["effects"], count) : new List<Effect>();
            };
        }
    }

    public sealed class PotionContext
    {
        private readonly IDictionary<string, object> _data;

        internal PotionContext(IDictionary<string, object> data) => _data = data;

        /// <summary>Copie des effets du jeu : ceux qui y restent peuvent être tirés.</summary>
        public List<Effect> NativeEffects => (List<Effect>)_data["effects"];
    }
}
