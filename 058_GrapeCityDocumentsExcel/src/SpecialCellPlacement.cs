/*
 * Placement choice; None is 0, the default.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum SpecialCellPlacement
    {
        None = 0,
        AtEnd = 1,
        AsDisplayed = 2
    }
}
