/*
 * Null-tolerant sequence equality: the same reference, including two nulls, counts as equal and a
 * single null does not; otherwise elements are compared in order with default equality. Each
 * overload applies this same logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal static class SequenceComparison
	{
		public static bool SequenceEqual<T>(IReadOnlyList<T> first, IReadOnlyList<T> second)
		{
			return first == second || (first != null && second != null && first.SequenceEqual(second));
		}

		public static bool SequenceEqual<T>(IList<T> first, IList<T> second)
		{
			return first == second || (first != null && second != null && first.SequenceEqual(second));
		}

		public static bool SequenceEqual<T>(List<T> first, List<T> second)
		{
			return first == second || (first != null && second != null && first.SequenceEqual(second));
		}
	}
}
