/*
 * Gives get and set access to an object's VmlDrawing2 part.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface IAnchored
    {
        GrapeCity.Documents.Excel.Drawing.VmlDrawing2 DrawingPart { get; set; }
    }
}
