/*
 * Copies every key of source into target, replacing existing values; a key with several values
 * arrives as one comma-joined value.
 */
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    internal static class NameValueCollectionExtension
    {
        public static void SetFrom(this NameValueCollection target, NameValueCollection source)
        {
            foreach (var key in source.Keys)
            {
                target[(string) key] = source[(string) key];
            }
        }
    }
}
