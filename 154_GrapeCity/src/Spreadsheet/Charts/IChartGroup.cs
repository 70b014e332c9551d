namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents the group of chart series.
    /// </summary>
    public interface IChartGroup
    {
        /// <summary>
        /// Gets the SeriesCollection object that represents the collection of all the series in the specified chart group.
        /// </summary>
        ISeriesCollection Series { get; }

        /// <summary>
        /// Gets or sets if the series belong to the primary or secondary value axis.
        /// </summary>
        AxisGroup AxisGroup { get; set; }

        /// <summary>
        /// Gets or sets the number of bins in a histogram chart.
        /// </summary>
        int BinsCountValue { get; set; }

        /// <summary>
        /// Gets or sets whether to combine all values higher than some value into a single category or bin.
        /// </summary>
        bool BinsOverflowEnabled { get; set; }

        /// <summary>
        /// Gets or sets the higher cutoff value for the overflow category.
        /// </summary>
        double BinsOverflowValue { get; set; }

        /// <summary>
        /// Gets or sets the way that bins are determined in histogram charts.
        /// </summary>
        BinsType BinsType { get; set; }

        /// <summary>
        /// Gets or sets whether to combine all values lower than some limit into a single category or bin.
        /// </summary>
        bool BinsUnderflowEnabled { get; set; }

        /// <summary>
        /// Gets or sets the low cutoff value for the underflow category or bin in the histogram.
        /// </summary>
        double BinsUnderflowValue { get; set; }

        /// <summary>
        /// Gets or sets the width of histogram bins as a number.
        /// This value is read only if the histogram is automatic binned.
        /// </summary>
        double BinWidthValue { get; set; }

        /// <summary>
        /// Gets or sets the bubble scale as a percentage of the default size. A bubble scale of 100 originally
        /// sets the width of the largest bubble to one-fourth the width of the plot area width.
        /// </summary>
        int BubbleScale { get; set; }

        /// <summary>
        /// Gets or sets the doughnut hole size as a percentage of the default size. A doughnut hole size of
        /// 100 originally sets the diameter of the opening to half the width of the plot area.
        /// </summary>
        int DoughnutHoleSize { get; set; }

        /// <summary>
        /// Gets the DownBars in a line chart.
        /// </summary>
        IUpDownBars DownBars { get; }

        /// <summary>
        /// Gets the DropLines in an area chart or a line chart.
        /// </summary>
        IDropLines DropLines { get; }

        /// <summary>
        /// Gets or sets the angle of the first slice of a pie chart or doughnut chart from the vertical.
        /// </summary>
        int FirstSliceAngle { get; set; }

        /// <summary>
        /// Gets or sets the gap width of bars or columns.
        /// </summary>
        int GapWidth { get; set; }

        /// <summary>
        /// Gets or sets whether to display drop lines in an area chart or a line chart.
        /// </summary>
        bool ShowDropLines { get; set; }

        /// <summary>
        /// Gets or sets whether to display high-low lines in a line chart.
        /// </summary>
        bool ShowHiLoLines { get; set; }

        /// <summary>
        /// Gets or sets whether to display axis labels on a radar chart.
        /// </summary>
        bool ShowRadarAxisLabels { get; set; }

        /// <summary>
        /// Gets or sets whether the chart displays lines connecting the series elements.
        /// </summary>
        bool ShowSeriesLines { get; set; }

        /// <summary>
        /// Gets or sets whether to display up-down bars in a line chart.
        /// </summary>
        bool ShowUpDownBars { get; set; }

        /// <summary>
        /// Returns the HiLoLines object, representing high-low lines in a line chart.
        /// </summary>
        IHiLoLines HiLoLines { get; }

        /// <summary>
        /// Gets or sets the overlap of bars or columns.
        /// </summary>
        int Overlap { get; set; }

        /// <summary>
        /// Gets the labels on the radar axis lines of a radar chart.
        /// </summary>
        ITickLabels RadarAxisLabels { get; }

        /// <summary>
        /// Gets or sets the size of the second plot in a bar chart or pie chart.
        /// </summary>
        int SecondPlotSize { get; set; }

        /// <summary>
        /// Returns the SeriesLines object, which represents the series lines that connect a bar chart's data series.
        /// </summary>
        ISeriesLines SeriesLines { get; }

        /// <summary>
        /// Gets or sets whether to show negative values in a bubble chart.
        /// </summary>
        bool ShowNegativeBubbles { get; set; }

        /// <summary>
        /// Gets or sets what the bubble size represents in a bubble chart.
        /// </summary>
        SizeRepresents SizeRepresents { get; set; }

        /// <summary>
        /// Gets or sets how data points in the second plot are determined for pie-of-pie and bar-of-pie charts.
        /// The default value is ChartSplitTypePosition.
        /// </summary>
        ChartSplitType SplitType { get; set; }

        /// <summary>
        /// Gets or sets the numeric value that will be used as the separation point for splitting the 
        /// pie chart when the SplitType is ChartSplitTypeValue or ChartSplitTypePercentValue.
        /// </summary>
        double SplitValue { get; set; }

        /// <summary>
        /// Returns the UpBars object, representing up-bars in a line chart.
        /// </summary>
        IUpDownBars UpBars { get; }

        /// <summary>
        /// Gets or sets whether to vary the color of data markers by category.
        /// </summary>
        bool VaryByCategories { get; set; }
    }
}
