namespace GrapeCity.Spreadsheet
{
    /// <summary>How an auto filter combines or picks its criteria (the Office XlAutoFilterOperator numbers).</summary>
    public enum AutoFilterOperator
    {
        And = 1,
        Or = 2,
        Top10Items = 3,
        Bottom10Items = 4,
        Top10Percent = 5,
        Bottom10Percent = 6,
        FilterValues = 7,
        FilterCellColor = 8,
        FilterFontColor = 9,
        FilterIcon = 10,
        FilterDynamic = 11,
    }
}
