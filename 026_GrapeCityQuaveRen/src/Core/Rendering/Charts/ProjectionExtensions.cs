/*
 * Helpers for building and applying coordinate transforms. Single points and rectangles go through
 * the sequence-based Transform. Concat nests two transforms so that the first one's output feeds
 * the second. The offset helpers put a translation before or after an existing transform. The
 * composite only nests calls, so whether work is deferred depends on the transforms inside it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class ProjectionExtensions
    {
        public static PointF Transform(this CoordinateTransform t, PointF p)
        {
            return t.Transform(new PointF[]
            {
                p
            }).First<PointF>();
        }

        /// <summary>
        /// Only the top-left and bottom-right corners are transformed, and the rectangle is rebuilt
        /// from them. If the transform reverses an axis, the width or height comes out negative,
        /// and the other two corners are never checked.
        /// </summary>
        public static RectangleF Transform(this CoordinateTransform t, RectangleF bounds)
        {
            PointF[] array = t.Transform(new PointF[]
            {
                new PointF(bounds.Left, bounds.Top),
                new PointF(bounds.Right, bounds.Bottom)
            }).ToArray<PointF>();
            PointF pointF = array[0];
            PointF pointF2 = array[1];
            return new RectangleF(pointF.X, pointF.Y, pointF2.X - pointF.X, pointF2.Y - pointF.Y);
        }

        public static CoordinateTransform Concat(this CoordinateTransform first, CoordinateTransform next)
        {
            return new ProjectionExtensions.CompositeTransform(first, next);
        }

        public static CoordinateTransform PrependOffset(this CoordinateTransform transform, double offsetX, double offsetY)
        {
            float num = (float)offsetX;
            float num2 = (float)offsetY;
            // float.Epsilon is the smallest positive float, so the transform comes back unwrapped
            // only when both offsets are zero after narrowing to float.
            if (Math.Abs(num) > float.Epsilon || Math.Abs(num2) > float.Epsilon)
            {
                // The translation runs first, and the given transform then sees the shifted
                // points.
                return TranslationTransform.Offset(num, num2).Concat(transform);
            }
            return transform;
        }

        public static CoordinateTransform AppendOffset(this CoordinateTransform transform, double offsetX, double offsetY)
        {
            float num = (float)offsetX;
            float num2 = (float)offsetY;
            if (Math.Abs(num) > float.Epsilon || Math.Abs(num2) > float.Epsilon)
            {
                return transform.Concat(TranslationTransform.Offset(num, num2));
            }
            return transform;
        }

        private class CompositeTransform : CoordinateTransform
        {

            /// <summary>
            /// Both parts are required; a null part throws at construction rather than later, when
            /// points are transformed.
            /// </summary>
            public CompositeTransform(CoordinateTransform t1, CoordinateTransform t2)
            {
                if (t1 == null)
                {
                    throw new ArgumentNullException("t1");
                }
                if (t2 == null)
                {
                    throw new ArgumentNullException("t2");
                }
                this.first = t1;
                this.second = t2;
            }

            public IEnumerable<PointF> Transform(IEnumerable<PointF> points)
            {
                return this.second.Transform(this.first.Transform(points));
            }
            private readonly CoordinateTransform first;
            private readonly CoordinateTransform second;
        }
    }
}
