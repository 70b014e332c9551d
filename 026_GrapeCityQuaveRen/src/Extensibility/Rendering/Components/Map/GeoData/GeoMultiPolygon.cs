/*
 * Represents a collection of polygons whose bounds enclose every exterior-ring point. Its center
 * is the center of the polygon with the largest bounding-box area, and both results are cached
 * after the first read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	public sealed class GeoMultiPolygon : GeoGeometryCollection
	{
		private RectangleF? _bounds;
		private PointF? _center;

		public GeoMultiPolygon(IEnumerable<GeoPolygon> polygons) : base(GeometryType.MultiPolygon, polygons.Cast<GeoShape>())
		{
		}

		public IEnumerable<GeoPolygon> Polygons => Shapes.Cast<GeoPolygon>();

		public override RectangleF Bounds => _bounds ?? (_bounds = GetPointsBounds(Polygons.SelectMany(x => x.ExteriorRing.Points))).Value;

	    public override PointF Center => _center ?? (_center = CalcCenter()).Value;

	    private PointF CalcCenter()
	    {
	        // The score is bounds width times height, so a 2x3 box scores 6 and beats a 1x5 box
	        // scoring 5.
	        return MaxObject(Polygons, p => p.Bounds.Width*p.Bounds.Height).Center;
        }

	    private static T MaxObject<T, U>(IEnumerable<T> source, Func<T, U> selector) where U : IComparable<U>
	    {
	        if (source == null) throw new ArgumentNullException(nameof(source));
	        if (selector == null) throw new ArgumentNullException(nameof(selector));
	        // Aggregate keeps the earlier item only when its key is strictly greater, so a tie
	        // goes to the later item; an empty source throws InvalidOperationException.
	        return source
	            .Select(i => new {item = i, key = selector(i)})
	            .Aggregate((a, x) => a.key.CompareTo(x.key) > 0 ? a : x)
	            .item;
	    }
	}
}
