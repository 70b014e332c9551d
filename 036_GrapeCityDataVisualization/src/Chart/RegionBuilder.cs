/*
 * Builds region objects from raw shape parameters, returning null rather than throwing when input
 * is missing or out of range. Each build method checks its arguments and, if they pass, wraps them
 * in the matching region class. The builder keeps no state, so the shared defaultRegionBuilder
 * instance can serve every caller.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System;
    using TypeScript;

    using int64_t = System.Int64;
    using c_size_t = System.UInt64;
    using int16_t = System.Int16;

    public class RegionBuilder : IRegionBuilder
    {
        public static readonly RegionBuilder defaultRegionBuilder = new RegionBuilder();

        /// <summary>
        /// All four values must be present, and width and height must each be at least cy.d(0); a
        /// missing value or a smaller width or height yields null.
        /// </summary>
        public IRegion buildRectangleRegion(double? left, double? top, double? width, double? height)
        {
            if (left.HasValue && top.HasValue && width.HasValue && height.HasValue)
            {
                if (width.Value >= cy.d(0))
                {
                    if (height.Value >= cy.d(0)) {
                        return new _RectangleRegion((double)left.Value,(double) top.Value, (double)width.Value, (double)height.Value);
                    }
                }
            }
            return null;
        }

        public IRegion buildPathRegion(IPath path)
        {
            if (path != null)
            {
                return new _PathRegion(path);
            }

            return null;
        }

        /// <summary>
        /// Only presence is checked here; the radii are passed on whatever their value.
        /// </summary>
        public IRegion buildEllipseRegion(double? cx, double? cy, double? rx, double? ry)
        {
            if (cx.HasValue && cy.HasValue && rx.HasValue && ry.HasValue)
            {
                return new _EllipseRegion((double)cx.Value, (double)cy.Value, (double)rx.Value, (double)ry.Value);
            }

            return null;
        }

        public IRegion buildPolygonRegion(System.Collections.Generic.List<IPoint> points)
        {
            if ((points != null) && points.Count > cy.a(0))
            {
                return new _PolygonRegion(points);
            }

            return null;
        }

        /// <summary>
        /// Null, or a list whose count does not exceed cy.a(1), yields null; otherwise the list
        /// itself is handed to the new region, so the caller and the region share it.
        /// </summary>
        public IRegion buildIntersectionRegion(System.Collections.Generic.List<IRegion> regions)
        {
            if ((!(regions == null)) && regions.Count > cy.a(1))
            {
                return new _IntersectionRegion(regions);
            }

            return null;
        }

        public IRegion buildUnionRegion(System.Collections.Generic.List<IRegion> regions)
        {
            if ((!(regions == null)) && regions.Count > cy.a(1))
            {
                return new _UnionRegion(regions);
            }

            return null;
        }
    }
}
