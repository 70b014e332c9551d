/*
 * Immutable point types keep X and Y in a base class, and the subclasses add Z, M or both. Every
 * value is set once in the constructor and only read after that.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	public class ShapePoint
	{
		private readonly double _x;
		private readonly double _y;

		public ShapePoint(double x, double y)
		{
			_x = x;
			_y = y;
		}

		public double X => _x;

		public double Y => _y;
	}

	public sealed class ShapePointZ : ShapePoint
	{
		private readonly double _z;

		public ShapePointZ(double x, double y, double z) : base(x, y)
		{
			_z = z;
		}

		public double Z => _z;
	}

	public sealed class ShapePointM : ShapePoint
	{
		private readonly double _m;

		public ShapePointM(double x, double y, double m) : base(x, y)
		{
			_m = m;
		}

		public double M => _m;
	}

	/// <summary>
	/// Derives directly from ShapePoint, not from ShapePointZ or ShapePointM, so type checks for
	/// those two miss points that carry both Z and M.
	/// </summary>
	public sealed class ShapePointZM : ShapePoint
	{
		private readonly double _z;
		private readonly double _m;

		public ShapePointZM(double x, double y, double z, double m) : base(x, y)
		{
			_z = z;
			_m = m;
		}

		public double Z => _z;

		public double M => _m;
	}
}
