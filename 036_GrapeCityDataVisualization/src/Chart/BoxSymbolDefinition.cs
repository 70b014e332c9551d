/*
 * Creates box symbols whose rectangle shape has the requested rectangle's center and size, with
 * the caller's style merged over defaults and an optional rotation matrix.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public class BoxSymbolDefinition : ISymbolDefinition
    {
        private string _type;

        public string type
        {
            get { return _type; }
            private set { _type = value; }
        }

        public BoxSymbolDefinition()
        {
            type = "box";
        }

        public ISymbol createSymbol(IRectangle rectangle, IStyle style, double? angle = null, SymbolLayout? symbolLayout = null)
        {
            var shape = new _RectangleShape(rectangle.center.x,rectangle.center.y,rectangle.width,rectangle.height,0);
            var defaultStyle = _StyleUtility._buildStyle(null,null,null,null,1,null,null);
            // The caller's style is applied onto the defaults, so its values win.
            _StyleUtility._applyAllStyle(defaultStyle,style);

            IMatrix matrix=null;
            // Without an angle the matrix stays null; 90 degrees becomes π/2 radians, rotated
            // about the rectangle's center.
            if (angle!=null)
            {
                matrix = new Matrix(null);
                matrix.rotate(angle.Value*Math.PI/180,rectangle.center);
            }
            return new BoxSymbol(shape, defaultStyle, matrix,rectangle);
        }
    }
}
