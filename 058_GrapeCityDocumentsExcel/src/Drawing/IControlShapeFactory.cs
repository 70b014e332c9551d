/*
 * Contract that builds a ShapeBase for an IControl from a DrawingContext, a FormControlShape and
 * two ints, or looks up the control's IShape.
 */
using GrapeCity.Documents.Excel.Forms;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal interface IControlShapeFactory
    {
        ShapeBase CreateControlShape(IControl a, DrawingContext b, FormControlShape c, int d, int e);

        IShape GetShape(IControl a);
    }
}
