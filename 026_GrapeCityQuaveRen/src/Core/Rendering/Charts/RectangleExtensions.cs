/*
 * Computes the smallest rectangle that encloses every rectangle in a sequence, or null when the
 * sequence is empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class RectangleExtensions
	{
		public static RectangleF? GetBounds(this IEnumerable<RectangleF> bounds)
		{
			float? x0 = null, x1 = null, y0 = null, y1 = null;

			// find bounding region of maps elements
			foreach (var rect in bounds)
			{
				// Each edge starts as null, so the first rectangle seeds all four edges.
				x0 = Math.Min(x0 ?? rect.X, rect.X);
				x1 = Math.Max(x1 ?? (rect.X + rect.Width), rect.X + rect.Width);
				y0 = Math.Min(y0 ?? rect.Y, rect.Y);
				y1 = Math.Max(y1 ?? (rect.Y + rect.Height), rect.Y + rect.Height);
			}

			// Checking only x0 is enough because all four edges are set together.
			return x0 != null ? new RectangleF(x0.Value, y0.Value, x1.Value - x0.Value, y1.Value - y0.Value) : (RectangleF?) null;
		}
	}
}
