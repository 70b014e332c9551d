/*
 * Computes the smallest rectangle enclosing every rectangle in a sequence, or null when the
 * sequence is empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal static class RectangleFExtension
    {
        public static RectangleF? GetBounds(this IEnumerable<RectangleF> bounds)
        {
            // Each helper takes the incoming coordinate as is while the running value is still
            // null, so the first rectangle sets all four edges.
            var fmin = new Func<float?, float, float>((nx, x) => nx.HasValue ? Math.Min(nx.Value, x) : x);
            var fmax = new Func<float?, float, float>((nx, x) => nx.HasValue ? Math.Max(nx.Value, x) : x);
            float? minX = null;
            float? maxX = null;
            float? minY = null;
            float? maxY = null;
            foreach (var r in bounds)
            {
                minX = fmin(minX, r.X);
                maxX = fmax(maxX, r.Right);
                minY = fmin(minY, r.Y);
                maxY = fmax(maxY, r.Bottom);
            }
            // All four edges are set together, so checking minX alone tells whether any rectangle
            // was seen.
            if (minX != null)
            {
                return new RectangleF(minX.Value, minY.Value, maxX.Value - minX.Value, maxY.Value - minY.Value);
            }
            return null;
        }
    }
}
