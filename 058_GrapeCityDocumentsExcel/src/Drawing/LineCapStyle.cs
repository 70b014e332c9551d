/*
 * Line end cap styles, implicitly numbered from Flat at 0.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public enum LineCapStyle
    {
        Flat,
        Square,
        Round
    }
}
