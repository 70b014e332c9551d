/*
 * Builds triangle symbols fitted to a rectangle: the apex sits at the top centre and the base
 * corners on the left and right edges. The style starts from stroke width 1 and has the caller's
 * style applied over it. A rotation is added only when an angle is given, and symbolLayout is not
 * read.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class TriangleSymbolDefinition : ISymbolDefinition
    {
        public string type { get; private set; }

        public TriangleSymbolDefinition()
        {
            this.type = "triangle";
        }

        public ISymbol createSymbol(IRectangle rectangle, IStyle style, double? angle = null, SymbolLayout? symbolLayout = null)
        {
            IPoint point1 = null, point2 = null, point3 = null;
            var points = new List<IPoint>();
            double sqrt3 = Math.sqrt(3);

            point1 = new _Point(rectangle.left + rectangle.width / 2, rectangle.top);
            points.push(point1);
            // The base lies width/2·√3 below the top, which makes an equilateral triangle with
            // side width whatever rectangle.height is; e.g. width 10 and top 0 give a base y of
            // about 8.66.
            point2 = new _Point(rectangle.left, rectangle.width / 2 * sqrt3 + rectangle.top);
            points.push(point2);
            point3 = new _Point(rectangle.right, point2.y);
            points.push(point3);

            var polygonShape = new _PolygonShape(points);

            var pathStyle = _StyleUtility._buildStyle(strokeWidth: 1);
            _StyleUtility._applyAllStyle(pathStyle, style);
            Matrix matrix = null;
            // The angle is in degrees and is converted to radians (90 becomes π/2) and rotated
            // about the rectangle's centre; without an angle the matrix stays null.
            if (angle.HasValue)
            {
                matrix = new Matrix();
                matrix.rotate(angle.Value * Math.PI / 180, rectangle.center);
            }

            return new TriangleSymbol(polygonShape, pathStyle, matrix, rectangle);

        }
    }
}
