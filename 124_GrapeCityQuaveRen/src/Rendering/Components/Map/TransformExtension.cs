/*
 * Composes and applies map transforms. Single points and rectangles are pushed through a
 * transform's sequence-based Transform, Concat chains two transforms, and the offset helpers add a
 * translation before or after another transform. Chains are built from SequentialTransform, which
 * feeds the first transform's output into the second.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal static class TransformExtension
	{
		public static PointF Transform(this IMapTransform t, PointF p)
		{
			return t.Transform(new[] {p}).First();
		}

		/// <summary>
		/// Only the top-left and bottom-right corners are mapped, and the result is spanned between
		/// them; if the transform reverses an axis, the width or height comes out negative.
		/// </summary>
		public static RectangleF Transform(this IMapTransform t, RectangleF bounds)
		{
			var points = t.Transform(new[]
			{
				new PointF(bounds.Left, bounds.Top),
				new PointF(bounds.Right, bounds.Bottom)
			}).ToArray();

			var a = points[0];
			var b = points[1];

			return new RectangleF(a.X, a.Y, b.X - a.X, b.Y - a.Y);
		}

		public static IMapTransform Concat(this IMapTransform first, IMapTransform next)
		{
			return new SequentialTransform(first, next);
		}

		public static IMapTransform PrependOffset(this IMapTransform transform, double offsetX, double offsetY)
		{
			var x = (float)offsetX;
			var y = (float)offsetY;

			// When both offsets are within float.Epsilon of zero, the transform itself is returned
			// with no wrapper; an offset of (0, 5) still prepends a shift, applied to points
			// before the transform.
			return Math.Abs(x) > float.Epsilon || Math.Abs(y) > float.Epsilon
				? MatrixTransform.Offset(x, y).Concat(transform)
				: transform;
		}

		public static IMapTransform AppendOffset(this IMapTransform transform, double offsetX, double offsetY)
		{
			var x = (float) offsetX;
			var y = (float) offsetY;

			// Here the shift runs after the transform, on its output coordinates.
			return Math.Abs(x) > float.Epsilon || Math.Abs(y) > float.Epsilon
				? transform.Concat(MatrixTransform.Offset(x, y))
				: transform;
		}

		private sealed class SequentialTransform : IMapTransform
		{
			private readonly IMapTransform _t1;
			private readonly IMapTransform _t2;

			public SequentialTransform(IMapTransform t1, IMapTransform t2)
			{
				if (t1 == null)
				{
					throw new ArgumentNullException(nameof(t1));
				}

				if (t2 == null)
				{
					throw new ArgumentNullException(nameof(t2));
				}

				_t1 = t1;
				_t2 = t2;
			}

			public IEnumerable<PointF> Transform(IEnumerable<PointF> points)
			{
				// t1 runs first, and its output sequence is the input of t2.
				return _t2.Transform(_t1.Transform(points));
			}
		}
	}
}
