/*
 * Declares an empty type that ShapeFormat3 uses for its Line.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class LineData2
    {
    }
}
