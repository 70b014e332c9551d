namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the data grouping order in a stacked chart.
    /// </summary>
    public enum Grouping
    {
        // 摘要:
        //     Each data series is displayed as a stack in each category, with each point in
        //     the series added to the series' height.
        Stacked = 1,
        //
        // 摘要:
        //     A percentage stacked charts, where the cumulative values of each category always
        //     add up to 100%.
        Stacked100 = 2,
        //
        // 摘要:
        //     Data points share the common category axis value.
        Standard = 3,
        Percent = 4,
    }
}
