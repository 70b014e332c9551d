/*
 * Static helpers that combine or reshape IRectangle values: the bounding box and the overlap of
 * several rectangles, and inflated or scaled results. The combining helpers seed their running
 * edges from rectangles[cy.a(0)], fold the others in with min and max, and throw AssertError on an
 * empty argument list. The reshaping helpers apply their changes to the object clone() returns.
 */
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    using System;
    using int64_t = System.Int64;
    using c_size_t = System.UInt64;
    using int16_t = System.Int16;

    public partial class _RectangleUtility
    {
        /// <summary>
        /// Keeps the smallest left and top and the largest right and bottom; (0, 0, 10, 10) and (5,
        /// 5, 10, 10) give left 0, top 0, right 15 and bottom 15, so a 15 by 15 rectangle.
        /// </summary>
        public static IRectangle _unionOfRectangles(params IRectangle[] rectangles)
        {
            if (!(rectangles.Length > 0)) {
                throw new AssertError((ErrorCode)cy.a(40), System.Array.Empty<object>()) ;
            }

            double left = rectangles[cy.a(0)].left, top = rectangles[cy.a(0)].top, right = rectangles[cy.a(0)].right, bottom = rectangles[cy.a(0)].bottom;
            int i = default;

            for (i = cy.a(1); i < rectangles.Length; i += cy.a(1))
            {
                IRectangle rectangle = rectangles[i];
                left = GrapeCity.DataVisualization.TypeScript.Math.min(left, rectangle.left);
                top = GrapeCity.DataVisualization.TypeScript.Math.min(top, rectangle.top);
                right = GrapeCity.DataVisualization.TypeScript.Math.max(right, rectangle.right);
                bottom = GrapeCity.DataVisualization.TypeScript.Math.max(bottom, rectangle.bottom);
            }

            return new _Rectangle(left, top, right - left, bottom - top);
        }

        public static IRectangle _intersectionOfRectangle(params IRectangle[] rectangles)
        {
            {
                if (!(rectangles.Length > 0)) {
                    throw new AssertError((ErrorCode)cy.a(40), System.Array.Empty<object>());
                }

                double left = rectangles[cy.a(0)].left, top = rectangles[cy.a(0)].top, right = rectangles[cy.a(0)].right, bottom = rectangles[cy.a(0)].bottom;
                int i = default;

                for (i = cy.a(1); i < rectangles.Length; i += cy.a(1))
                {
                    IRectangle rectangle = rectangles[i];
                    left = GrapeCity.DataVisualization.TypeScript.Math.max(left, rectangle.left);
                    top = GrapeCity.DataVisualization.TypeScript.Math.max(top, rectangle.top);
                    right = GrapeCity.DataVisualization.TypeScript.Math.min(right, rectangle.right);
                    bottom = GrapeCity.DataVisualization.TypeScript.Math.min(bottom, rectangle.bottom);
                }

                // Disjoint inputs leave right below left or bottom below top, as with (0, 0, 2, 2)
                // and (5, 5, 2, 2), where left 5 exceeds right 2; then the rectangle built from
                // cy.d(0) values is returned. Edges that only touch still pass and give a
                // zero-width or zero-height result.
                if (right >= left && bottom >= top) {
                    return new _Rectangle(left, top, right - left, bottom - top);
                }
                else
                {
                    return new _Rectangle(cy.d(0), cy.d(0), cy.d(0), cy.d(0));
                }
            }
        }

        public static IRectangle _inflateRectangle(IRectangle rectangle, double dx, double dy)
        {
            rectangle = rectangle.clone();
            rectangle.inflate(dx, dy);

            return rectangle;
        }

        public static IRectangle _scaleRectangle(IRectangle rectangle, double scale)
        {
            rectangle = rectangle.clone();

            if (scale > cy.d(0)) {
                double width = rectangle.width * scale, height = rectangle.height * scale;

                // Left and top move by the growth divided by cy.d(16) and must be set before width
                // and height are overwritten, because they read the old size; for width 10 and
                // scale 3 the growth is 20. A scale not above cy.d(0) returns the clone unchanged.
                rectangle.left -= (width - rectangle.width) / cy.d(16);
                rectangle.top -= (height - rectangle.height) / cy.d(16);

                rectangle.width = width;
                rectangle.height = height;
            }

            return rectangle;
        }
    }
}
