/*
 * Resolves a map's visible coordinate range for each side. A custom limit wins unless it is NaN;
 * otherwise the side comes from automatic bounds derived once from the content limits. The
 * automatic bounds pad the content by 10% of each dimension, fall back to fixed defaults when the
 * content has no area, and are clipped to the world range in geographic systems.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapLimits : IMapLimits
    {
        private const float AutoBoundsPaddingFactor = 0.1f;

        private static readonly RectangleF DefaultPlanarBounds = new RectangleF(-10, -10, 20, 20);
        private static readonly RectangleF DefaultGeographyBounds = new RectangleF(-180, -90, 360, 180);

        private readonly MapCoordinateSystem _coordinateSystem;
        private readonly IMapLimits _customLimits;
        private readonly IMapLimits _contentLimits;
        private readonly Lazy<RectangleF> _autoBounds;

        public MapLimits(MapCoordinateSystem coordinateSystem, IMapLimits customLimits, IMapLimits contentLimits)
        {
            if (customLimits == null)
                throw new ArgumentNullException("customLimits");
            if (contentLimits == null)
                throw new ArgumentNullException("contentLimits");

            _coordinateSystem = coordinateSystem;
            _customLimits = customLimits;
            _contentLimits = contentLimits;
            // Content limits are read only on the first lookup of the automatic bounds, and the
            // result is cached from then on.
            _autoBounds = new Lazy<RectangleF>(() => CalculateAutoBounds());
        }

        public double MinimumX { get { return NotNaN(_customLimits.MinimumX, AutoBounds.Left); } }
        public double MinimumY { get { return NotNaN(_customLimits.MinimumY, AutoBounds.Top); } }
        public double MaximumX { get { return NotNaN(_customLimits.MaximumX, AutoBounds.Right); } }
        public double MaximumY { get { return NotNaN(_customLimits.MaximumY, AutoBounds.Bottom); } }

        private static double NotNaN(double x, double y)
        {
            return double.IsNaN(x) ? y : x;
        }

        private RectangleF AutoBounds { get { return _autoBounds.Value; } }

        private RectangleF CalculateAutoBounds()
        {
            var bounds = new RectangleF(
                (float)_contentLimits.MinimumX,
                (float)_contentLimits.MinimumY,
                (float)_contentLimits.MaximumX - (float)_contentLimits.MinimumX,
                (float)_contentLimits.MaximumY - (float)_contentLimits.MinimumY);

            // Content with zero width or height, such as a single point, or with an inverted range
            // uses the defaults: the whole world for geographic systems, and -10..10 on both axes
            // otherwise.
            if (bounds.Width < float.Epsilon || bounds.Height < float.Epsilon)
            {
                return _coordinateSystem == MapCoordinateSystem.Geographic ? DefaultGeographyBounds : DefaultPlanarBounds;
            }

            // Half the padding goes on each side, so content X 0..100 becomes -5..105 and Y 0..50
            // becomes -2.5..52.5. Geographic bounds are then clipped, so longitude 170..180 padded
            // to 169.5..180.5 ends at 180.
            bounds.Inflate(bounds.Width * AutoBoundsPaddingFactor / 2, bounds.Height * AutoBoundsPaddingFactor / 2);

            return _coordinateSystem == MapCoordinateSystem.Geographic ? RectangleF.Intersect(bounds, DefaultGeographyBounds) : bounds;
        }
    }
}
