using System;

namespace LycansMods.Shared
{
    /// <summary>Données partagées par les copies du code partagé de tous les mods, gardées dans l'AppDomain.</summary>
    internal static class DomainData
    {
        /// <summary>La donnée sous cette clé, créée et publiée au premier appel.</summary>
        public static T Get<T>(string key) where T : class, new()
        {
            if (AppDomain.CurrentDomain.GetData(key) is T data) return data;
            var created = new T();
            AppDomain.CurrentDomain.SetData(key, created);
            return created;
        }

        /// <summary>Vrai au premier appel pour cette clé dans l'AppDomain, faux ensuite.</summary>
        public static bool First(string key)
        {
            if (AppDomain.CurrentDomain.GetData(key) != null) return false;
            AppDomain.CurrentDomain.SetData(key, true);
            return true;
        }
    }
}
