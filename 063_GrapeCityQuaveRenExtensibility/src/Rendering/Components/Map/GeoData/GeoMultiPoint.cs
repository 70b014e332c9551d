/*
 * Stores points in the base collection as GeoShapes and gives them back typed through Points. The
 * collection is empty only when it has no points, and the bounding box over all points is computed
 * once and cached.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	using System.Collections.Generic;
	using System.Linq;
	using GrapeCity.QuaveRen.Extensibility.Drawing;

	public sealed class GeoMultiPoint : GeoGeometryCollection
	{
		#region Fields (1) 

		private RectangleFEx? _bounds;
		#endregion Fields 

		#region Constructors (1) 

		public GeoMultiPoint(IEnumerable<GeoPoint> points) : base(GeometryType.MultiPoint, points.Cast<GeoShape>()) {}

		#endregion Constructors 

		#region Properties (3) 

		public IEnumerable<GeoPoint> Points
		{
			get { return Shapes.Cast<GeoPoint>(); }
		}

		public override bool IsEmpty
		{
			// Any stops at the first point, so this check does not count the whole collection.
			get { return !Points.Any(); }
		}

		public override RectangleFEx Bounds
		{
			get
			{
				return _bounds ?? (_bounds = GetPointsBounds(Points)).Value;
			}
		}

		#endregion Properties 
	}
}
