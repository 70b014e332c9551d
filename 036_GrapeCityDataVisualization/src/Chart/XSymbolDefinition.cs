/*
 * Builds X symbols from two diagonals centred in the rectangle. Stroke width 3 is the starting
 * style, and the caller's style is applied over it. A rotation is added only when an angle is
 * given, and symbolLayout is not read.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class XSymbolDefinition : ISymbolDefinition
    {
        public string type { get; private set; }

        public XSymbolDefinition()
        {
            this.type = "x";
        }

        public ISymbol createSymbol(IRectangle rectangle, IStyle style, double? angle = null, SymbolLayout? symbolLayout = null)
        {
            var xSymbolStyle = _StyleUtility._buildStyle(strokeWidth: 3);
            _StyleUtility._applyAllStyle(xSymbolStyle, style);

            var points1 = new List<IPoint>();
            // An offset of 0.45 of the width and height on each side of the centre spans 90% of
            // the rectangle; e.g. a 20×10 rectangle centred at (10,5) gives (1,2.5) to (19,7.5).
            points1.push(new _Point(rectangle.center.x - rectangle.width * 0.45, rectangle.center.y - rectangle.height * 0.45));
            points1.push(new _Point(rectangle.center.x + rectangle.width * 0.45, rectangle.center.y + rectangle.height * 0.45));
            // The stroke width is read after the caller's style has been applied, so the merged
            // width reaches both polylines.
            var polylineShape1 = new _PolylineShape(points1, xSymbolStyle.strokeWidth);
            var points2 = new List<IPoint>();
            // The second diagonal mirrors the first by swapping the x offsets, so the two cross at
            // the centre.
            points2.push(new _Point(rectangle.center.x + rectangle.width * 0.45, rectangle.center.y - rectangle.height * 0.45));
            points2.push(new _Point(rectangle.center.x - rectangle.width * 0.45, rectangle.center.y + rectangle.height * 0.45));
            var polylineShape2 = new _PolylineShape(points2, xSymbolStyle.strokeWidth);

            Matrix matrix = null;

            if (angle.HasValue)
            {
                matrix = new Matrix();
                // Degrees are converted to radians, and the rotation turns about the rectangle's
                // centre, so the X stays in place.
                matrix.rotate(angle.Value * Math.PI / 180, rectangle.center);
            }
            return new XSymbol(polylineShape1, polylineShape2, xSymbolStyle, matrix, rectangle);
        }
    }
}
