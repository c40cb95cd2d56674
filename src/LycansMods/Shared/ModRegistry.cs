/*
 * Records, across all mods in the AppDomain, the GUID of the first mod to declare each feature. A
 * later declaration by another GUID only logs a warning and does not take the feature over. A
 * repeat by the same GUID is ignored.
 */
using System.Collections.Generic;

namespace LycansMods.Shared
{
    /// <summary>Quel mod a déclaré quelle fonctionnalité, pour tous les mods (AppDomain).</summary>
    public static class ModRegistry
    {
        private const string FeaturesKey = "lycans.mods.registry.features";

        public static void Register(string guid, string[] features)
        {
            Dictionary<string, string> owners = DomainData.Get<Dictionary<string, string>>(FeaturesKey);
            foreach (string feature in features)
            {
                if (owners.TryGetValue(feature, out string owner) && owner != guid)
                    Log.Warning($"[ModRegistry] « {feature} » est déclarée par {owner} et par {guid}.");
                else owners[feature] = guid;
            }
        }
    }
}
