namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a chart series as the chart renderers see it: its chart type and subtype and the
    /// value axis it is plotted on (written from its implementations and callers).
    /// </summary>
    public interface IChartSeries
    {
        /// <summary>Chart type of the series.</summary>
        ChartType Type { get; }

        /// <summary>Chart subtype of the series.</summary>
        ChartSubtype Subtype { get; }

        /// <summary>Value axis of the series, or null when no axis has its name.</summary>
        IAxis ValueAxis { get; }
    }
}
