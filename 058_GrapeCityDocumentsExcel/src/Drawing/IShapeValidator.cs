/*
 * Given a DrawingContext and an AnchoredShape, answers whether the shape may resize or move and
 * builds its ShapeBase model.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal interface IShapeValidator
    {
        bool CanResize(DrawingContext a, AnchoredShape b);
        bool CanMove(DrawingContext a, AnchoredShape b);
        ShapeBase BuildModel(DrawingContext a, AnchoredShape b);
    }
}
