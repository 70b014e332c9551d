/*
 * Values for ISeries.ParentDataLabelOption, set explicitly as 0, 1 and 2.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public enum ParentDataLabelOptions
    {
        None = 0x0,
        Banner = 0x1,
        Overlapping = 0x2
    }
}
