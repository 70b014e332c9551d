/*
 * Describes one group of series plotted together in a chart, holding bubble, doughnut, slice
 * angle, gap, overlap, split and bin settings. Its line and bar parts pair a flag with accessors:
 * HasDropLines with DropLines, HasHiLoLines with HiLoLines, HasSeriesLines with SeriesLines, and
 * HasUpDownBars with UpBars and DownBars.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IChartGroup
    {
        IChart Parent { get; }
        AxisGroup AxisGroup { get; set; }
        int BubbleScale { get; set; }
        int DoughnutHoleSize { get; set; }
        IChartBars DownBars { get; }
        IChartLines DropLines { get; }
        int FirstSliceAngle { get; set; }
        int GapWidth { get; set; }
        bool HasDropLines { get; set; }
        bool HasHiLoLines { get; set; }
        bool HasSeriesLines { get; set; }
        bool HasUpDownBars { get; set; }
        IChartLines HiLoLines { get; }
        int Overlap { get; set; }
        int SecondPlotSize { get; set; }
        IChartLines SeriesLines { get; }
        bool ShowNegativeBubbles { get; set; }
        SizeRepresents SizeRepresents { get; set; }
        ChartSplitType SplitType { get; set; }
        int SplitValue { get; set; }
        IChartBars UpBars { get; }
        bool VaryByCategories { get; set; }
        /// <summary>
        /// Series appear here only as an IEnumerable with no count or indexer; ISeriesCollection on
        /// the chart offers both.
        /// </summary>
        IEnumerable<ISeries> SeriesCollection { get; }
        /// <summary>
        /// Overflow and underflow each pair an Enabled flag with a double value; BinsCountValue is
        /// a long while BinWidthValue is a double.
        /// </summary>
        BinsType BinsType { get; set; }
        long BinsCountValue { get; set; }
        bool BinsOverflowEnabled { get; set; }
        double BinsOverflowValue { get; set; }
        bool BinsUnderflowEnabled { get; set; }
        double BinsUnderflowValue { get; set; }
        double BinWidthValue { get; set; }
    }
}
