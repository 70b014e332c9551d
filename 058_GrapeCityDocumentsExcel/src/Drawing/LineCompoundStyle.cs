/*
 * Five compound-line styles; single is 0 and is the default value.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal enum LineCompoundStyle
    {
        single,
        thinThin,
        thinThick,
        thickThin,
        thickBetweenThin
    }
}
