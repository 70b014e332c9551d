using System;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	/// <summary>
	/// The transforms that place the data cube on the screen. Matrices apply left to right:
	/// in a * b, a is applied first.
	/// </summary>
	internal static class Matrix3DHelper
	{
		/// <summary>The number of points transformed since it was last set to 0.</summary>
		internal static int Counter;

		internal static Matrix3D CreateTranslation(double x, double y, double z)
		{
			Matrix3D matrix = Matrix3D.Identity;
			matrix.Translate(new Vector3D(x, y, z));
			return matrix;
		}

		internal static Matrix3D CreateScale(double x, double y, double z)
		{
			Matrix3D matrix = Matrix3D.Identity;
			matrix.Scale(new Vector3D(x, y, z));
			return matrix;
		}

		/// <summary>
		/// Turns the cube as a viewer sees it: first by the azimuth about the vertical data axis
		/// Z, then so that the viewer looks from the elevation above the X-Y plane. Afterwards X
		/// runs right, Y up and Z toward the viewer. Angles are in radians.
		/// </summary>
		internal static Matrix3D CreateElevationAzimuth(double elevation, double azimuth)
		{
			double cosA = Math.Cos(azimuth), sinA = Math.Sin(azimuth);
			double cosE = Math.Cos(elevation), sinE = Math.Sin(elevation);

			// Turn about Z by the azimuth.
			Matrix3D turn = new Matrix3D(
				cosA, sinA, 0, 0,
				-sinA, cosA, 0, 0,
				0, 0, 1, 0,
				0, 0, 0, 1);

			// Look from the side: data Z becomes up and data Y goes away from the viewer, then
			// tilt the view down by the elevation. At 90 degrees the viewer looks straight down.
			Matrix3D look = new Matrix3D(
				1, 0, 0, 0,
				0, sinE, -cosE, 0,
				0, cosE, sinE, 0,
				0, 0, 0, 1);

			return turn * look;
		}

		/// <summary>
		/// Projects a box of the width and height, between the near and far depths, onto a
		/// square from -1 to 1. Y is turned to grow downward as on a canvas; depth keeps growing
		/// toward the viewer.
		/// </summary>
		internal static Matrix3D CreateOrthographic(double width, double height, double zNear, double zFar)
		{
			return new Matrix3D(
				2 / width, 0, 0, 0,
				0, -2 / height, 0, 0,
				0, 0, 2 / (zFar - zNear), 0,
				0, 0, -(zFar + zNear) / (zFar - zNear), 1);
		}

		internal static Point3D Transform(Matrix3D matrix, Point3D point)
		{
			Counter++;
			return matrix.Transform(point);
		}

		internal static Point3D Transform(Matrix3D matrix, Point4D point)
		{
			return Transform(matrix, new Point3D(point._x, point._y, point._z));
		}
	}

	/// <summary>Reads a projected point on the plane of the screen.</summary>
	internal static class Point3DExtensions
	{
		internal static System.Windows.Point To2D(this Point3D point)
		{
			return new System.Windows.Point(point.X, point.Y);
		}

		internal static bool IsNaN(this Point3D point)
		{
			return double.IsNaN(point.X) || double.IsNaN(point.Y) || double.IsNaN(point.Z);
		}
	}
}
