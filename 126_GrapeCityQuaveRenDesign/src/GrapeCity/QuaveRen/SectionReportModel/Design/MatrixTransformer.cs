/*
 * Maps points, rectangles and sizes through a 2D affine Matrix3x2. The rectangle overload maps
 * only the top-left and bottom-right corners and builds an axis-aligned rectangle from them, so
 * rotation or skew is not carried over; TransformToQuadrilateral returns all four mapped corners
 * instead.
 */
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using System.Numerics;

namespace GrapeCity.QuaveRen.SectionReportModel.Design
{
  internal static class MatrixTransformer
  {
    public static RectangleF Transform(Matrix3x2 matrix, RectangleF bounds)
    {
      var locationTransformed = Transform(matrix, bounds.Location);
      var sizeTransformed = Transform(matrix, new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height));

      return RectangleF.FromLTRB(locationTransformed.X, locationTransformed.Y, sizeTransformed.X, sizeTransformed.Y);
    }

    public static Quadrilateral TransformToQuadrilateral(Matrix3x2 matrix, RectangleF r)
    {
      return matrix.Transform(r);
    }

    public static SizeF Transform(Matrix3x2 matrix, SizeF size)
    {
      // The size is treated as a rectangle at the origin, so translation moves both corners by the
      // same amount and drops out; the width comes out as Width*M11 + Height*M21.
      var rect = Transform(matrix, new RectangleF(PointF.Empty, size));

      return rect.Size;
    }

    private static PointF Transform(Matrix3x2 matrix, PointF position)
    {
      float x = position.X;
      float y = position.Y;
      // Row-vector convention: with M11=M22=2 and translation (10,5), the point (3,4) maps to
      // (16,13).
      return new PointF(x * matrix.M11 + y * matrix.M21 + matrix.M31, x * matrix.M12 + y * matrix.M22 + matrix.M32);
    }
  }
}
