/*
 * Five VML drawing kinds, from CommentsVmlDrawing at 0 to LinkedPictureVmlDrawing at 4.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal enum VmlDrawingKind
    {
        CommentsVmlDrawing,
        GraphicVmlDrawing,
        ControlVmlDrawing,
        AutoShapeVmlDrawing,
        LinkedPictureVmlDrawing
    }
}
