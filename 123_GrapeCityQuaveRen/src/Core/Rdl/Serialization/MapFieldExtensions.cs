/*
 * Filters map fields, keeping only those whose name and value are both non-empty.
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
			// Null and empty strings are both excluded, and ToList copies the matches into a new
			// list.
			return mapFields.Where(a => !string.IsNullOrEmpty(a.Name) && !string.IsNullOrEmpty(a.Value)).ToList();
		}
	}
}
