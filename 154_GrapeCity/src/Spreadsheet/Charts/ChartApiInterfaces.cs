namespace GrapeCity.Spreadsheet.Charts
{
    // Public interfaces of chart elements. Each holds the members the element's implementation
    // declares for it explicitly and those its callers use; the others are markers of the element
    // kind that the chart API hands out.

    public interface ISeriesCollection
    {
        int Count { get; }
        ISeries this[int index] { get; }
    }

    public interface ITrendline
    {
        /// <summary>Gets the trendline's position among the series' trendlines.</summary>
        int Index { get; }
        bool DisplayEquation { get; set; }
        bool DisplayRSquared { get; set; }
        void Delete();
    }

    public interface ITrendlines
    {
        int Count { get; }
        ITrendline this[int index] { get; }
        ITrendline Add(TrendlineType type, int order, int period, double forward, double backward, double intercept, bool displayEquation, bool displayRSquare, string name);
    }

    public interface IErrorBars
    {
        void Delete();
    }

    /// <summary>
    /// An element whose size can be set by hand (manual layout) and reset to its automatic size.
    /// </summary>
    internal interface IManualLayout
    {
        void ResetSize();
    }

    public interface IWalls
    {
    }

    public interface IFloor
    {
    }

    public interface IPlotArea
    {
    }

    public interface ILegend
    {
        LegendPosition Position { get; set; }
    }

    public interface ILegendEntry
    {
    }

    public interface ILegendEntries
    {
    }

    public interface ITickLabels
    {
    }

    public interface IDisplayUnitLabel
    {
    }

    public interface IPoint
    {
        bool ShowDataLabel { get; set; }
    }

    public interface IPoints
    {
        IPoint this[int index] { get; }
    }

    public interface IUpDownBars
    {
    }

    public interface IDropLines
    {
    }

    public interface IHiLoLines
    {
    }

    public interface ISeriesLines
    {
    }

    public interface ILeaderLines
    {
    }
}
