namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    /// <summary>
    /// A painted chart element that belongs to one chart group and series (hi-low, drop and series
    /// lines), so a hit on it can be reported against them.
    /// </summary>
    internal interface ISeriesInfoHitTest
    {
        int ChartIndex { get; }
        int SeriesIndex { get; }
    }
}
