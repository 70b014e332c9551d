/*
 * Base for geo shapes: it stores the geometry type and declares the emptiness, 3D, measured and
 * point-count queries. Center defaults to the middle of Bounds, and GetPointsBounds gives
 * subclasses a single min/max pass over points to build a bounding rectangle.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	public abstract class GeoShape
	{
		protected GeoShape(GeometryType type)
		{
			Type = type;
		}

		public GeometryType Type { get; private set; }

		public abstract bool IsEmpty { get; }

		public abstract bool Is3D { get; }

		public abstract bool IsMeasured { get; }

		public abstract int PointsCount { get; }

		public virtual PointF Center
		{
			get
			{
				var bounds = Bounds;
				// For example, bounds at (2,4) sized 6x2 give the center (5,5).
				return new PointF(bounds.X + bounds.Width/2, bounds.Y + bounds.Height/2);
			}
		}

		public virtual RectangleF Bounds
		{
			get { return RectangleF.Empty; }
		}

		protected RectangleF GetPointsBounds(IEnumerable<GeoPoint> points )
		{
			var minx = double.MaxValue;
			var maxx = double.MinValue;
			var miny = double.MaxValue;
			var maxy = double.MinValue;

			foreach (var point in points)
			{
				if (point.X < minx)
					minx = point.X;
				if (point.X > maxx)
					maxx = point.X;
				if (point.Y < miny)
					miny = point.Y;
				if (point.Y > maxy)
					maxy = point.Y;
			}

			// With no points the loop never runs, so the rectangle is built from the untouched
			// starting extremes.
			return new RectangleF((float) minx, (float) miny, (float) (maxx - minx), (float) (maxy - miny));
		}
	}

	public abstract class GeoSurface : GeoShape
	{
		protected GeoSurface(GeometryType type) : base(type)
		{
		}
	}
}
