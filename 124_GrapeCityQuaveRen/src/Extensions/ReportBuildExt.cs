/*
 * Removes duplicates by copying the sequence into a HashSet with default equality, so the
 * resulting array's order is unspecified.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using GrapeCity.QuaveRen;

namespace GrapeCity.QuaveRen.Extensions
{
	internal static class ReportBuildExt
	{
		public static T[] Uniq<T>(this IEnumerable<T> fields)
		{
			return new HashSet<T>(fields).ToArray();
		}
	}
}
