/*
 * Extension comparisons for doubles built on Equal, which the ordered tests combine with the plain
 * < and > operators.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class DoubleComparisonExtensions
	{
		public static bool Equal(this double a, double b)
		{
			// The difference must fall below double.Epsilon, the smallest positive double, so only
			// a zero difference counts as equal.
			return Math.Abs(a - b) < double.Epsilon;
		}

		public static bool LesserEqual(this double a, double b)
		{
			return Equal(a, b) || a < b;
		}

		public static bool GreaterEqual(this double a, double b)
		{
			return Equal(a, b) || a > b;
		}

		public static bool NotEqual(this double a, double b)
		{
			return !Equal(a, b);
		}

		public static bool LesserThan(this double a, double b)
		{
			return NotEqual(a, b) && a < b;
		}

		public static bool GreaterThan(this double a, double b)
		{
			return NotEqual(a, b) && a > b;
		}
	}
}
