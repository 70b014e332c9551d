using System.Collections.Generic;

namespace FarPoint.Win.Chart
{
    /// <summary>A region of a chart where series are plotted.</summary>
    public abstract partial class PlotArea
    {
        public SeriesCollection Series { get; } = new SeriesCollection();
    }

    /// <summary>Series plotted against a category axis and a value (Y) axis: bars, columns, lines, areas, points.</summary>
    public partial class YPlotArea : PlotArea
    {
    }

    /// <summary>Series plotted on spokes around a centre.</summary>
    public partial class RadarPlotArea : PlotArea
    {
    }

    /// <summary>Pie and doughnut series.</summary>
    public partial class PiePlotArea : PlotArea
    {
    }

    /// <summary>Series of x/y value pairs (scatter, bubble).</summary>
    public partial class XYPlotArea : PlotArea
    {
    }

    /// <summary>Series of x/y/z values (3-D points, lines, surfaces).</summary>
    public partial class XYZPlotArea : PlotArea
    {
    }

    /// <summary>Series of angle/radius values.</summary>
    public partial class PolarPlotArea : PlotArea
    {
    }

    /// <summary>Treemap series.</summary>
    public partial class TreemapPlotArea : PlotArea
    {
    }

    /// <summary>Sunburst series.</summary>
    public partial class SunburstPlotArea : PlotArea
    {
    }

    /// <summary>The series of a plot area or of a composite series.</summary>
    public partial class SeriesCollection : List<Series>
    {
    }
}
