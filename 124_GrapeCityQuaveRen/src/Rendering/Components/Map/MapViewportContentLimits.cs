/*
 * Works out the map content extents as IMapLimits minimum and maximum X and Y. On the first limit
 * read, each element that has a shape is shifted by its offsets and the results are merged by
 * GetBounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapViewportContentLimits : IMapLimits
    {
        private readonly Lazy<RectangleF> _bounds;

        public MapViewportContentLimits(IEnumerable<IMapSpatialElement> elements)
        {
            if (elements == null)
            {
                throw new ArgumentNullException(nameof(elements));
            }

            _bounds = new Lazy<RectangleF>(() =>
            {
                var bounds = elements
                    .Where(x => x.Shape != null)
                    .Select(x => new RectangleF(x.Shape.Bounds.X + (float)x.OffsetX, x.Shape.Bounds.Y + (float)x.OffsetY, x.Shape.Bounds.Width, x.Shape.Bounds.Height))
                    .GetBounds();

                // Having no element with a shape yields a zero-size rectangle at the origin.
                if (!bounds.HasValue)
                {
                    return new RectangleF(0, 0, 0, 0);
                }

                // When width and height are both effectively zero, a single point at (3, 4) for
                // example, the bounds widen to a 2 by 2 square from (2, 3) to (4, 5); zero size in
                // only one direction is kept.
                return bounds.Value.Width < double.Epsilon && bounds.Value.Height < double.Epsilon
                    ? new RectangleF(bounds.Value.X - 1, bounds.Value.Y - 1, 2, 2)
                    : bounds.Value;
            });
        }

        public double MinimumX => Bounds.Left;

        public double MaximumX => Bounds.Right;

        /// <summary>
        /// Top is the smaller Y, since RectangleF.Bottom is Y plus Height.
        /// </summary>
        public double MinimumY => Bounds.Top;

        public double MaximumY => Bounds.Bottom;

        private RectangleF Bounds => _bounds.Value;
    }
}
