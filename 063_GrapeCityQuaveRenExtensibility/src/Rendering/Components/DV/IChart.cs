using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV
{
    /// <summary>
    /// Represents a data visualization chart for rendering: its plots, axes, legends, header and footer
    /// as evaluated options, and one row of evaluated values per data member. The layout tells it apart
    /// from other data regions (it is always interactive).
    /// </summary>
    public interface IChart : IDataRegion
    {
        /// <summary>Gets the evaluated chart data, one entry per member of the chart's data scope.</summary>
        IReadOnlyList<object> ChartData { get; }

        /// <summary>Gets the bar geometry options.</summary>
        IBarOption Bar { get; }

        /// <summary>Gets the footer options.</summary>
        IHeaderFooterOption Footer { get; }

        /// <summary>Gets the header options.</summary>
        IHeaderFooterOption Header { get; }

        /// <summary>Gets the options shared by all legends.</summary>
        IGlobalLegendOption Legend { get; }

        /// <summary>Gets the palette.</summary>
        ChartPalette Palette { get; }

        /// <summary>Gets the evaluated colours of a custom palette, or null.</summary>
        string[] CustomPalette { get; }

        /// <summary>Gets the plot area.</summary>
        IPlotArea PlotArea { get; }

        /// <summary>Gets the plots.</summary>
        IItemCollection<IPlot> Plots { get; }

        /// <summary>Gets the actions of the rendered data points, keyed by image map id.</summary>
        IDictionary<string, IAction> Actions { get; }
    }
}
