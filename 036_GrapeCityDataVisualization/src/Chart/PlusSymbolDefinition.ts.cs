/*
 * Creates plus-sign symbols from two crossing lines centered in the caller's rectangle. Each line
 * reaches 30 percent of the rectangle's size out from the center, so the sign covers the middle 60
 * percent. The caller's style is laid over a base style built with 3.0, and the merged stroke
 * width goes into both lines. A rotation matrix is built only when an angle is given.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class PlusSymbolDefinition : ISymbolDefinition
    {
        private string _type;
        public string type
        {
            get
            {
                return this._type;
            }
            private set
            {
                this._type = value;
            }
        }
        public PlusSymbolDefinition()
        {
            type = "Plus";
        }
        public ISymbol createSymbol(IRectangle rectangle, IStyle style, double? angle = null, SymbolLayout? symbolLayout = null)
        {
            IStyle _totalStyle = default;
            List<IPoint> verticalPoints = default;
            IPolylineShape verticalLine = default;
            List<IPoint> horizontalPoints = default;
            IPolylineShape horizontalLine = default;
            IMatrix matrix = default;
            _totalStyle = _StyleUtility._buildStyle(null, null, null, null, 3.0, null);
            _StyleUtility._applyAllStyle(_totalStyle, style);
            verticalPoints = new List<IPoint>();
            // Example: a 10 by 20 rectangle at (0,0) has center (5,10), so the vertical line runs
            // from y 4 to 16 and the horizontal one from x 2 to 8.
            verticalPoints.push(new _Point(rectangle.center.x, rectangle.center.y - rectangle.height * 0.3));
            verticalPoints.push(new _Point(rectangle.center.x, rectangle.center.y + rectangle.height * 0.3));
            verticalLine = new _PolylineShape(verticalPoints, _totalStyle.strokeWidth);
            horizontalPoints = new List<IPoint>();
            horizontalPoints.push(new _Point(rectangle.center.x - rectangle.width * 0.3, rectangle.center.y));
            horizontalPoints.push(new _Point(rectangle.center.x + rectangle.width * 0.3, rectangle.center.y));
            horizontalLine = new _PolylineShape(horizontalPoints, _totalStyle.strokeWidth);
            // With no angle, no transform is applied, and the lines are drawn in the rectangle's
            // own coordinates.
            matrix = null;
            if (angle != null)
            {
                matrix = new Matrix();
                matrix.rotate(angle.Value * System.Math.PI / 180, rectangle.center);
            }
            return new PlusSymbol(verticalLine, horizontalLine, _totalStyle, matrix, rectangle);
        }
    }
}
