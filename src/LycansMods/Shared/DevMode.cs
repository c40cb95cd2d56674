using BepInEx;

namespace LycansMods.Shared
{
    public static class DevMode
    {
        /// <summary>
        /// Un mod dont le statut n'est pas « stable » ne se charge qu'en mode dev (réglage « Dev » de sa config,
        /// désactivé par défaut).
        /// </summary>
        public static bool Guard(BaseUnityPlugin plugin, string name, string status)
        {
            if (status == "stable") return true;
            if (plugin.Config.Bind("Dev", "DevMode", false, "Charge aussi ce mod s'il n'est pas « stable ».").Value) return true;
            Log.Warning($"{name} : statut « {status} », non chargé (mode dev désactivé).");
            return false;
        }
    }
}
