/*
 * Applies an affine Matrix3x2 to a sequence of map points through MatrixEx; Offset builds the pure
 * translation used to shift points before or after another transform.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MatrixTransform : IMapTransform
	{
		private readonly Matrix3x2 _matrix;

		public MatrixTransform(Matrix3x2 matrix)
		{
			_matrix = matrix;
		}

		public static MatrixTransform Offset(float dx, float dy)
		{
			// Identity scale with dx, dy in the translation slots, so (2, 3) with dx = 10 becomes
			// (12, 3).
			return new MatrixTransform(new Matrix3x2(1, 0, 0, 1, dx, dy));
		}

		public IEnumerable<PointF> Transform(IEnumerable<PointF> points)
		{
			// Points are copied eagerly into a new array, which is handed to
			// MatrixEx.TransformPoints and then returned.
			var result = points.Select(p => new PointF(p.X, p.Y)).ToArray();
			MatrixEx.TransformPoints(_matrix, result);
			return result;
		}
		
	}
}
