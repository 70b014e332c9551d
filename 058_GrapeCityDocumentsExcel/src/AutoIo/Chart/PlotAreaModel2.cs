/*
 * Aggregates a chart's plot area. It holds one value per chart-group kind, four axis lists, a name
 * and a series list, plus three plot-level values forwarded to a lazily created LineSet. Each
 * chart-group setter appends a fixed tag to ChartTags, and each axis-list setter appends one to
 * AxisTags. The two lists therefore record which groups and axis kinds were assigned and in what
 * order. Some group kinds are stored directly as collection objects. Others are wrapped in a
 * holder allocated on first write, following the same lazy pattern as the axis models.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class PlotAreaModel2
    {
        /// <summary>
        /// Shared by PlotLayout, PlotFrame and PlotCaption, and created by whichever of them is
        /// written first. Those three setters add no tag.
        /// </summary>
        private LineSet lineSet;

        /// <summary>
        /// Filled only by the four axis setters. It starts empty and is never cleared here, so
        /// assigning the same axis list twice adds its tag twice.
        /// </summary>
        private List<string> axisTags = new List<string>();

        /// <summary>
        /// Tags are appended, never replaced or deduplicated. Setting LineChart then BarChart gives
        /// ["LineChart", "BarChart"], and setting LineChart twice gives two "LineChart" entries.
        /// </summary>
        private List<string> chartTags = new List<string>();

        private AreaChartCollection areaChart;

        /// <summary>
        /// Group kinds kept in holder objects, such as this one, are allocated on the first write
        /// to their property and are never reset to null here.
        /// </summary>
        private DataPointInfo area3DChart;

        private LineChartCollection lineChart;

        private GridInfo line3DChart;

        private StockChartCollection stockChart;

        private LegendInfo2 radarChart;

        private ScatterChartCollection scatterChart;

        private PieChartCollection pieChart;

        private TrendlineInfo pie3DChart;

        private DoughnutChartCollection doughnutChart;

        private BarChartCollection barChart;

        private DataLabelInfo bar3DChart;

        private TickInfo tickInfo;

        private OfPieChartCollection ofPieChart;

        private ChartSheetInfo surfaceChart;

        private TextBlockInfo surface3DChart;

        private PictureInfo pictureInfo;

        private BubbleChartCollection bubbleChart;

        private ChartModelList valueAxes;

        private CategoryAxes categoryAxes;

        private DateAxes dateAxes;

        private SeriesAxes seriesAxes;

        private string name;

        private IReadOnlyList<ChartPartSet2> series;

        /// <summary>
        /// Has no setter but returns the mutable list itself, so callers can add or remove tags
        /// directly without going through any axis setter.
        /// </summary>
        public List<string> AxisTags { get { return this.axisTags; } }

        public List<String> ChartTags { get { return this.chartTags; } }

        public TrendLineGroup PlotLayout { get { return this.lineSet?.Connector; } set { if (this.lineSet == null) this.lineSet = new LineSet(); this.lineSet.Connector = value; } }

        public ShapeStyleSet PlotFrame { get { return this.lineSet?.Pattern; } set { if (this.lineSet == null) this.lineSet = new LineSet(); this.lineSet.Pattern = value; } }

        public ExtensionList PlotCaption { get { return this.lineSet?.LineStyle; } set { if (this.lineSet == null) this.lineSet = new LineSet(); this.lineSet.LineStyle = value; } }

        /// <summary>
        /// Stores the collection as given and adds the tag even when value is null, so a null
        /// assignment still leaves an "AreaChart" tag.
        /// </summary>
        public AreaChartCollection AreaChart { get { return this.areaChart; } set { this.areaChart = value; this.chartTags.Add("AreaChart"); } }

        /// <summary>
        /// The getter returns null until the first write, which creates the holder and then stores
        /// the value. The tag is appended on every write, including a null one.
        /// </summary>
        public ChartGroupContainer Area3DChart { get { return this.area3DChart?.Point; } set { if (this.area3DChart == null) this.area3DChart = new DataPointInfo(); this.area3DChart.Point = value; this.chartTags.Add("Area3DChart"); } }

        public LineChartCollection LineChart { get { return this.lineChart; } set { this.lineChart = value; this.chartTags.Add("LineChart"); } }

        public ChartSeriesView Line3DChart { get { return this.line3DChart?.Grid; } set { if (this.line3DChart == null) this.line3DChart = new GridInfo(); this.line3DChart.Grid = value; this.chartTags.Add("Line3DChart"); } }

        public StockChartCollection StockChart { get { return this.stockChart; } set { this.stockChart = value; this.chartTags.Add("StockChart"); } }

        public ChartGroupData2 RadarChart { get { return this.radarChart?.Legend; } set { if (this.radarChart == null) this.radarChart = new LegendInfo2(); this.radarChart.Legend = value; this.chartTags.Add("RadarChart"); } }

        public ScatterChartCollection ScatterChart { get { return this.scatterChart; } set { this.scatterChart = value; this.chartTags.Add("ScatterChart"); } }

        public PieChartCollection PieChart { get { return this.pieChart; } set { this.pieChart = value; this.chartTags.Add("PieChart"); } }

        public LegendAccessor Pie3DChart { get { return this.pie3DChart?.Trendline; } set { if (this.pie3DChart == null) this.pie3DChart = new TrendlineInfo(); this.pie3DChart.Trendline = value; this.chartTags.Add("Pie3DChart"); } }

        public DoughnutChartCollection DoughnutChart { get { return this.doughnutChart; } set { this.doughnutChart = value; this.chartTags.Add("DoughnutChart"); } }

        public BarChartCollection BarChart { get { return this.barChart; } set { this.barChart = value; this.chartTags.Add("BarChart"); } }

        public MarkerAccessor Bar3DChart { get { return this.bar3DChart?.DataLabel; } set { if (this.bar3DChart == null) this.bar3DChart = new DataLabelInfo(); this.bar3DChart.DataLabel = value; this.chartTags.Add("Bar3DChart"); } }

        public OfPieChartCollection OfPieChart { get { return this.ofPieChart; } set { this.ofPieChart = value; this.chartTags.Add("OfPieChart"); } }

        public ChartSeriesSettings SurfaceChart { get { return this.surfaceChart?.Sheet; } set { if (this.surfaceChart == null) this.surfaceChart = new ChartSheetInfo(); this.surfaceChart.Sheet = value; this.chartTags.Add("SurfaceChart"); } }

        public ChartSeriesOptions2 Surface3DChart { get { return this.surface3DChart?.TextBlock; } set { if (this.surface3DChart == null) this.surface3DChart = new TextBlockInfo(); this.surface3DChart.TextBlock = value; this.chartTags.Add("Surface3DChart"); } }

        public BubbleChartCollection BubbleChart { get { return this.bubbleChart; } set { this.bubbleChart = value; this.chartTags.Add("BubbleChart"); } }

        /// <summary>
        /// The list is handed to a ChartModelList created on first write, and "valAx" is appended
        /// on each assignment.
        /// </summary>
        public IReadOnlyList<ChartModel2> ValueAxes { get { return this.valueAxes?.Models; } set { if (this.valueAxes == null) this.valueAxes = new ChartModelList(); this.valueAxes.Models = value; this.axisTags.Add("valAx"); } }

        /// <summary>
        /// The CategoryAxes wrapper stores the list reference it receives, and "catAx" is appended
        /// every time.
        /// </summary>
        public IReadOnlyList<CategoryAxisModel> CategoryAxes { get { return this.categoryAxes?.Entries; } set { if (this.categoryAxes == null) this.categoryAxes = new CategoryAxes(); this.categoryAxes.Entries = value; this.axisTags.Add("catAx"); } }

        /// <summary>
        /// The same pattern applies with DateAxes and the tag "dateAx".
        /// </summary>
        public IReadOnlyList<DateAxisModel> DateAxes { get { return this.dateAxes?.Entries; } set { if (this.dateAxes == null) this.dateAxes = new DateAxes(); this.dateAxes.Entries = value; this.axisTags.Add("dateAx"); } }

        /// <summary>
        /// The same pattern applies with SeriesAxes and the tag "serAx".
        /// </summary>
        public IReadOnlyList<SeriesAxisModel> SeriesAxes { get { return this.seriesAxes?.Entries; } set { if (this.seriesAxes == null) this.seriesAxes = new SeriesAxes(); this.seriesAxes.Entries = value; this.axisTags.Add("serAx"); } }

        /// <summary>
        /// Name and Series are plain fields with no holder and no tag, so assigning them changes
        /// neither tag list.
        /// </summary>
        public string Name { get { return this.name; } set { this.name = value; } }

        public IReadOnlyList<ChartPartSet2> Series { get { return this.series; } set { this.series = value; } }
    }
}
