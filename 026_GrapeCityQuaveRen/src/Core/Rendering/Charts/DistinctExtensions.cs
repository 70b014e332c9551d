/*
 * Turns a sequence into an array of its distinct items, using default equality; the order is not
 * kept.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class DistinctExtensions
	{
		public static T[] Uniq<T>(this IEnumerable<T> fields)
		{
			return new HashSet<T>(fields).ToArray();
		}
	}
}
