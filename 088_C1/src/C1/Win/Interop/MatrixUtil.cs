using System;
using System.ComponentModel;
using System.Windows;

namespace C1.Win.Interop
{
	/// <summary>
	/// Implements additional <see cref="Matrix"/> transformations.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	static class MatrixUtil
	{
		/// <summary>
		/// Rotation about (centerX, centerY): translate to origin, rotate, translate back. Example:
		/// 90° about (1,0) gives OffsetX=1, OffsetY=-1, mapping (2,0) to (1,1).
		/// </summary>
		public static Matrix Rotate(double angleDeg, double centerX, double centerY)
		{
			// Degrees are converted to radians; 180° gives π.
			double angle = angleDeg * Math.PI / 180.0;
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);

			return new Matrix
			{
				M11 = cos,
				M21 = -sin,
				OffsetX = centerX - cos * centerX + sin * centerY,
				M12 = sin,
				M22 = cos,
				OffsetY = centerY - sin * centerX - cos * centerY
			};
		}

		/// <summary>
		/// Rotates the <see cref="Matrix"/> in the coordinate space by center (0, 0).
		/// </summary>
		/// <param name="angleDeg">Angle of rotation in degrees.</param>
		public static Matrix Rotate(double angleDeg)
		{
			return Rotate(angleDeg, 0, 0);
		}
	}

}
