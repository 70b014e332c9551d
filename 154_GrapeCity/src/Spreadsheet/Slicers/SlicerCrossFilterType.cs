/*
 * Public byte cross-filter settings numbered 0 to 3; None is 0 and so is the default.
 */
namespace GrapeCity.Spreadsheet.Slicers
{
    public enum SlicerCrossFilterType : byte
    {
        None=0,
        ShowItemsWithDataAtTop=1,
        ShowItemsWithNoData=2,
        HideButtonsWithNoData=3
    }
}
