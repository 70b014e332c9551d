/*
 * Represents a polygon region over a list of points, tagged with the RegionType from cy.a(14). The
 * constructor stores the caller's list instance, so later edits to that list change this region.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
    public class _PolygonRegion : IPolygonRegion, IRegion, IEquatable<IRegion> 
    {
        public _PolygonRegion(List<IPoint> points)
        {
            this._type = (RegionType)cy.a(14);
            this._points = points;
        }

        private readonly RegionType _type;
        public RegionType type { 
            get
            {
                return this._type;
            }
        }

        private readonly System.Collections.Generic.List<IPoint> _points;
        public System.Collections.Generic.List<IPoint> points { 
            get
            {
                return this._points;
            }
        }

        /// <summary>
        /// The same instance short-circuits to true; otherwise only another IPolygonRegion can
        /// match, with the two point lists compared by _pointArrayEqualityComparer.
        /// </summary>
        public bool equalsWith(IRegion other)
        {
            if (!(other == null))
            {
                if (this == other)
                {
                    return true;
                }
                else if (other is IPolygonRegion)
                {
                    var otherPolygonRegion = other as IPolygonRegion;
                    return _PointEqualityComparer._pointArrayEqualityComparer._equalsWith(points, otherPolygonRegion.points);
                }
            }

            return false;
        }
    }
}
