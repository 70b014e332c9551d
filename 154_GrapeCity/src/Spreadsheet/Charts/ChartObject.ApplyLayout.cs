/*
 * Applies one numbered preset layout to a chart. The preset sets its axes, axis titles, gridlines,
 * title, legend, data labels, data table, tick marks and gaps, chosen by chart-type family.
 * ApplyLayout first settles the chart type, either from the argument or, when that is Unspecified,
 * from the chart and then its first series. It then fetches the main chart's value, category and
 * series axes, plus the PlotAreaEx category and value axes when the main chart is a ChartEx.
 * Several 3D, cone, cylinder, pyramid, pie and doughnut types renumber the layout and jump into a
 * sibling branch, so one inner switch serves a whole family. Every path ends in a shared tail that
 * re-centres the legend, stops the title from overlaying, turns on data-table keys and repaints.
 */
using System.Collections.Immutable;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartObject : 
        GraphicObject, 
        IChartObject, 
        ISheet, 
        IChart, 
        ICellRangeDataSourceOwner<NumberValue>,
        ICellRangeDataSourceOwner<StringValue>, 
        ICellRangeDataSourceOwner<double>,
        IChartGroups
    {
        #region Public members



        /// <summary>
        /// Applies a preset chart layout to the specified chart type.
        /// </summary>
        /// <remarks>
        /// <para>There are up to 12 preset layouts. Use this method to specify which layout you want to use.</para>
        /// </remarks>
        /// <example>
        /// <code language="CS" region="ChartExamples_ApplyShapeStyle" source="..\..\Doc.CS\Examples\IFWorkbook.cs" title="C# example"></code>
        /// <code language="VB" region="ChartExamples_ApplyShapeStyle" source="..\..\Doc.VB\Examples\IFWorkbook.vb" title="VB.NET example"></code>
        /// </example>
        /// <param name="layout">Specifies the layout you want to use.</param>
        /// <param name="chartType">Specifies the chart type on which you want to apply the layout.</param>
        public void ApplyLayout(int layout, ChartType chartType)
        {
            // The workbook is reached through the owning worksheet. It is only read as the
            // argument passed to ShowChartTitle and ShowLegend in the presets below.
            Workbook workbook = Worksheet.Workbook;
            PlotArea plotArea = PlotArea;
            //we should be concerned with the main chart only
            Chart chart = plotArea.GetChart(0);
            // chartEx is null unless the main chart is a ChartEx. That null decides whether the
            // PlotAreaEx axes are fetched below, and whether the Treemap parent-label calls and
            // the Waterfall connector-line calls run at all.
            ChartEx chartEx = chart as ChartEx;

            //Autodetect chart type from series if necessary
            if (chartType == ChartType.Unspecified)
            {
                // Detection first asks the chart object for its type and falls back to the type
                // the main chart reports for its first series, chart[0]. If both still give
                // Unspecified, no branch of the outer switch matches and only the common tail at
                // the end runs.
                chartType = GetChartType();
                if (chartType == ChartType.Unspecified)
                    chartType = chart.GetChartType(this, chart[0]);
            }

            //get access to main axes
            Axis axisValue = plotArea.GetAxis(chart.ValueAxisId);
            // Both axes are looked up by the IDs stored on the main chart, so they are the axes
            // chart 0 plots against. Several presets write MajorTickMark on them directly or hand
            // them to ShowAxisLine, instead of going through the plot-area helpers.
            Axis axisCategory = plotArea.GetAxis(chart.CategoryAxisId);
            // The series axis is looked up by type in the primary group, not by an ID from the
            // chart. Only the Surface presets read it, passing it to ShowAxisLine together with
            // ChartElement.SeriesAxis.
            Axis axisSeries = GetAxis(AxisType.Series, AxisGroup.Primary);

            //using pseudo-type
            CategoryAxisEx axisCategoryEx = null;
            ValueAxisEx axisValueEx = null;
            // The extended axes exist only when the main chart is a ChartEx. Otherwise both stay
            // null, and the Funnel and Waterfall presets skip every GapWidth and MajorTickMark
            // write guarded on them.
            if (chartEx != null)
            {
                // The direct cast expects a ChartEx main chart to sit in a PlotAreaEx. If the plot
                // area is of another type, the cast throws InvalidCastException before any layout
                // setting is applied.
                PlotAreaEx plotAreaEx = (PlotAreaEx)plotArea;
                axisCategoryEx = plotAreaEx.GetCategoryAxis();
                axisValueEx = plotAreaEx.GetValueAxis();
            }

            //the following chart types doesn't support data table
            bool b_anyDataTableNotSupport = false;
            // The flag is true for the two enum ranges and for Treemap, so which types fall inside
            // the ranges depends on the declared order of ChartType members. Below it is read only
            // together with Is3D, to swap a preset's explicit label position for
            // DataLabelPosition.Unspecified; no ShowDataTable call checks it. Example: for Treemap
            // the flag is true, so Treemap layout 1 passes Unspecified instead of InsideEnd. For
            // BarClustered, the lower bound of the second range, the clustered-bar presets
            // likewise pass Unspecified instead of OutsideEnd or Center.
            if (chartType >= ChartType.Area && chartType <= ChartType.AreaStacked100
                || chartType >= ChartType.BarClustered && chartType <= ChartType.PyramidBarStacked100
                || chartType == ChartType.Treemap)
                b_anyDataTableNotSupport = true;

            // Each outer case handles a family of chart types and holds an inner switch on layout.
            // A layout number with no inner case applies nothing there, but the branch's steps
            // before and after that inner switch still run, and so does the common tail. Chart
            // types with no outer case get only the tail.
            switch (chartType)
            {
                // The area presets are numbered 1 to 8. The 3D area types share the table with no
                // renumbering, unlike the 3D bar, column and pie types further down.
                case ChartType.Area3D:
                case ChartType.Area3DStacked:
                case ChartType.Area3DStacked100:
                case ChartType.Area:
                case ChartType.AreaStacked:
                case ChartType.AreaStacked100:
                    // Trendlines and error bars are cleared before the inner switch, so an area
                    // chart loses both even when the layout number matches no preset.
                    plotArea.HideTrendlines();
                    plotArea.HideErrorBars();
                    switch (layout)
                    {
                        // Area layout 1 is the only area preset besides layout 6 that titles an
                        // axis; it titles the value axis. It keeps value-axis major gridlines, the
                        // chart title and a right legend, and hides the data table, labels and
                        // drop lines.
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideDropLines();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 2 equals layout 1 with the value-axis title removed and the
                        // legend moved to Top. Layout 3 is the same again with the legend at
                        // Bottom.
                        case 2:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideDropLines();
                            plotArea.ShowTickMarks();
                            break;

                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideDropLines();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 4 drops the chart title and all gridlines and shows data labels.
                        // Unspecified is passed straight to ShowDataLabels, with no Is3D or flag
                        // test, which makes this the only area preset that shows labels. As in
                        // every label-showing preset in this method, ResetDataLabels runs first.
                        case 4:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified);
                            plotArea.HideDropLines();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 5 hides the legend and shows a data table instead, keeping the
                        // chart title, the value gridlines and default tick marks.
                        case 5:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ShowDataTable(this);
                            plotArea.HideDataLabels();
                            plotArea.HideDropLines();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 6 is the only area preset with titles on both axes and with minor
                        // value gridlines. Otherwise it matches layout 1.
                        case 6:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, [AxisType.Value]);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideDropLines();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 7 equals layout 1 without the axis title, and it is the only area
                        // preset that turns drop lines on.
                        case 7:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.ShowDropLines(this);
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 8 equals layout 7 with drop lines hidden, the chart title
                        // deleted, and TickMark.Outside passed to ShowTickMarks instead of the
                        // default overload.
                        case 8:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideDropLines();
                            plotArea.ShowTickMarks(TickMark.Outside);
                            break;
                    }
                    // This runs after every area preset, and also when the layout matched none,
                    // calling ShowAxisLine with true on the category axis.
                    ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                    break;

                // The 3D, cone, cylinder and pyramid stacked bars reuse the 2D stacked-bar table
                // but skip two presets, because layouts 8 and above move up by two. Example:
                // layout 7 stays 7, layout 8 becomes 10 and runs the 2D layout-10 preset, and
                // layout 9 becomes 11, which has no case. So 2D presets 8 and 9 are never reached
                // from these types.
                case ChartType.Bar3DStacked:
                case ChartType.Bar3DStacked100:
                case ChartType.ConeBarStacked:
                case ChartType.ConeBarStacked100:
                case ChartType.CylinderBarStacked:
                case ChartType.CylinderBarStacked100:
                case ChartType.PyramidBarStacked:
                case ChartType.PyramidBarStacked100:
                    // Without the shift, layout 8 would select the series-line preset with gap 300
                    // and layout 9 the overlap-0 preset. After the shift they select layout 10 and
                    // nothing.
                    if (layout >= 8)
                        layout += 2;
                    // goto case moves control only. The chartType variable keeps the original 3D
                    // or shaped value for the rest of the method.
                    goto case ChartType.BarStacked;

                case ChartType.BarStacked:
                case ChartType.BarStacked100:
                    // Trendlines and error bars are hidden for every stacked bar, whether reached
                    // directly, renumbered, or with a layout that matches no preset.
                    plotArea.HideTrendlines();
                    plotArea.HideErrorBars();
                    switch (layout)
                    {
                        // In this table every preset sets Overlap to 100 except layout 9, which
                        // uses 0. Each preset also sets GapDepth and calls SetGapWidth with this
                        // chart object; layout 1 uses 55 for both.
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 100;
                            chart.GapDepth = 55;
                            chart.SetGapWidth(this, 55);
                            break;

                        // Layout 2 lists only the category axis and clears all gridlines and axis
                        // titles. It moves the legend to Top and shows labels at InsideEnd, unless
                        // Is3D or the flag forces Unspecified; both gaps are 95.
                        case 2:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.InsideEnd);
                            plotArea.HideSeriesLines();
                            chart.Overlap = 100;
                            chart.GapDepth = 95;
                            chart.SetGapWidth(this, 95);
                            break;

                        // Layout 3 puts the legend at Bottom and hides labels. GapDepth is 150
                        // while SetGapWidth gets 75, so the two gaps are not always equal across
                        // presets.
                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 100;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 75);
                            break;

                        // Layout 4 equals layout 3 but deletes the chart title and all gridlines
                        // and shows InsideEnd labels, again subject to the Is3D and flag test.
                        case 4:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.InsideEnd);
                            plotArea.HideSeriesLines();
                            chart.Overlap = 100;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 75);
                            break;

                        // Layout 5 is the data-table preset: the legend is hidden, a data table is
                        // shown, labels stay hidden and both gaps are 95.
                        case 5:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ShowDataTable(this);
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 100;
                            chart.GapDepth = 95;
                            chart.SetGapWidth(this, 95);
                            break;

                        // Layout 6 titles both axes, hides the legend and passes an extra true to
                        // ShowDataLabels after the position. Both gaps are 55.
                        case 6:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.InsideEnd, true);
                            plotArea.HideSeriesLines();
                            chart.Overlap = 100;
                            chart.GapDepth = 55;
                            chart.SetGapWidth(this, 55);
                            break;

                        // Layout 7 is the only stacked-bar preset with minor value gridlines. It
                        // also titles both axes, deletes the chart title and uses gaps of 75.
                        case 7:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, [AxisType.Value]);
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 100;
                            chart.GapDepth = 75;
                            chart.SetGapWidth(this, 75);
                            break;

                        // Layout 8 is the only stacked-bar preset that shows series lines. It
                        // widens both gaps to 300 and is unreachable from the 3D stacked types.
                        case 8:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.ShowSeriesLines(this);
                            chart.Overlap = 100;
                            chart.GapDepth = 300;
                            chart.SetGapWidth(this, 300);
                            // These tick marks are set on the axes fetched at the top of the
                            // method, not through ShowTickMarks on the plot area.
                            axisValue.MajorTickMark = TickMark.Outside;
                            axisCategory.MajorTickMark = TickMark.Outside;
                            break;

                        // Layout 9 shows centred labels, subject to the Is3D and flag test, and
                        // passes false and true after the position. It is the one stacked-bar
                        // preset with Overlap 0.
                        case 9:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Center, false, true);
                            plotArea.HideSeriesLines();
                            // An overlap of 0 here contrasts with 100 in every other stacked-bar
                            // preset, with gaps of 300.
                            chart.Overlap = 0;
                            chart.GapDepth = 300;
                            chart.SetGapWidth(this, 300);
                            break;

                        // Layout 10 is reached directly, or from layout 8 of the 3D stacked bars.
                        // It deletes the title, uses gaps of 150 and writes outside major ticks on
                        // both main axes.
                        case 10:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 100;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 150);
                            axisValue.MajorTickMark = TickMark.Outside;
                            axisCategory.MajorTickMark = TickMark.Outside;
                            break;
                    }
                    // As in the area branch, the category axis line is turned on after any
                    // stacked-bar preset, matched or not.
                    ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                    break;

                // For the 3D, cone, cylinder and pyramid clustered bars, only layout 9 is
                // renumbered, to 10. Example: layout 9 and layout 10 both run the layout-10
                // preset, and the 2D layout-9 preset (centred labels, overlap 40) is never reached
                // from these types.
                case ChartType.Bar3DClustered:
                case ChartType.ConeBarClustered:
                case ChartType.CylinderBarClustered:
                case ChartType.PyramidBarClustered:
                    // Every other layout value passes through unchanged, including numbers above
                    // 10, which match no clustered-bar case.
                    layout = layout == 9 ? layout + 1 : layout;
                    goto case ChartType.BarClustered;

                case ChartType.BarClustered:
                    // As in the stacked branch, trendlines and error bars are cleared before the
                    // layout switch for every clustered bar.
                    plotArea.HideTrendlines();
                    plotArea.HideErrorBars();
                    switch (layout)
                    {
                        // Clustered-bar presets keep Overlap at 0, except layouts 2 and 3, which
                        // use -25, and layout 9, which uses 40. Layout 1 sets GapDepth and gap
                        // width to 150 each.
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 150);
                            break;

                        // Layout 2 lists only the category axis, clears gridlines and titles, puts
                        // the legend at Top and asks for OutsideEnd labels, unless Is3D or the
                        // flag selects Unspecified.
                        case 2:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.OutsideEnd);
                            plotArea.HideSeriesLines();
                            chart.Overlap = -25;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 150);
                            break;

                        // Layout 3 matches layout 1's axes and gridlines but moves the legend to
                        // Bottom and uses overlap -25, with gap width 75 against gap depth 150.
                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = -25;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 75);
                            break;

                        // Layout 4 deletes the title and gridlines, keeps the legend at Bottom,
                        // shows labels and uses gap width 75 with overlap 0.
                        case 4:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.OutsideEnd);
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 75);
                            break;

                        // Layout 5 replaces the legend with a data table and keeps labels hidden,
                        // with gaps of 150.
                        case 5:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ShowDataTable(this);
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 150);
                            break;

                        // Layout 6 titles only the value axis, hides the legend, passes the extra
                        // true to ShowDataLabels and uses gap width 300.
                        case 6:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.OutsideEnd, true);
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 300);
                            break;

                        // Layout 7 titles both axes, adds minor value gridlines, deletes the chart
                        // title and uses gap width 300.
                        case 7:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, [AxisType.Value]);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 300);
                            break;

                        // Layout 8 titles both axes, shows the chart title and a right legend, and
                        // uses gaps of 150.
                        case 8:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            _legend.Alignment = PositionAlignment.Center;
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 150);
                            break;

                        // Layout 9 shows centred labels, with false and true after the position,
                        // together with overlap 40 and gap width 75. The 3D clustered types cannot
                        // reach it because their layout 9 was moved to 10.
                        case 9:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Center, false, true);
                            plotArea.HideSeriesLines();
                            // This is the only positive overlap in the clustered-bar table.
                            chart.Overlap = 40;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 75);
                            break;

                        // Layout 10 deletes the title, uses gaps of 150 and writes outside major
                        // ticks directly on the two main axes.
                        case 10:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 150);
                            axisValue.MajorTickMark = TickMark.Outside;
                            axisCategory.MajorTickMark = TickMark.Outside;
                            break;
                    }
                    ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                    break;

                // The 3D clustered and plain 3D column types, including cone, cylinder and
                // pyramid, share the 2D clustered-column table with one exception.
                case ChartType.Column3D:
                case ChartType.Column3DClustered:
                case ChartType.ConeCol:
                case ChartType.ConeColClustered:
                case ChartType.CylinderCol:
                case ChartType.CylinderColClustered:
                case ChartType.PyramidCol:
                case ChartType.PyramidColClustered:
                    // A layout equal to the DefaultLabelOffset constant moves to the next number,
                    // so that number and its successor produce the same settings, and the preset
                    // numbered by the constant is never reached from these types. Every other
                    // layout passes through unchanged.
                    layout = layout == DefaultLabelOffset ? layout + 1 : layout;
                    goto case ChartType.ColumnClustered;

                case ChartType.ColumnClustered:
                    // The goto leaves chartType untouched, so the chartType == ColumnClustered
                    // test in layout 10 still tells the 2D type apart from the 3D and shaped types
                    // that jumped here.
                    plotArea.HideTrendlines();
                    plotArea.HideErrorBars();
                    switch (layout)
                    {
                        // Every clustered-column preset ends its settings with
                        // ShowPrimaryAxisTickMarks, passing one, two or three TickMark values.
                        // Layout 1 passes only None, with overlap 0 and gaps of 150.
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 150);
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            break;

                        // Layout 2 lists only the category axis, clears gridlines and titles,
                        // moves the legend to Top, asks for OutsideEnd labels and uses overlap
                        // -25.
                        case 2:
                            // The extra true argument on the Axis call appears only in column
                            // layout 2, in both the clustered and the stacked table.
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Category], true);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.OutsideEnd);
                            plotArea.HideSeriesLines();
                            chart.Overlap = -25;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 150);
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            break;

                        // Layout 3 lists Category before Value, the only preset in this method
                        // with that order. It keeps value gridlines, puts the legend at Bottom,
                        // uses overlap -25 and gap width 75.
                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Category, AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = -25;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 75);
                            // The value axis line is switched off through ShowAxisLine with false.
                            // The category line is switched on again by the shared call after this
                            // inner switch.
                            ShowAxisLine(axisValue, ChartElement.ValueAxis, false);
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            break;

                        // Layout 4 deletes the title and gridlines, shows OutsideEnd labels, puts
                        // the legend at Bottom and uses gap width 75 with overlap 0.
                        case 4:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.OutsideEnd);
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 75);
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            break;

                        // Layout 5 titles the value axis, keeps value gridlines, hides the legend
                        // and shows a data table, with gaps of 150.
                        case 5:
                            // The axis list is null rather than an empty array. The line-chart
                            // layouts 5 and 6 pass the same null without the cast to AxisType[].
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, (AxisType[])null);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ShowDataTable(this);
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 150);
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            break;

                        // Layout 6 equals layout 5 but shows labels, with the extra true flag,
                        // instead of a data table.
                        case 6:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, (AxisType[])null);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.OutsideEnd, true);
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 150);
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            break;

                        // Layout 7 titles both axes, adds minor value gridlines, deletes the chart
                        // title and uses gap width 300. It passes Outside as a second TickMark.
                        case 7:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, [AxisType.Value]);
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 300);
                            // The two-argument form gives None first and Outside second. Layouts 8
                            // and 9 use the same pair.
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.Outside);
                            break;

                        // Layout 8 is the only clustered-column preset with overlap, gap depth and
                        // gap width all 0. It also titles both axes, has no gridlines and hides
                        // the legend.
                        case 8:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, (AxisType[])null);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 0;
                            chart.SetGapWidth(this, 0);
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.Outside);
                            break;

                        // Layout 9 titles both axes, keeps the chart title and a right legend, and
                        // uses gaps of 150.
                        case 9:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            plotArea.HideTrendlines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 150);
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.Outside);
                            break;

                        // Layout 10 shows centred labels, with false and true after the position,
                        // together with overlap 40 and gap width 75.
                        case 10:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, (AxisType[])null);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Center, false, true);
                            plotArea.HideSeriesLines();
                            chart.Overlap = 40;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 75);
                            // Tick marks here depend on the original type. Only ColumnClustered
                            // itself gets None; a 3D, cone, cylinder or pyramid clustered column
                            // that jumped here gets Outside for all three arguments.
                            if (chartType == ChartType.ColumnClustered)
                                plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            else
                                plotArea.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.Outside, TickMark.Outside);
                            break;

                        // Layout 11 can also be reached from the 3D clustered types whenever their
                        // renumbering produces 11. It deletes the title, passes a null axis list
                        // and uses Outside for all three tick arguments.
                        case 11:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, (AxisType[])null);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            chart.Overlap = 0;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 150);
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.Outside, TickMark.Outside);
                            break;
                    }
                    ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                    break;

                // The 3D, cone, cylinder and pyramid stacked columns share the 2D stacked-column
                // table.
                case ChartType.Column3DStacked:
                case ChartType.Column3DStacked100:
                case ChartType.ConeColStacked:
                case ChartType.ConeColStacked100:
                case ChartType.CylinderColStacked:
                case ChartType.CylinderColStacked100:
                case ChartType.PyramidColStacked:
                case ChartType.PyramidColStacked100:
                    // Layout 8 is replaced by the DefaultLabelOffset constant, so these types
                    // never run the 2D layout-8 preset (series lines, gap 300). They get whichever
                    // inner case matches that constant, or no inner case if none does.
                    layout = layout == 8 ? DefaultLabelOffset : layout;
                    goto case ChartType.ColumnStacked;

                case ChartType.ColumnStacked:
                case ChartType.ColumnStacked100:
                    // Trendlines and error bars are cleared first, whatever preset follows.
                    plotArea.HideTrendlines();
                    plotArea.HideErrorBars();
                    switch (layout)
                    {
                        // Every stacked-column preset sets Overlap 100 except layout 9, which uses
                        // 0, and every one calls ShowPrimaryAxisTickMarks. Layout 1 pairs gap
                        // depth 150 with gap width 55.
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            chart.Overlap = 100;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 55);
                            break;

                        // Layout 2 lists only the category axis with the extra true flag, moves
                        // the legend to Top, shows InsideEnd labels and uses gaps of 95.
                        case 2:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Category], true);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            _legend.Alignment = PositionAlignment.Center;
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.InsideEnd);
                            plotArea.HideSeriesLines();
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            chart.Overlap = 100;
                            chart.GapDepth = 95;
                            chart.SetGapWidth(this, 95);
                            break;

                        // Layout 3 puts the legend at Bottom, hides labels and uses gap width 75
                        // with gap depth 150.
                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            // The value axis line is removed by assigning Pen.NoPen straight into
                            // its shape properties' line field. Clustered-column layout 3 calls
                            // ShowAxisLine instead for the same axis.
                            axisValue.ShapeProperties._lineProperties = GrapeCity.Drawing.Pen.NoPen;
                            chart.Overlap = 100;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 75);
                            break;

                        // Layout 4 deletes the title and gridlines, keeps the legend at Bottom and
                        // shows InsideEnd labels, with gap width 75.
                        case 4:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.InsideEnd);
                            plotArea.HideSeriesLines();
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            chart.Overlap = 100;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 75);
                            break;

                        // Layout 5 passes a null axis list, titles the value axis, hides the
                        // legend and shows a data table, with gaps of 95.
                        case 5:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, (AxisType[])null);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ShowDataTable(this);
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            chart.Overlap = 100;
                            chart.GapDepth = 95;
                            chart.SetGapWidth(this, 95);
                            break;

                        // Layout 6 titles both axes, hides the legend and shows OutsideEnd labels
                        // with the extra true flag, with gaps of 55.
                        case 6:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.OutsideEnd, true);
                            plotArea.HideSeriesLines();
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            chart.Overlap = 100;
                            chart.GapDepth = 55;
                            chart.SetGapWidth(this, 55);
                            break;

                        // Layout 7 titles both axes, adds minor value gridlines, deletes the
                        // title, passes None then Outside for ticks and uses gaps of 75.
                        case 7:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, [AxisType.Value]);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.Outside);
                            chart.Overlap = 100;
                            chart.GapDepth = 75;
                            chart.SetGapWidth(this, 75);
                            break;

                        // Layout 8 is the only stacked-column preset that shows series lines. It
                        // uses gaps of 300 and cannot be reached from the 3D stacked types.
                        case 8:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.ShowSeriesLines(this);
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.Outside);
                            chart.Overlap = 100;
                            chart.GapDepth = 300;
                            chart.SetGapWidth(this, 300);
                            break;

                        // Layout 9 shows centred labels, with false and true after the position,
                        // and is the stacked-column preset with overlap 0 and gaps of 300.
                        case 9:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Center, false, true);
                            plotArea.HideSeriesLines();
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.None);
                            chart.Overlap = 0;
                            chart.GapDepth = 300;
                            chart.SetGapWidth(this, 300);
                            break;

                        // Layout 10 deletes the title, keeps a right legend and uses gaps of 150.
                        case 10:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideSeriesLines();
                            // Outside is passed for both arguments, unlike the None-first pairs of
                            // layouts 7 and 8.
                            plotArea.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.Outside);
                            chart.Overlap = 100;
                            chart.GapDepth = 150;
                            chart.SetGapWidth(this, 150);
                            break;
                    }
                    ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                    break;

                // Funnel presets hide no trendlines or error bars and set no overlap or
                // SetGapWidth. Their gap comes from the extended category axis.
                case ChartType.Funnel:
                    // Only layouts 1 to 4 exist, so any other number leaves the funnel untouched
                    // here and only the common tail applies.
                    switch (layout)
                    {
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ShowTickMarks();
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified);
                            // GapWidth on the extended category axis takes a fraction, 0.06 here,
                            // unlike the whole numbers given to SetGapWidth in the classic
                            // branches. It is skipped when the main chart is not a ChartEx.
                            if (axisCategoryEx != null)
                                axisCategoryEx.GapWidth = 0.06;
                            break;

                        case 2:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Category]);
                            plotArea.ShowTickMarks();
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataLabels();
                            if (axisCategoryEx != null)
                                axisCategoryEx.GapWidth = 0.06;
                            break;

                        // Layouts 3 and 4 pass an empty axis list and make no tick-mark call.
                        // Layout 3 shows labels and layout 4 titles the category axis instead.
                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified);
                            if (axisCategoryEx != null)
                                axisCategoryEx.GapWidth = 0.06;
                            break;

                        case 4:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Category]);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataLabels();
                            // Layout 4 is the only funnel preset with a gap of 0.3; the other
                            // three use 0.06.
                            if (axisCategoryEx != null)
                                axisCategoryEx.GapWidth = 0.3;
                            break;
                    }
                    break;

                // Box-and-whisker presets set the gap through SetGapWidth: 100 in layout 1 and 150
                // in the others. Layouts 3 to 5 set tick marks by writing the primary axes
                // directly.
                case ChartType.BoxWhisker:
                    switch (layout)
                    {
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            plotArea.ShowTickMarks();
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataLabels();
                            chart.SetGapWidth(this, 100);
                            break;

                        // Layout 2 deletes the title, hides the legend, clears gridlines and
                        // titles, and shows labels at Right, unless Is3D or the flag selects
                        // Unspecified.
                        case 2:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle,[]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor,[]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor,[]);
                            plotArea.ShowTickMarks();
                            DeleteTitle();
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Right);
                            chart.SetGapWidth(this, 150);
                            break;

                        // Layout 3 lists only the category axis, keeps value gridlines, shows the
                        // title and hides the legend and labels.
                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            // The category axis is taken as it is from PrimaryCategoryAxis, while
                            // PrimaryValueAxis needs a cast to Axis, which throws if that object
                            // is not an Axis.
                            Axis primaryCategoryAxis = plotArea.PrimaryCategoryAxis;
                            // After these lookups the category axis loses both tick kinds, and the
                            // value axis keeps only outside major ticks.
                            Axis primaryValueAxis = (Axis)plotArea.PrimaryValueAxis;
                            primaryCategoryAxis.MajorTickMark = TickMark.None;
                            primaryCategoryAxis.MinorTickMark = TickMark.None;
                            primaryValueAxis.MajorTickMark = TickMark.Outside;
                            primaryValueAxis.MinorTickMark = TickMark.None;
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataLabels();
                            chart.SetGapWidth(this, 150);
                            break;

                        // Layout 4 titles both axes and adds minor value gridlines, with the same
                        // direct tick settings as layout 3.
                        case 4:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle,[AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor,[AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor,[AxisType.Value]);
                            Axis primaryCategoryAxis2 = plotArea.PrimaryCategoryAxis;
                            Axis primaryValueAxis2 = (Axis)plotArea.PrimaryValueAxis;
                            primaryCategoryAxis2.MajorTickMark = TickMark.None;
                            primaryCategoryAxis2.MinorTickMark = TickMark.None;
                            primaryValueAxis2.MajorTickMark = TickMark.Outside;
                            primaryValueAxis2.MinorTickMark = TickMark.None;
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataLabels();
                            chart.SetGapWidth(this, 150);
                            break;

                        // Layout 5 deletes the title and shows a right legend, with the same
                        // direct tick settings.
                        case 5:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            Axis primaryCategoryAxis3 = plotArea.PrimaryCategoryAxis;
                            Axis primaryValueAxis3 = (Axis)plotArea.PrimaryValueAxis;
                            primaryCategoryAxis3.MajorTickMark = TickMark.None;
                            primaryCategoryAxis3.MinorTickMark = TickMark.None;
                            primaryValueAxis3.MajorTickMark = TickMark.Outside;
                            primaryValueAxis3.MinorTickMark = TickMark.None;
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataLabels();
                            chart.SetGapWidth(this, 150);
                            break;
                    }
                    break;

                // Histogram and Pareto share one table, and the inner cases test chartType to tell
                // them apart.
                case ChartType.Histogram:
                case ChartType.Pareto:
                    // This prelude runs for every layout, including unmatched ones: gap width 0,
                    // no axis titles, no minor gridlines and a shown chart title.
                    chart.SetGapWidth(this, 0);
                    plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                    plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                    ShowChartTitle(workbook);
                    switch (layout)
                    {
                        // Layout 1 shows both axes and value gridlines and hides labels and the
                        // legend.
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.HideDataLabels();
                            // Histogram uses the default ShowTickMarks, while Pareto passes None
                            // for all three primary tick arguments.
                            if (chartType == ChartType.Histogram)
                                plotArea.ShowTickMarks();
                            else
                                plotArea.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.None, TickMark.None);
                            HideLegend();
                            break;

                        // Layout 2 clears major gridlines. The histogram shows only the category
                        // axis with OutsideEnd labels; the Pareto shows both axes with InsideBase
                        // labels.
                        case 2:
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            if (chartType == ChartType.Histogram)
                            {
                                plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Category]);
                                plotArea.ResetDataLabels();
                                plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.OutsideEnd);
                            }
                            else
                            {
                                plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                                // This category-axis title is applied after the prelude cleared
                                // all titles, so it stays for the Pareto only.
                                plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Category]);
                                plotArea.ResetDataLabels();
                                plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.InsideBase);
                            }
                            if (chartType == ChartType.Histogram)
                                plotArea.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None);
                            else
                                plotArea.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.None, TickMark.None);
                            HideLegend();
                            break;

                        // Layout 3 shows both axes without gridlines. The histogram gets centred
                        // labels and Outside ticks; the Pareto gets OutsideEnd labels and Outside,
                        // Outside, None.
                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            if (chartType == ChartType.Histogram)
                            {
                                plotArea.ResetDataLabels();
                                plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Center);
                                plotArea.ShowTickMarks(TickMark.Outside);
                            }
                            else
                            {
                                plotArea.ResetDataLabels();
                                plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.OutsideEnd);
                                plotArea.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.Outside, TickMark.None);
                            }
                            HideLegend();
                            break;
                    }
                    break;

                // Doughnuts go through the pie renumbering below and then into the shared pie
                // table.
                case ChartType.Doughnut:
                case ChartType.DoughnutExploded:
                    // The hole size is set to 50 for every layout except 7, which keeps the
                    // current hole size. The cast requires the main chart to be a DoughnutChart
                    // and throws otherwise.
                    if(layout != 7)
                        ((DoughnutChart)chart).HoleSizeInternal = 50;
                    goto case ChartType.Pie;

                case ChartType.Pie3D:
                case ChartType.Pie3DExploded:
                case ChartType.Pie:
                case ChartType.PieExploded:
                    // Pie and doughnut presets skip the of-pie-only presets 7 and 8, because
                    // layouts 7 and up shift by two. Example: layout 7 becomes 9 (no title, right
                    // legend, no labels), and layout 8 becomes 10, which matches no case.
                    if (layout >= 7)
                        layout += 2;
                    goto case ChartType.BarOfPie;

                case ChartType.BarOfPie:
                case ChartType.PieOfPie:
                    // For bar-of-pie and pie-of-pie charts the second plot size is reset to 75
                    // before any preset, and layouts 7 and 8 then raise it. When the chart does
                    // not cast to OfPieChart, all these size writes are skipped.
                    OfPieChart ofPieChart = chart as OfPieChart;
                    if (ofPieChart != null)
                        ofPieChart.SecondPieSize = 75;

                    // Cases 7 and 8 are reached only by BarOfPie and PieOfPie, because the pie and
                    // doughnut paths have already moved 7 and 8 to 9 and 10.
                    switch (layout)
                    {
                        // Layout 1 shows category name, percentage and leader lines at BestFit,
                        // unless Is3D or the flag selects Unspecified, with the title shown and no
                        // legend.
                        case 1:
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.BestFit,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName | DataLabelVisibilities.Percentage | DataLabelVisibilities.LeaderLines);
                            break;

                        // Layout 2 shows only percentage and leader lines, with the legend at Top.
                        case 2:
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.BestFit,
                                false,
                                false,
                                DataLabelVisibilities.Percentage | DataLabelVisibilities.LeaderLines);
                            break;

                        // Layout 3 deletes the title, puts the legend at Bottom and hides all
                        // labels.
                        case 3:
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataLabels();
                            break;

                        // Layout 4 deletes the title and legend and shows category name, value and
                        // leader lines.
                        case 4:
                            DeleteTitle();
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.BestFit,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines);
                            break;

                        // Layout 5 keeps the title, hides the legend and labels each slice with
                        // category name and leader lines only.
                        case 5:
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.BestFit,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName | DataLabelVisibilities.LeaderLines);
                            break;

                        // Layout 6 matches layout 2 but with the legend on the right.
                        case 6:
                            ShowChartTitle(workbook);
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.BestFit,
                                false,
                                false,
                                DataLabelVisibilities.Percentage | DataLabelVisibilities.LeaderLines);
                            break;

                        // Layout 7 enlarges the second plot to 125 and uses layout 1's labels.
                        case 7:
                            if (ofPieChart != null)
                                ofPieChart.SecondPieSize = 125;
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.BestFit,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName | DataLabelVisibilities.Percentage | DataLabelVisibilities.LeaderLines);
                            break;

                        // Layout 8 sets the second plot to 100 and again uses layout 1's labels.
                        case 8:
                            if (ofPieChart != null)
                                ofPieChart.SecondPieSize = 100;
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.BestFit,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName | DataLabelVisibilities.Percentage | DataLabelVisibilities.LeaderLines);
                            break;

                        // Layout 9 is what pie and doughnut layout 7 becomes. It deletes the
                        // title, puts the legend on the right and hides labels.
                        case 9:
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataLabels();
                            break;
                    }
                    break;

                // Scatter and bubble presets use the ApplyAxisLayout overload that takes two flags
                // instead of an axis list, and the flag pairs differ per element and per preset.
                case ChartType.Bubble:
                case ChartType.Bubble3DEffect:
                case ChartType.XYScatter:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                    // Only error bars are cleared up front. Trendlines are hidden by each preset
                    // except 3 and 9, which show them.
                    plotArea.HideErrorBars();
                    switch (layout)
                    {
                        // Layout 1 passes true,true for axes and axis titles, true,false for major
                        // gridlines and false,false for minor ones, with the title and a right
                        // legend.
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, true, false);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataLabels();
                            plotArea.HideTrendlines();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 2 passes false,true for axes and false,false for everything else.
                        // It shows labels at Right with category name, value and leader lines, and
                        // puts the legend at Top.
                        case 2:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, false, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, false, false);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, false, false);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Right,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines);
                            plotArea.HideTrendlines();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 3 passes true,true for all four elements, deletes the title and
                        // shows trendlines.
                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, true, true);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataLabels();
                            // The three flags after this chart object are all false here and all
                            // true in layout 9.
                            plotArea.ShowTrendlines(this, false, false, false);
                            plotArea.ShowTickMarks(TickMark.Outside);
                            break;

                        // Layout 4 keeps true,true only for axes, deletes the title and puts the
                        // legend at Bottom.
                        case 4:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, false, false);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, false, false);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataLabels();
                            plotArea.HideTrendlines();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 5 equals layout 1 plus Right labels with category name, value and
                        // leader lines, and Outside ticks.
                        case 5:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, true, false);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Right,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines);
                            plotArea.HideTrendlines();
                            plotArea.ShowTickMarks(TickMark.Outside);
                            break;

                        // Layout 6 equals layout 5 with default ticks.
                        case 6:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, true, false);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.ResetDataLabels();
                            // Here true is passed as the first flag after the position, and the
                            // false of layouts 2, 5 and 7 is not.
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Right, true,
                                false,
                                DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines);
                            plotArea.HideTrendlines();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 7 clears axis titles, passes true,true for major gridlines and
                        // shows the same Right labels with Outside ticks.
                        case 7:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, false, false);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Right, 
                                false,
                                false,
                                DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines);
                            plotArea.HideTrendlines();
                            plotArea.ShowTickMarks(TickMark.Outside);
                            break;

                        // Layout 8 has layout 7's axes and gridlines, no labels and a legend at
                        // Bottom.
                        case 8:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, false, false);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataLabels();
                            plotArea.HideTrendlines();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 9 is the only scatter preset that passes true,false for minor
                        // gridlines. It also shows trendlines with all three flags true.
                        case 9:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, true, false);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, true, false);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataLabels();
                            // This trendline call turns on all three flags, unlike layout 3.
                            plotArea.ShowTrendlines(this, true, true, true);
                            plotArea.ShowTickMarks(TickMark.Outside);
                            break;

                        // Layout 10 passes true,true for every element like layout 3, but hides
                        // trendlines.
                        case 10:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, true, true);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataLabels();
                            plotArea.HideTrendlines();
                            plotArea.ShowTickMarks(TickMark.Outside);
                            break;

                        // Layout 11 clears axis titles and keeps true,false major gridlines, with
                        // the title deleted.
                        case 11:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, true, true);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, false, false);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, true, false);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataLabels();
                            plotArea.HideTrendlines();
                            plotArea.ShowTickMarks(TickMark.Outside);
                            break;
                    }
                    // The category axis line is switched on after every scatter or bubble preset.
                    ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                    break;

                // The line presets are numbered 1 to 12.
                case ChartType.Line3D:
                case ChartType.Line:
                case ChartType.LineMarkers:
                case ChartType.LineMarkersStacked:
                case ChartType.LineMarkersStacked100:
                case ChartType.LineStacked:
                case ChartType.LineStacked100:
                    plotArea.HideTrendlines();
                    plotArea.HideErrorBars();
                    // Every line preset sets HasHiLoLines directly, true only in layout 10, and
                    // calls ShowAxisLine itself, so no shared axis-line call follows this switch.
                    switch (layout)
                    {
                        // Layout 1 titles the value axis, keeps value gridlines and a right
                        // legend, and hides the table, labels and drop lines.
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideDropLines();
                            plotArea.HasHiLoLines = false;
                            plotArea.ShowTickMarks();
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                            break;

                        // Layout 2 lists only the category axis, clears gridlines and titles, puts
                        // the legend at Top and shows Right labels, unless Is3D or the flag
                        // selects Unspecified.
                        case 2:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Right);
                            plotArea.HideDropLines();
                            plotArea.HasHiLoLines = false;
                            plotArea.ShowTickMarks();
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                            break;

                        // Layout 3 keeps value gridlines and puts the legend at Bottom.
                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideDropLines();
                            plotArea.HasHiLoLines = false;
                            plotArea.ShowTickMarks();
                            // This is the one line preset that turns the value axis line off
                            // instead of turning the category line on.
                            ShowAxisLine(axisValue, ChartElement.ValueAxis, false);
                            break;

                        // Layout 4 deletes the title and gridlines and keeps the legend at Bottom
                        // with labels hidden.
                        case 4:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideDropLines();
                            plotArea.HasHiLoLines = false;
                            plotArea.ShowTickMarks();
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                            break;

                        // Layout 5 titles the value axis, hides the legend and shows a data table.
                        case 5:
                            // The axis list is null, passed without the AxisType[] cast used in
                            // the column presets.
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, null);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ShowDataTable(this);
                            plotArea.HideDataLabels();
                            plotArea.HideDropLines();
                            plotArea.HasHiLoLines = false;
                            plotArea.ShowTickMarks();
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                            break;

                        // Layout 6 equals layout 5 but shows Right labels with the extra true flag
                        // instead of a data table.
                        case 6:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, null);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Right, true);
                            plotArea.HideDropLines();
                            plotArea.HasHiLoLines = false;
                            plotArea.ShowTickMarks();
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                            break;

                        // Layout 7 titles both axes, deletes the title, shows drop lines and
                        // passes Outside to ShowTickMarks.
                        case 7:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.ShowDropLines(this);
                            plotArea.HasHiLoLines = false;
                            plotArea.ShowTickMarks(TickMark.Outside);
                            // After the Outside ticks, the category axis alone loses its major
                            // tick marks, provided that axis was found.
                            if (axisCategory != null)
                                axisCategory.MajorTickMark = TickMark.None;
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                            break;

                        // Layout 8 makes no tick-mark call. It shows InsideEnd labels and a Bottom
                        // legend.
                        case 8:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.InsideEnd);
                            plotArea.HideDropLines();
                            plotArea.HasHiLoLines = false;
                            // Here the category axis line is switched off, the opposite of every
                            // other line preset that touches it.
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, false);
                            break;

                        // Layout 9 equals layout 1 without the axis title and with Right labels.
                        case 9:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Right);
                            plotArea.HideDropLines();
                            plotArea.HasHiLoLines = false;
                            plotArea.ShowTickMarks();
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                            break;

                        // Layout 10 is the only line preset that turns high-low lines on. It
                        // titles both axes and passes Outside ticks.
                        case 10:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideDropLines();
                            // HasHiLoLines is a plain property on the plot area, set here rather
                            // than through a Show or Hide helper.
                            plotArea.HasHiLoLines = true;
                            plotArea.ShowTickMarks(TickMark.Outside);
                            // As in layout 7, the category axis loses its major ticks after the
                            // general Outside setting.
                            axisCategory.MajorTickMark = TickMark.None;
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                            break;

                        // Layout 11 strips nearly everything: empty lists for all four axis
                        // elements, no title, legend, table, labels, drop lines or high-low lines.
                        // It still calls ShowAxisLine with true for the category axis.
                        case 11:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                            HideLegend();
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideDropLines();
                            plotArea.HasHiLoLines = false;
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                            break;

                        // Layout 12 deletes the title, keeps value gridlines and a right legend,
                        // and passes Outside ticks.
                        case 12:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataTable();
                            plotArea.HideDataLabels();
                            plotArea.HideDropLines();
                            plotArea.HasHiLoLines = false;
                            plotArea.ShowTickMarks(TickMark.Outside);
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                            break;
                    }
                    // For 3D line charts the label positions chosen above are overwritten with
                    // Right. When Is3D is true, a preset such as layout 2 passes Unspecified, and
                    // this loop then sets Right.
                    if (Is3D)
                    {
                        // Every chart in the plot area is visited here, not only chart 0, unlike
                        // the rest of the method.
                        for (int i = 0; i < plotArea.ChartCount; i++)
                        {
                            Chart chart1 = plotArea.GetChart(i);
                            // The chart-level labels and each series' labels are changed only
                            // where they already exist; null label objects are left as they are.
                            if (chart1.DataLabels != null)
                                chart1.DataLabels.DataLabelPosition = DataLabelPosition.Right;

                            // Series are indexed from 0 to Count - 1 on each chart.
                            for (int n = 0; n < chart1.Count; n++)
                            {
                                if (chart1[n].DataLabels != null)
                                    chart1[n].DataLabels.DataLabelPosition = DataLabelPosition.Right;
                            }
                        }
                    }
                    break;

                // Radar presets make no AxisTitle call and no tick-mark call. They vary only axes,
                // gridlines, title, legend and labels.
                case ChartType.Radar:
                case ChartType.RadarFilled:
                case ChartType.RadarMarkers:
                    switch (layout)
                    {
                        // Layout 1 shows both axes, value gridlines, the title and a right legend,
                        // with labels hidden.
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataLabels();
                            break;

                        // Layout 2 moves the legend to Top and shows InsideEnd labels, unless Is3D
                        // or the flag selects Unspecified.
                        case 2:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.InsideEnd);
                            break;

                        // Layout 3 equals layout 2 with minor value gridlines added.
                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor,
                                [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor,
                                [AxisType.Value]);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.InsideEnd);
                            break;

                        // Layout 4 deletes the title and keeps layout 1's other settings.
                        case 4:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataLabels();
                            break;
                    }
                    break;

                // Sunburst presets touch only title, legend and labels, and always pass
                // Unspecified as the label position, without the Is3D or flag test.
                case ChartType.Sunburst:
                    switch (layout)
                    {
                        // Layout 1 shows category names only, with the title and no legend.
                        case 1:
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName);
                            break;

                        // Layout 2 adds values to the category names.
                        case 2:
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value);
                            break;

                        // Layout 3 equals layout 2 with a Top legend.
                        case 3:
                            ShowChartTitle(workbook);
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value);
                            break;

                        // Layout 4 deletes the title, puts the legend at Bottom and hides labels.
                        case 4:
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataLabels();
                            break;

                        // Layout 5 deletes the title and legend and shows category names with
                        // values.
                        case 5:
                            DeleteTitle();
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value);
                            break;

                        // Layout 6 shows category names with the title and a right legend.
                        case 6:
                            ShowChartTitle(workbook);
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName);
                            break;
                    }
                    break;

                // Treemap presets also set the parent-label layout on the extended chart:
                // Overlapping in 1, 4 and 5, Banner in 2 and 6, and unchanged in 3 and 7, which
                // hide labels.
                case ChartType.Treemap:
                    switch (layout)
                    {
                        // Layout 1 shows the title, a Top legend and category-name labels.
                        case 1:
                            ShowChartTitle(workbook);
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            plotArea.ResetDataLabels();
                            // Treemap is one of the types that set b_anyDataTableNotSupport, so
                            // this test passes Unspecified, the same position the other treemap
                            // presets pass directly.
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.InsideEnd, 
                                false,
                                false,
                                DataLabelVisibilities.CategoryName);
                            // The parent-label layout is set only when the main chart is a
                            // ChartEx.
                            if (chartEx != null)
                                chartEx.SetParentLabelLayout(ParentLabelLayout.Overlapping);
                           
                            break;

                        // Layout 2 hides the legend and uses Banner parent labels.
                        case 2:
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName);
                            if (chartEx != null)
                                chartEx.SetParentLabelLayout(ParentLabelLayout.Banner);
                            break;

                        // Layout 3 deletes the title, puts the legend at Bottom and hides labels.
                        case 3:
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            plotArea.HideDataLabels();
                            break;

                        // Layout 4 deletes the title and legend and shows category names with
                        // Overlapping parent labels.
                        case 4:
                            DeleteTitle();
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName);
                            if (chartEx != null)
                                chartEx.SetParentLabelLayout(ParentLabelLayout.Overlapping);
                            break;

                        // Layout 5 matches layout 4 but keeps the title.
                        case 5:
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName);
                            if (chartEx != null)
                                chartEx.SetParentLabelLayout(ParentLabelLayout.Overlapping);
                            break;

                        // Layout 6 shows the title, a right legend and Banner parent labels.
                        case 6:
                            ShowChartTitle(workbook);
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified,
                                false,
                                false,
                                DataLabelVisibilities.CategoryName);
                            if (chartEx != null)
                                chartEx.SetParentLabelLayout(ParentLabelLayout.Banner);
                            break;

                        // Layout 7 deletes the title and hides labels with a right legend.
                        case 7:
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataLabels();
                            break;
                    }
                    break;

                // Stock presets clear error bars and trendlines first, so every stock layout,
                // matched or not, loses both.
                case ChartType.StockHLC:
                case ChartType.StockOHLC:
                case ChartType.StockVHLC:
                case ChartType.StockVOHLC:
                    plotArea.HideErrorBars();
                    plotArea.HideTrendlines();
                    // The legend is hidden in layouts 1 to 6 and shown on the right only in layout
                    // 7.
                    switch (layout)
                    {
                        // Layout 1 shows both axes, value gridlines and the title, and hides
                        // labels and the data table.
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataLabels();
                            plotArea.HideDataTable();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 2 deletes the title and shows Right labels, unless Is3D or the
                        // flag selects Unspecified.
                        case 2:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.Right);
                            plotArea.HideDataTable();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 3 passes false to ShowAxisLine for both the value and the
                        // category axis.
                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataLabels();
                            plotArea.HideDataTable();
                            ShowAxisLine(axisValue, ChartElement.ValueAxis, false);
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, false);
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 4 is the one stock preset that lists only the value axis and
                        // shows a data table.
                        case 4:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.HideDataLabels();
                            plotArea.ShowDataTable(this);
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 5 titles both axes, adds minor value gridlines and deletes the
                        // title.
                        case 5:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle,[AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor,[AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor,[AxisType.Value]);
                            DeleteTitle();
                            HideLegend();
                            plotArea.HideDataLabels();
                            plotArea.HideDataTable();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 6 titles both axes and shows labels at Unspecified with the extra
                        // true flag.
                        case 6:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            HideLegend();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified, true);
                            plotArea.HideDataTable();
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 7 deletes the title, shows a right legend and passes Outside
                        // ticks.
                        case 7:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            plotArea.HideDataLabels();
                            plotArea.HideDataTable();
                            plotArea.ShowTickMarks(TickMark.Outside);
                            break;
                    }
                    ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                    break;

                // Waterfall presets set the connector line and the extended category gap through
                // chartEx and axisCategoryEx, so both are skipped when the main chart is not a
                // ChartEx.
                case ChartType.Waterfall:
                    switch (layout)
                    {
                        // Layout 1 shows both axes without gridlines, a Top legend, the connector
                        // line, OutsideEnd labels and a gap of 0.5.
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            plotArea.ShowTickMarks();
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            // The null-conditional call does nothing when chartEx is null.
                            chartEx?.ShowConnectorLine();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.OutsideEnd);
                            // The gap is 0.5 in layouts 1 to 4 and 0.2 in layout 5.
                            if (axisCategoryEx != null)
                                axisCategoryEx.GapWidth = 0.5;
                            break;

                        // Layout 2 titles both axes, keeps value gridlines and hides labels.
                        case 2:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            plotArea.ShowTickMarks();
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            chartEx?.ShowConnectorLine();
                            plotArea.HideDataLabels();
                            if (axisCategoryEx != null)
                                axisCategoryEx.GapWidth = 0.5;
                            break;

                        // Layout 3 lists only the category axis, hides the legend and the
                        // connector line, and shows OutsideEnd labels.
                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            plotArea.ShowTickMarks();
                            ShowChartTitle(workbook);
                            HideLegend();
                            chartEx?.HideConnectorLine();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.OutsideEnd);
                            if (axisCategoryEx != null)
                                axisCategoryEx.GapWidth = 0.5;
                            break;

                        // Layout 4 passes Outside to ShowTickMarks and also writes Outside major
                        // ticks on the two extended axes, with a Bottom legend.
                        case 4:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            plotArea.ShowTickMarks(TickMark.Outside);
                            // The extended axes are the PlotAreaEx ones fetched at the top,
                            // separate from axisValue and axisCategory.
                            if (axisValueEx != null)
                                axisValueEx.MajorTickMark = TickMark.Outside;
                            if (axisCategoryEx != null)
                                axisCategoryEx.MajorTickMark = TickMark.Outside;
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Bottom, true, true);
                            chartEx?.ShowConnectorLine();
                            plotArea.HideDataLabels();
                            if (axisCategoryEx != null)
                                axisCategoryEx.GapWidth = 0.5;
                            break;

                        // Layout 5 deletes the title, hides the connector line, shows OutsideEnd
                        // labels and uses the narrower 0.2 gap.
                        case 5:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            plotArea.ShowTickMarks();
                            DeleteTitle();
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            chartEx?.HideConnectorLine();
                            plotArea.ResetDataLabels();
                            plotArea.ShowDataLabels(this, (Is3D || b_anyDataTableNotSupport) ? DataLabelPosition.Unspecified : DataLabelPosition.OutsideEnd);
                            if (axisCategoryEx != null)
                                axisCategoryEx.GapWidth = 0.2;
                            // This call comes after the empty AxisTitle list earlier in this
                            // preset, so Value and Category are the last axis-title lists applied.
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle,[AxisType.Value, AxisType.Category]);
                            break;
                    }
                    break;

                // Surface presets add the series axis to the axis lists and to ShowAxisLine. They
                // hide no trendlines or error bars and set no labels.
                case ChartType.Surface:
                case ChartType.SurfaceTopView:
                case ChartType.SurfaceTopViewWireframe:
                case ChartType.SurfaceWireframe:
                    switch (layout)
                    {
                        // Layout 1 lists all three axes, titles value and category, keeps value
                        // gridlines and turns all three axis lines on.
                        case 1:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category, AxisType.Series]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, [AxisType.Value, AxisType.Category]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            ShowAxisLine(axisValue, ChartElement.ValueAxis, true);
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                            ShowAxisLine(axisSeries, ChartElement.SeriesAxis, true);
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 2 leaves the value axis out of the list, clears titles and
                        // gridlines, and turns the category and series lines off.
                        case 2:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Category, AxisType.Series]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, false);
                            ShowAxisLine(axisSeries, ChartElement.SeriesAxis, false);
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 3 keeps all three axes and value gridlines but turns all three
                        // axis lines off, with a Top legend.
                        case 3:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category, AxisType.Series]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle,[]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor,[]);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Top, true, true);
                            ShowAxisLine(axisValue, ChartElement.ValueAxis, false);
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, false);
                            ShowAxisLine(axisSeries, ChartElement.SeriesAxis, false);
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 4 is the only surface preset with major gridlines on all three
                        // axes.
                        case 4:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category, AxisType.Series]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle, []);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor, [AxisType.Value, AxisType.Category,  AxisType.Series]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            ShowChartTitle(workbook);
                            ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            ShowAxisLine(axisValue, ChartElement.ValueAxis, true);
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                            ShowAxisLine(axisSeries, ChartElement.SeriesAxis, true);
                            plotArea.ShowTickMarks();
                            break;

                        // Layout 5 deletes the title and passes Outside ticks, with all three axis
                        // lines on.
                        case 5:
                            plotArea.ApplyAxisLayout(this, ChartElement.Axis, [AxisType.Value, AxisType.Category, AxisType.Series]);
                            plotArea.ApplyAxisLayout(this, ChartElement.AxisTitle,[]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMajor,[AxisType.Value]);
                            plotArea.ApplyAxisLayout(this, ChartElement.GridlineMinor, []);
                            DeleteTitle();
                           ShowLegend(workbook, true);
                            SetLegendPosition(Position.Right, true, true);
                            ShowAxisLine(axisValue, ChartElement.ValueAxis, true);
                            ShowAxisLine(axisCategory, ChartElement.CategoryAxis, true);
                            ShowAxisLine(axisSeries, ChartElement.SeriesAxis, true);
                            plotArea.ShowTickMarks(TickMark.Outside);
                            break;
                    }
                    break;
            }

            // The tail runs for every chart type and layout, after whichever branch ran, or after
            // none.
            if (_legend != null)
                _legend.Alignment = PositionAlignment.Center;
            // The title settings apply to whatever _title holds once the preset has called
            // ShowChartTitle or DeleteTitle.
            if (_title != null)
            {
                _title.Overlay = false;
                // Overlay is turned off and any title Layout object is dropped.
                _title.Layout = null;
            }

            // ShowKeys is set only if the plot area has a data table at this point. That can
            // include one left in place by a chart type whose presets never touch the table, such
            // as radar or pie.
            DataTable plotDataTable = plotArea.DataTable;
            if (plotDataTable != null)
                plotDataTable.ShowKeys = true;
            // Repaint is requested once, after every change above.
            Repaint();
        }

        #endregion
    }
}
