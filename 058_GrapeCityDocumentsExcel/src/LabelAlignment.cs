/*
 * Six label positions: top or bottom, each left, center or right.
 */
namespace GrapeCity.Documents.Excel
{
    public enum LabelAlignment
    {
        topLeft,
        topCenter,
        topRight,
        bottomLeft,
        bottomCenter,
        bottomRight
    }
}
