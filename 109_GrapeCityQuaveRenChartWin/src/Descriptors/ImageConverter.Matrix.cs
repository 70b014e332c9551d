/*
 * Converts between GDI+ matrices and System.Numerics Matrix3x2, which hold the same six affine
 * values in the same order: M11, M12, M21, M22, then the translation M31, M32.
 */
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	using Native = System.Numerics;
	static partial class ImageConverter
	{
		public static Native.Matrix3x2 ToMatrix3x2(this Matrix matrix)
		{
			var values = matrix.Elements;
			return new Native.Matrix3x2(values[0], values[1], values[2], values[3], values[4], values[5]);
		}

		public static Matrix ToDrawingMatrix(this Native.Matrix3x2 matrix) { return new Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.M31, matrix.M32); }
	}
}
