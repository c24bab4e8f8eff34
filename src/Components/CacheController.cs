using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Clears the gallery's own entries from the ASP.NET cache. Every gallery cache key starts
    /// with CacheKeyPrefix; keys that belong to one portal continue with the portal id and "_".
    /// </summary>
    public static class CacheController
    {
        public const string CacheKeyPrefix = "LanraVexGallery_";

        public static void ClearGalleryCache()
        {
            RemoveEntries(CacheKeyPrefix);
        }

        public static void ClearGalleryCacheByPortal(int portalId)
        {
            RemoveEntries(CacheKeyPrefix + portalId + "_");
        }

        private static void RemoveEntries(string keyPrefix)
        {
            // The keys are collected first, because the cache may not change while it is enumerated.
            List<string> keys = new List<string>();
            foreach (DictionaryEntry entry in HttpRuntime.Cache)
            {
                string key = (string)entry.Key;
                if (key.StartsWith(keyPrefix))
                {
                    keys.Add(key);
                }
            }

            foreach (string key in keys)
            {
                HttpRuntime.Cache.Remove(key);
            }
        }
    }
}
