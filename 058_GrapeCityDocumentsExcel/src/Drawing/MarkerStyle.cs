/*
 * Marker styles implicitly numbered from Automatic at 0 and None at 1, so reordering members
 * changes their numeric values.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public enum MarkerStyle
    {
        Automatic,
        None,
        X,
        Picture,
        Dot,
        Dash,
        Square,
        Diamond,
        Triangle,
        Star,
        Circle,
        Plus,
    }
}
