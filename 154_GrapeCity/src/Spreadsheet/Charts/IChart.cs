using GrapeCity.Spreadsheet.Drawing;
using System;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a chart.
    /// </summary>
    public interface IChart
    {
        /// <summary>
        /// Gets the chart index in the chartobjects.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Gets the chart shape.
        /// </summary>
        IShapes Shapes { get; }

        /// <summary>
        /// Sets the location where the chart is displayed.
        /// </summary>
        /// <param name="where">The location where the chart is displayed.</param>
        /// <param name="name">Chart name.</param>
        void Location(ChartLocation where, string name);

        /// <summary>
        /// Protects the chart using the specified password.
        /// </summary>
        /// <param name="locks">Value can be either null (); the same as the previous settings, or from 0 to 255.</param>
        /// <param name="password">The password to use for opening the charts. If omitted, this argument is null.</param>
        /// <returns>Return true if the document was indeed protected before you issued this new protection request; otherwise, it returns false.</returns>
        bool Protect(ChartLocks locks, string password);

        /// <summary>
        /// Applies one of the predefined layouts to the chart.
        /// </summary>
        /// <param name="layout">The number of the layout to apply to the chart.</param>
        /// <param name="chartType">The ChartType enumeration value.</param>
        void ApplyLayout(int layout, ChartType chartType = ChartType.Unspecified);

        /// <summary>
        /// Gets a <see cref="IAxes"/> resperesenting a collection of the chart axis.
        /// </summary>
        IAxes Axes { get; }

        /// <summary>
        /// Gets the ChartGroups.
        /// </summary>
        IChartGroups ChartGroups { get; }

        /// <summary>
        /// Reverts to the default chart formatting style from the chart's template.
        /// </summary>
        void ClearToMatchStyle();

        /// <summary>
        /// Gets the SeriesCollection.
        /// </summary>
        ISeriesCollection Series { get; }

        /// <summary>
        /// Sets the source data for the chart.
        /// </summary>
        /// <param name="source">The range from which to get source data.</param>
        /// <param name="plotBy">The RowCol enumeration value.</param>
        /// <exception cref="System.InvalidOperationException">When the cell reference of <c>range</c> and <c>plotBy</c> are different.</exception>
        void SetSourceData(IRange source, RowCol? plotBy = null);

        /// <summary>
        /// Sets the source data for the chart.
        /// </summary>
        /// <param name="source">The range from which to get source data.</param>
        /// <param name="plotBy">The RowCol enumeration value.</param>
        /// <exception cref="System.InvalidOperationException">When the cell reference of <c>range</c> and <c>plotBy</c> are different.</exception>
        void SetSourceData(string source, RowCol? plotBy = null);

        /// <summary>
        /// Sets the source data for the chart.
        /// </summary>
        /// <param name="source">The range from which to get source data.</param>
        /// <param name="plotBy">The RowCol enumeration value.</param>
        /// <exception cref="System.InvalidOperationException">When the cell reference of <c>range</c> and <c>plotBy</c> are different.</exception>
        void SetSourceData(WorksheetReference source, RowCol? plotBy = null);

        /// <summary>
        /// Gets or sets whether to autoscale the chart when the chart size is changed.
        /// </summary>
        bool AutoScaling { get; set; }

        /// <summary>
        /// Gets or sets the shape of bars in a Bar3D, Cone, Column-3D, Cylinder or Pyramid chart.
        /// </summary>
        BarShape BarShape { get; set; }

        /// <summary>
        /// Gets or sets the category label level.
        /// </summary>
        int CategoryLabelLevel { get; set; }

        /// <summary>
        /// Gets the chart area.
        /// </summary>
        IChartArea ChartArea { get; }

        /// <summary>
        /// Specifies the color style of the chart.
        /// </summary>
        int ChartColor { get; set; }

        /// <summary>
        /// Specifies the chart style.
        /// </summary>
        BuiltInChartStyles ChartStyle { get; set; }

        /// <summary>
        /// Gets the chart title.
        /// </summary>
        IChartTitle ChartTitle { get; }

        /// <summary>
        /// Specifies the chart type.
        /// </summary>
        ChartType ChartType { get; set; }

        /// <summary>
        /// Gets the data table.
        /// </summary>
        IDataTable DataTable { get; }

        /// <summary>
        /// Gets or sets the depth of the 3-D chart as percentage of the chart width.
        /// </summary>
        int DepthPercent { get; set; }

        /// <summary>
        /// Gets or sets how empty cells are handled for embedded charts.
        /// </summary>
        DisplayBlanksAs DisplayBlanksAs { get; set; }

        /// <summary>
        /// Gets or sets the height of the y-axis to be used for the rotation of a 3D chart, in degrees.
        /// </summary>
        int Elevation { get; set; }

        /// <summary>
        /// Gets the floor of chart.
        /// </summary>
        IFloor Floor { get; }

        /// <summary>
        /// Gets the walls of a 3D chart.
        /// </summary>
        IWalls Walls { get; }

        /// <summary>
        /// Gets the backWall of a 3D chart.
        /// </summary>
        IWalls BackWall { get; }

        /// <summary>
        /// Gets the sideWall of a 3D chart.
        /// </summary>
        IWalls SideWall { get; }

        /// <summary>
        /// Gets or sets the gap between y-values in a 3D chart, expressed as a percentage of depth in 3D.
        /// </summary>
        int GapDepth { get; set; }

        /// <summary>
        /// Specifies wether displays the axis.
        /// </summary>
        /// <param name="axisType">The axis type, one of the following: Category, Series, or Value.</param>
        /// <param name="axisGroup">The axis group, one of the following: Primary or Secondary. For a category or value axis, you can specify both primary and secondary axes.</param>
        void ShowAxis(AxisType axisType, AxisGroup axisGroup = AxisGroup.Primary);

        /// <summary>
        /// Creates a data table for the specified chart.
        /// </summary>
        void ShowDataTable();

        /// <summary>
        /// Show or hide the chart legend.
        /// </summary>
        void ShowLegend();

        /// <summary>
        /// Show or hide the chart title.
        /// </summary>
        void ShowTitle();

        /// <summary>
        /// Gets or sets the height of the 3D chart area as percentage of the chart width.
        /// </summary>
        int HeightPercent { get; set; }

        /// <summary>
        /// Gets the chart legend.
        /// </summary>
        ILegend Legend { get; }

        /// <summary>
        /// Gets or sets the field of view for a 3D chart, in degrees.
        /// </summary>
        int Perspective { get; set; }

        /// <summary>
        /// Gets the plotArea.
        /// </summary>
        IPlotArea PlotArea { get; }

        /// <summary>
        /// Gets or sets whether the chart series are by row or by column.
        /// </summary>
        RowCol PlotBy { get; set; }

        /// <summary>
        /// Gets or sets whether or not to plot data in hidden rows and columns.
        /// </summary>
        bool PlotVisibleOnly { get; set; }

        /// <summary>
        /// Gets or sets if empty cells are treated as not available (NA).
        /// </summary>
        bool DisplayValueNotAvailableAsBlank { get; set; }

        /// <summary>
        /// Gets or sets whether to use right angles for the chart axes.
        /// </summary>
        bool RightAngleAxes { get; set; }

        /// <summary>
        /// Gets or sets the angle of the first rotation for the three-dimensional charts.
        /// </summary>
        int Rotation { get; set; }

        /// <summary>
        /// Gets or sets the series name level.
        /// </summary>
        int SeriesNameLevel { get; set; }

        /// <summary>
        /// Applies data label formatting to the chart.
        /// </summary>
        /// <param name="visible">Displayed label content.</param>
        /// <param name="separator">The separator string to use between the elements in the chart data label.</param>
        void ApplyDataLabels(DataLabelVisibilities visible, string separator = null);

        /// <summary>
        /// Occurs before right click.
        /// </summary>
        event System.ComponentModel.CancelEventHandler BeforeRightClick;

        /// <summary>
        /// Raised while a chart element is being selected. The separate ElementSelected event
        /// follows it.
        /// </summary>
        event System.EventHandler<ChartElementSelectingEventArgs> ElementSelecting;

        /// <summary>
        /// Raised once a chart element has been selected.
        /// </summary>
        event System.EventHandler<ChartElementSelectedEventArgs> ElementSelected;
    }
}
