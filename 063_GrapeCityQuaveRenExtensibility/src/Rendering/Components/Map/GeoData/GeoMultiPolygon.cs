/*
 * Stores polygons in the base collection and derives two cached values from them. Bounds covers
 * the exterior-ring points of every polygon. Center comes from the polygon whose bounding box has
 * the largest area, chosen by MaxObject, which pairs each polygon with that area in an
 * ItemKeyPair.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using GrapeCity.QuaveRen.Extensibility.Drawing;

	public sealed class GeoMultiPolygon : GeoGeometryCollection
	{
		#region Fields (2) 

		private RectangleFEx? _bounds;
		private PointFEx? _center;

		#endregion Fields 

		#region Constructors (1) 

		public GeoMultiPolygon(IEnumerable<GeoPolygon> polygons)
			: base(GeometryType.MultiPolygon, polygons.Cast<GeoShape>()) {}

		#endregion Constructors 

		#region Properties (3) 

		public IEnumerable<GeoPolygon> Polygons
		{
			get { return Shapes.Cast<GeoPolygon>(); }
		}

		public override RectangleFEx Bounds
		{
			get
			{
				// Interior rings are left out, so holes never widen the box.
				return _bounds ?? (_bounds = GetPointsBounds(Polygons.SelectMany(x => x.ExteriorRing.Points))).Value;
			}
		}

		public override PointFEx Center
		{
			get { return _center ?? (_center = CalcCenter()).Value; }
		}

		#endregion Properties 
		#region Methods (2)

		PointFEx CalcCenter()
		{
			GeoPolygon polygon = MaxObject(Polygons, p => p.Bounds.Width * p.Bounds.Height);
			return polygon.Center;
		}

		/// <summary>
		/// Pairs each item with its key and keeps the larger key in one pass. On a tie the later
		/// item wins, so areas 4, 9, 9 pick the third polygon. Aggregate with no seed throws
		/// InvalidOperationException when the source is empty.
		/// </summary>
		static T MaxObject<T, U>(IEnumerable<T> source, Func<T, U> selector) where U : System.IComparable<U>
		{
			if (source == null) throw new ArgumentNullException("source");
			if (selector == null) throw new ArgumentNullException("selector");
			ItemKeyPair<T, U> maxObj = source.Select(i => new ItemKeyPair<T, U>(i, selector(i))).Aggregate((c, x) 
				=> c != null ? c.key.CompareTo(x.key) > 0 ? c : x : x);
			return maxObj.item;
		}
		#endregion Methods 
	}
	/// <summary>
	/// Represents a pair of object and a value
	/// </summary>
	/// <typeparam name="T">The type of the item.</typeparam>
	/// <typeparam name="U">The type of the value.</typeparam>
	class ItemKeyPair<T, U> where U : System.IComparable<U>
	{
		public T item;

		public U key;

		public ItemKeyPair(T item, U key)
		{
			this.item = item;
			this.key = key;
		}
	}
}
