using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    /// <summary>
    /// Extension over MapField sequences; the result is a new list, so callers may modify it
    /// without affecting the source.
    /// </summary>
    internal static class MapFieldCollectionExtensions
    {
        /// <summary>
        /// Filters MapFields to only include ones that have an actual value for the field.
        /// </summary>
        /// <param name="mapFields">The original collection of MapFields to filter.</param>
        /// <returns>The list of mapped fields with non-empty names and values.</returns>
        public static ICollection<MapField> GetFieldsWithValue(this IEnumerable<MapField> mapFields)
        {
            // Entries missing either Name or Value are dropped, null or empty alike;
            // whitespace-only strings pass. Null source throws, empty source yields an empty list.
            return
                mapFields
                .Where(f =>
                       !string.IsNullOrEmpty(f.Name) && !string.IsNullOrEmpty(f.Value)
                ).ToList();
        }
    }
}
