using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Shape's own state that the other Shape files and the drawing read: the child shapes of a
    /// group (or of a chart element), the shape properties (spPr) and the text body (txBody).
    /// </summary>
    public partial class Shape
    {
        /// <summary>The shapes inside this one, in z-order; empty for a shape that holds none.</summary>
        internal DynamicArray<Shape> _childShapes;
        internal ShapeProperties _shapeProperties;
        /// <summary>The shape's text, or null while it has none.</summary>
        internal GrapeCity.Drawing.TextDocument _txBody;

        internal ShapeProperties ShapeProperties
        {
            get { return _shapeProperties; }
            set { _shapeProperties = value; }
        }

        internal int ChildCount
        {
            get { return _childShapes._size; }
        }

        internal Shape GetChildShape(int index)
        {
            return _childShapes._innerArray[index];
        }
    }
}
