using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Shape's own state that the other Shape files and the drawing read: the child shapes of a
    /// group (or of a chart element), the shape properties (spPr), the text body (txBody), the name and the preset geometry.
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

        /// <summary>
        /// Gets or sets the shape's name; in a drawing the drawing renames it, which keeps names
        /// unique (a blank name or one another object holds is ignored).
        /// </summary>
        public virtual string Name
        {
            get { return _cNvPr._name; }
            set
            {
                if (WorksheetDrawing != null)
                    WorksheetDrawing.Rename(this, value);
                else
                    _cNvPr._name = value;
            }
        }

        /// <summary>Gets or sets the preset geometry the shape properties hold.</summary>
        public AutoShapeType AutoShapeType
        {
            get { return _shapeProperties == null ? AutoShapeType.Unspecified : _shapeProperties._autoShapeType; }
            set { _shapeProperties._autoShapeType = value; }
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
