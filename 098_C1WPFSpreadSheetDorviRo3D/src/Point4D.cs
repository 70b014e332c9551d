using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	/// <summary>
	/// A point of a surface: its position (X, Y, Z) and the value C that colours it and that
	/// contour levels are drawn for.
	/// </summary>
	public struct Point4D
	{
		internal double _x;
		internal double _y;
		internal double _z;
		internal double _c;

		public Point4D(double x, double y, double z, double c)
		{
			_x = x;
			_y = y;
			_z = z;
			_c = c;
		}

		public double X
		{
			get { return _x; }
			set { _x = value; }
		}

		public double Y
		{
			get { return _y; }
			set { _y = value; }
		}

		public double Z
		{
			get { return _z; }
			set { _z = value; }
		}

		public double C
		{
			get { return _c; }
			set { _c = value; }
		}

		/// <summary>The position, without the value.</summary>
		public static implicit operator Point3D(Point4D point)
		{
			return new Point3D(point._x, point._y, point._z);
		}
	}
}
