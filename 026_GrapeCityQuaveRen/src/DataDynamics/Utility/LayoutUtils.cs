/*
 * Returns the padding with each negative side raised to zero, or the input as is when its All
 * value is non-negative.
 */
using System;
using GrapeCity.QuaveRen;

namespace DataDynamics.Utility
{
	internal static class LayoutUtils
	{
		public static PaddingEx ClampNegativePaddingToZero(PaddingEx p)
		{
			if (p.All >= 0)
				return p;
			return new PaddingEx(Math.Max(0, p.Left),
								 Math.Max(0, p.Top),
								 Math.Max(0, p.Right),
								 Math.Max(0, p.Bottom));
		}
	}
}
