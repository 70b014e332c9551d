/*
 * A single position with required X and Y and optional Z and M. Whether it is 3D or measured
 * depends only on which optional values were supplied.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	using System.Drawing;
	using System.Diagnostics;
	using GrapeCity.QuaveRen.Extensibility.Drawing;

	[DebuggerDisplay("{X}, {Y}")]
	public sealed class GeoPoint : GeoShape
	{
		#region Constructors (2) 

		public GeoPoint(double x, double y)
			: this(x, y, null, null) { }

		public GeoPoint(double x, double y, double? z, double? m)
			: base(GeometryType.Point)
		{
			X = x;
			Y = y;
			Z = z;
			M = m;
		}

		#endregion Constructors 

		#region Properties (9) 

		public double X
		{
			get;
			private set;
		}

		public double Y
		{
			get;
			private set;
		}

		public double? Z
		{
			get;
			private set;
		}

		public double? M
		{
			get;
			private set;
		}

		public override bool IsEmpty
		{
			// A point always holds coordinates, so it is never empty.
			get { return false; }
		}

		public override bool Is3D
		{
			get { return Z.HasValue; }
		}

		public override bool IsMeasured
		{
			get { return M.HasValue; }
		}

		public override int PointsCount
		{
			get { return 1; }
		}

		public override RectangleFEx Bounds
		{
			// Returns a zero-size rectangle at the point. The double coordinates are narrowed to
			// float, which loses precision for large or finely detailed values.
			get { return new RectangleFEx((float)X, (float)Y, 0.0f, 0.0f); }
		}

		#endregion Properties 
	}
}
