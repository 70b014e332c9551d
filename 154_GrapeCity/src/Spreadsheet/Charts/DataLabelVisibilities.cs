using System;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies what types of text might be shown as a label for the specified series' data points.
    /// </summary>
    [Flags]
    public enum DataLabelVisibilities
    {
        //
        // 摘要:
        //     The label will be hidden.
        None = 0,
        //
        // 摘要:
        //     Shows the series name.
        SeriesName = 1,
        //
        // 摘要:
        //     Shows the data point category name.
        CategoryName = 2,
        //
        // 摘要:
        //     Shows the data point value.
        Value = 4,
        //
        // 摘要:
        //     Shows the data point bubble size.
        BubbleSize = 8,
        //
        // 摘要:
        //     Shows the data point legend key.
        LegendKey = 16,
        //
        // 摘要:
        //     Shows the percentage value of the data point with respect to total values in
        //     the series.
        Percentage = 32,
        //
        // 摘要:
        //     Shows the leaderlines.
        LeaderLines = 64,
        //
        // 摘要:
        //     Shows the range ref.
        ValueFromCells = 128,
    }
}
