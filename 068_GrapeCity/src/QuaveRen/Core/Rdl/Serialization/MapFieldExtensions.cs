/*
 * Filters map fields down to those whose name and value are both non-empty, and returns them as a
 * new list separate from the source sequence.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class MapFieldExtensions
    {
        public static ICollection<MapField> GetFieldsWithValue(this IEnumerable<MapField> mapFields)
        {
            return mapFields.Where(f => !string.IsNullOrEmpty(f.Name) && !string.IsNullOrEmpty(f.Value)).ToList();
        }
    }
}
