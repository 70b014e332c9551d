/*
 * Names the parts of a chart as integers. None is -1, the members from AxisTitle through Wall
 * count up from 0 to 29, and a second run starts at Chart.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    internal enum ChartElement
    {
        /// <summary>
        /// No chart part (-1): a shape that only groups or frames other shapes.
        /// </summary>
        None = -1,

        AxisTitle,

        CategoryAxis,

        ChartArea,

        DataLabel,

        DataLabelCallout,

        DataPoint,

        DataPoint3D,

        DataPointLine,

        DataPointMarker,

        DataPointWireframe,

        DataTable,

        DownBar,

        DropLine,

        ErrorBar,

        Floor,

        GridlineMajor,

        GridlineMinor,

        HiLoLine,

        LeaderLine,

        Legend,

        PlotArea,

        PlotArea3D,

        SeriesAxis,

        SeriesLine,

        Title,

        Trendline,

        TrendlineLabel,

        UpBar,

        ValueAxis,

        Wall,

        /// <summary>
        /// Chart's explicit value makes each later member one more than the one before it, so
        /// LegendEntry is Chart + 1 and SideWall is Chart + 10. This keeps the second run far from
        /// the 0 to 29 run. Adding a member in either run changes the values of the members after
        /// it.
        /// </summary>
        Chart = 15082014,

        LegendEntry,

        Series,

        Label,

        Marker,

        UpDownBars,

        UnitLabel,

        Axis,

        TickMarks,

        BackWall,

        SideWall,
    }
}
