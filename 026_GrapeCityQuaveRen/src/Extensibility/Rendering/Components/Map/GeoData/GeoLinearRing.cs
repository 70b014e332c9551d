/*
 * Closed ring of points that overrides the base Center with the ring's area centroid. The centroid
 * is computed once from the points as a list and cached in _center.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
    public sealed class GeoLinearRing : GeoLineString
    {
        public GeoLinearRing(IEnumerable<GeoPoint> points)
            : base(points)
        {
        }

        System.Drawing.PointF? _center;

        public override System.Drawing.PointF Center
        {
            // Reuses Points when it is already an IList; otherwise it copies the points once for
            // indexed access.
            get { return _center ?? (_center = PolygonCentroid(Points as IList<GeoPoint> ?? Points.ToList())).Value; }
        }

        System.Drawing.PointF PolygonCentroid(IList<GeoPoint> points)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));
            double signedPolygonArea = 0.0;
            double sumOfCentroidsX = 0.0;
            double sumOfCentroidsY = 0.0;
            int pointsCount = points.Count;
            // Zero or one point has no area, so the middle of the points' bounds is used instead.
            if (pointsCount <= 1)
            {
                var bounds = GetPointsBounds(points);
                return new System.Drawing.PointF(bounds.X + bounds.Width/2, bounds.Y + bounds.Height/2);
            }
            // Shoelace sums. j wraps to 0, so the last point connects back to the first even when
            // the ring is not explicitly closed. The area sum is twice the signed area. Unit
            // square (0,0),(1,0),(1,1),(0,1): area sum 2, x and y sums 3 each, coefficient 1/6,
            // centroid (0.5, 0.5).
            for (int i = 0; i < pointsCount; ++i)
            {
                int j = (i + 1) % pointsCount;
                signedPolygonArea += (points[i].X * points[j].Y) - (points[j].X * points[i].Y);
                double temp = (points[i].X * points[j].Y) - (points[j].X * points[i].Y);
                sumOfCentroidsX += (points[i].X + points[j].X) * temp;
                sumOfCentroidsY += (points[i].Y + points[j].Y) * temp;
            }
            // Collinear points give zero area, which would make the division below fail, so the
            // first point is returned.
            if (signedPolygonArea == 0.0) // Line
                return new System.Drawing.PointF((float) points[0].X, (float) points[0].Y);
            // Dividing by 3 times the doubled area equals the centroid formula's 1/(6A).
            double coeficient = 1/(signedPolygonArea*3.0);
            sumOfCentroidsX *= coeficient;
            sumOfCentroidsY *= coeficient;
            return new System.Drawing.PointF((float) sumOfCentroidsX, (float) sumOfCentroidsY);
        }
    }
}
