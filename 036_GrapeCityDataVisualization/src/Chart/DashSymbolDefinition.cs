/*
 * Creates dash symbols: a horizontal two-point polyline through the rectangle's center, styled
 * with the caller's style over defaults and optionally rotated by an angle in degrees.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class DashSymbolDefinition : ISymbolDefinition
    {
        private string _type;

        public string type
        {
            get { return _type; }
            private set { _type = value; }
        }

        public DashSymbolDefinition()
        {
            type = "dash";
        }

        public ISymbol createSymbol(IRectangle rectangle, IStyle style, double? angle = null, SymbolLayout? symbolLayout = null)
        {
            var defaultStyle = _StyleUtility._buildStyle(null, null, null, null, 2, "black", null);
            _StyleUtility._applyAllStyle(defaultStyle, style);

            var points = new List<IPoint>();
            // The ends sit 0.47 of the width on either side of center, so the line spans 94% of
            // it; width 100 at center x 50 gives x 97 and 3.
            points.push(new _Point(rectangle.center.x+rectangle.width*0.47,rectangle.center.y));
            points.push(new _Point(rectangle.center.x-rectangle.width*0.47,rectangle.center.y));

            // Takes the stroke width from the merged style, so a width set by the caller applies
            // to the shape.
            var path = new _PolylineShape(points, defaultStyle.strokeWidth);
            IMatrix matrix = null;
            if (angle!=null)
            {
                matrix = new Matrix(null);
                matrix.rotate(angle.Value*Math.PI/180,rectangle.center);
            }
            return new DashSymbol(path, defaultStyle, matrix,rectangle);
        }
    }
}
