namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies what chart element was retrieved by a call to <see cref = "Model.ChartObject.HitTest"/> .
    /// </summary>
    public enum ChartHitTestType
    {
        // 摘要:
        //     No chart was found.
        None = 0,
        // 摘要:
        //     A data point in a series.
        DataPoint = 1,
        // 摘要:
        //     Data labels for series or data points.
        DataLabel = 2,
        // 摘要:
        //     An axis.
        Axis = 3,
        // 摘要:
        //     The chart legend.
        Legend = 4,
        // 摘要:
        //     The ChartTitle.
        ChartTitle = 5,
        // 摘要:
        //     The axis title.
        AxisTitle = 6,
        // 摘要:
        //     The title or label for the value axis unit.
        AxisUnitTitle = 7,
        // 摘要:
        //     An x- and y-axis area of the chart.
        PlotArea = 8,
        // 摘要:
        //     A chart area.
        ChartArea = 9,
        // 摘要:
        //     Major gridlines for the chart axis.
        MajorGridlines = 10,
        // 摘要:
        //     Minor gridlines for the chart axis.
        MinorGridlines = 11,
        // 摘要:
        //     The data table.
        DataTable = 12,
        // 摘要:
        //     Error bars for the chart series.
        ErrorBars = 13,
        // 摘要:
        //     Leader lines in a pie chart or doughnut chart.
        LeaderLine = 14,
        // 摘要:
        //     A chart trendline.
        TrendLine = 15,
        // 摘要:
        //     The label for a chart trendline.
        TrendLineLabel = 16,
        // 摘要:
        //     Hi and low lines in a line chart.
        HiLoLine = 17,
        // 摘要:
        //     Series lines in a line chart or a bar chart.
        SeriesLine = 18,
        // 摘要:
        //     Up bars in a line chart.
        UpBars = 19,
        // 摘要:
        //     Down bars in a line chart.
        DownBars = 20,
        // 摘要:
        //     Drop lines in a line chart or an area chart.
        DropLines = 21,
        // 摘要:
        //     The back wall in a 3D chart.
        BackWall = 22,
        // 摘要:
        //     The side wall in a 3D chart.
        SideWall = 23,
        // 摘要:
        //     The base of a 3D chart.
        Floor = 24,
    }
}
