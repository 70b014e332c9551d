/*
 * Sets a key only when it has no value, creating the collection if null, so callers must use the
 * returned collection; e.g. with "a" already "1", adding "a" as "2" keeps "1".
 */
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal static class NameValueCollectionExtensions
    {
        public static NameValueCollection AddIfAbsent(this NameValueCollection col, string key, string value)
        {
            col = col ?? new NameValueCollection();
            col[key] = col[key] ?? value;
            return col;
        }
    }
}
