/*
 * Copies each key's value from source into target, overwriting same-named entries and keeping
 * target keys absent from source.
 */
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    internal static class NameValueCollectionExtension
    {
        public static void SetFrom(this NameValueCollection target, NameValueCollection source)
        {
            foreach (var key in source.Keys)
                target[(string) key] = (string) source[(string) key];
        }
    }
}
