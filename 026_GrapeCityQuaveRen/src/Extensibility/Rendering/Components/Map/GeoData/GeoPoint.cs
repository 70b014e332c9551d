/*
 * Represents a single point with X and Y and optional Z and M; it is never empty, counts as one
 * point, and has zero-size bounds at its position.
 */
using System.Diagnostics;
using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	[DebuggerDisplay("{X}, {Y}")]
	public sealed class GeoPoint : GeoShape
	{
		public GeoPoint(double x, double y) : this(x, y, null, null)
		{
		}

		public GeoPoint(double x, double y, double? z, double? m) : base(GeometryType.Point)
		{
			X = x;
			Y = y;
			Z = z;
			M = m;
		}

		public double X { get; private set; }

		public double Y { get; private set; }

		public double? Z { get; private set; }

		public double? M { get; private set; }

		public override bool IsEmpty => false;

		public override bool Is3D => Z != null;

		public override bool IsMeasured => M != null;

		public override int PointsCount => 1;

		/// <summary>
		/// The doubles are narrowed to float here, so precise coordinates lose digits in the
		/// bounds.
		/// </summary>
		public override RectangleF Bounds => new RectangleF((float)X, (float)Y, 0, 0);
	}
}
