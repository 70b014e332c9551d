/*
 * Single or compound line styles, implicitly numbered from Single at 0.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public enum LineStyle
    {
        Single,
        ThinThin,
        ThinThick,
        ThickThin,
        ThickBetweenThin
    }
}
