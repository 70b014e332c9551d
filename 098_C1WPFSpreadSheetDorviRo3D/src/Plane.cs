using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	/// <summary>
	/// One face of the data cube: its four corners in cube units, and where they fall on the
	/// screen once the view has projected them.
	/// </summary>
	internal class Plane
	{
		private readonly PlaneType _type;
		private readonly Point3D[] _points;

		internal Plane(PlaneType type, Point3D[] points)
		{
			_type = type;
			_points = points;
		}

		internal PlaneType Type { get { return _type; } }

		internal Point3D[] Points { get { return _points; } }

		internal Point[] Points2D { get; set; }
	}
}
