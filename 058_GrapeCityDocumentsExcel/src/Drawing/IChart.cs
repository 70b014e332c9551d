/*
 * Declares what a chart offers. It gives read-only access to its parts: series, axes, area, title,
 * plot area, legend, data table, floor and walls. It also has settable layout and 3D view values,
 * typed chart-group accessors, and methods that add drawing objects inside the chart, rebind it to
 * a cell range or remove it. Parts such as ILegend, IChartTitle, IChartArea and ISeriesCollection
 * expose a Parent of type IChart, and the chart's own Parent is an IShape, so callers can walk
 * from any part up to the drawing object that holds the chart.
 */
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IChart
    {
        string Name { get; }
        IShape Parent { get; }
        ChartType ChartType { get; set; }
        ISeriesCollection SeriesCollection { get; }
        IAxes Axes { get; }
        IChartArea ChartArea { get; }
        IChartTitle ChartTitle { get; }
        IPlotArea PlotArea { get; }
        ILegend Legend { get; }
        IDataTable DataTable { get; }
        IFloor Floor { get; }
        /// <summary>
        /// Walls, SideWall and BackWall are three separate IWall accessors, each with its own
        /// Format and Thickness.
        /// </summary>
        IWall Walls { get; }
        IWall SideWall { get; }
        IWall BackWall { get; }
        bool AutoScaling { get; set; }
        BarShape BarShape { get; set; }
        bool PlotVisibleOnly { get; set; }
        bool DisplayNaAsBlank { get; set; }
        int DepthPercent { get; set; }
        DisplayBlanksAs DisplayBlanksAs { get; set; }
        double Elevation { get; set; }
        int GapDepth { get; set; }
        bool HasLegend { get; set; }
        bool HasDataTable { get; set; }
        bool HasTitle { get; set; }
        int HeightPercent { get; set; }
        int Perspective { get; set; }
        bool RightAngleAxes { get; set; }
        double Rotation { get; set; }
        bool ShowDataLabelsOverMaximum { get; set; }
        IEnumerable<IShape> Shapes { get; }
        IPivotTable PivotTable { get; }
        IPivotOptions PivotOptions { get; }

        /// <summary>
        /// The 3D and surface accessors return a single IChartGroup, while the accessors below
        /// return IChartGroups collections that can be counted, indexed and enumerated.
        /// </summary>
        IChartGroup Area3DGroup { get; }
        IChartGroup Bar3DGroup { get; }
        IChartGroup Column3DGroup { get; }
        IChartGroup Line3DGroup { get; }
        IChartGroup Pie3DGroup { get; }
        IChartGroup SurfaceGroup { get; }

        IChartGroups AreaGroups { get; }
        IChartGroups BarGroups { get; }
        IChartGroups ColumnGroups { get; }
        IChartGroups DoughnutGroups { get; }
        IChartGroups LineGroups { get; }
        IChartGroups PieGroups { get; }
        IChartGroups RadarGroups { get; }
        IChartGroups XYGroups { get; }
        IChartGroups ChartGroups { get; }

        /// <summary>
        /// Each Add method returns the new IShape, and each InPixel variant below takes the same
        /// parameter list as its counterpart here.
        /// </summary>
        IShape AddShape(AutoShapeType type, double left, double top, double width, double height);
        IShape AddChart(ChartType chartType, double left, double top, double width, double height);
        IShape AddConnector(ConnectorType type, double beginX, double beginY, double endX, double endY);
        IShape AddPicture(string filename, double left, double top, double width, double height);
        /// <summary>
        /// The stream overloads take an ImageType next to the stream, which the file-name overloads
        /// do not.
        /// </summary>
        IShape AddPicture(Stream stream, ImageType type, double left, double top, double width, double height);
        IShape AddShapeInPixel(AutoShapeType type, double left, double top, double width, double height);
        IShape AddChartInPixel(ChartType chartType, double left, double top, double width, double height);
        IShape AddConnectorInPixel(ConnectorType type, double beginX, double beginY, double endX, double endY);
        IShape AddPictureInPixel(string filename, double left, double top, double width, double height);
        IShape AddPictureInPixel(Stream stream, ImageType type, double left, double top, double width, double height);

        /// <summary>
        /// SetSourceData has one overload with a RowCol plotBy argument and one without it.
        /// </summary>
        void SetSourceData(IRange source, RowCol plotBy);
        void SetSourceData(IRange source);
        void Delete();
    }
}
