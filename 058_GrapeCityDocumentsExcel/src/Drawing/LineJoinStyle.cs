/*
 * Line join styles, implicitly numbered with Round at 0.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public enum LineJoinStyle
    {
        Round,
        Miter,
        Bevel
    }
}
