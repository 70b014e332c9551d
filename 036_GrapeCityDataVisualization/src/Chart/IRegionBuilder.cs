/*
 * Creates regions of each kind. Rectangles and ellipses come from nullable numbers, a path region
 * from an IPath and a polygon from points. Intersection and union regions are built from lists of
 * other regions.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRegionBuilder
    {
        IRegion buildRectangleRegion(double? left, double? top, double? width, double? height);

        IRegion buildPathRegion(IPath path);

        IRegion buildEllipseRegion(double? cx, double? cy, double? rx, double? ry);

        IRegion buildPolygonRegion(List<IPoint> points);

        IRegion buildIntersectionRegion(List<IRegion> regions);

        IRegion buildUnionRegion(List<IRegion> regions);
    }
}
