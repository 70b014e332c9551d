/*
 * Public byte sort orders for slicer items; Ascending is 0 and so is the default.
 */
namespace GrapeCity.Spreadsheet.Slicers
{
    public enum SlicerSort : byte
    {
        Ascending = 0,
        Descending = 1,
        DataSourceOrder = 2
    }
}
