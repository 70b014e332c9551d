/*
 * Applies a 3×2 affine matrix to points. Unlike the lazy projections, it works eagerly on a fresh
 * array, which is passed to MatrixEx.TransformPoints and then returned.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class TranslationTransform : CoordinateTransform
    {
        private readonly Matrix3x2 matrix;

        public TranslationTransform(Matrix3x2 matrix)
        {
            this.matrix = matrix;
        }

        public static TranslationTransform Offset(float dx, float dy)
        {
            // The scale part is identity, and dx and dy go in the M31/M32 translation slots of
            // Matrix3x2.
            return new TranslationTransform(new Matrix3x2(1, 0, 0, 1, dx, dy));
        }

        public IEnumerable<PointF> Transform(IEnumerable<PointF> points)
        {
            PointF[] array = (from p in points
                select new PointF(p.X, p.Y)).ToArray();
            MatrixEx.TransformPoints(this.matrix, array);
            return array;
        }
    }
}
