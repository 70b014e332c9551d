namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// The chart kinds the insert-chart dialog and the ribbon's chart galleries offer. The four
    /// 100% stacked bar kinds hold the numbers the ribbon compares (2, 6, 38, 42); the others take
    /// the next free number in the galleries' order.
    /// </summary>
    public enum ChartType
    {
        ClusteredColumn = 0,
        StackedColumn = 1,
        StackedColumn100 = 2,
        ClusteredColumn3D = 3,
        StackedColumn3D = 4,
        StackedColumn1003D = 6,
        Column3D = 5,
        ClusteredBar = 7,
        StackedBar = 8,
        StackedBar100 = 38,
        ClusteredBar3D = 9,
        StackedBar3D = 10,
        StackedBar1003D = 42,
        Line = 11,
        StackedLine = 12,
        StackedLine100 = 13,
        LineMarkers = 14,
        StackedLineMarkers = 15,
        StackedLine100Markers = 16,
        Line3D = 17,
        Area = 18,
        StackedArea = 19,
        StackedArea100 = 20,
        Area3D = 21,
        StackedArea3D = 22,
        StackedArea1003D = 23,
        Pie = 24,
        Pie3D = 25,
        ExploredPie3D = 26,
        Doughnut = 27,
        ExploredDoughnut = 28,
        Treemap = 29,
        Sunburst = 30,
        Histogram = 31,
        Pareto = 32,
        BoxWhisker = 33,
        Scatter = 34,
        ScatterStraightLinesMarkers = 35,
        ScatterStraightLines = 36,
        Bubble = 37,
        Bubble3D = 39,
        Waterfall = 40,
        Funnel = 41,
        HighLowClose = 43,
        OpenHighLowClose = 44,
        Surface3D = 45,
        Radar = 46,
        RadarMarkers = 47,
        FilledRadar = 48
    }
}
