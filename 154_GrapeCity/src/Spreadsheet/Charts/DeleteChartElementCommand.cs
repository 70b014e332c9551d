/*
 * Deletes the chart element found by a hit test and brings it back on undo. SaveUndoStateCore must
 * run before ExecuteCoreInternal: it switches on the hit-test type, copies what the delete will
 * remove into backup fields and records the chart, series and pareto-line indices.
 * ExecuteCoreInternal removes, hides or nulls the element, clears the selection and repaints. Undo
 * switches on the same type, assigns fresh clones of the backups, reloads formula bindings where
 * cells feed the element, and reselects it. The chart object is not held directly; each access
 * finds it again through the worksheet drawing by frame shape id.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Commands;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class DeleteChartElementCommand : ChartCommand
    {
        uint _chartShapeId;
        Worksheet _worksheet;
        /// <summary>
        /// The hit test chosen by the user; its Type picks the branch in save, execute, undo and
        /// ToString alike.
        /// </summary>
        private ChartHitTestResult _hitTestResult;
        //＜ここから Undoに使う情報を保持＞
        private Title _backupTitle;
        private Legend _backupLegend;
        private Series _backupSeries;
        private Series _backupParetoLineSeries;
        private Axis _backupAxis;
        private BaseDataLabel _backupDataLabel;
        private DataLabels _backupDataLabels;
        /// <summary>
        /// Keyed by chart index, with one entry per series in series order and null where a series
        /// had no labels. Undo reads it by the same positions, so the plot's charts and series must
        /// line up with those at save time.
        /// </summary>
        private Dictionary<int, List<DataLabels>> _backupDataLabelByChart;
        private ErrorBars _errorBars;
        private DataTable _backupDataTable;
        private UpDownBars _backupUpDownBars;
        private ShapeProperties _backupShapeProperties;
        //＜ここまで Undoに使う情報を保持＞

        //＜ここから Undoやってりdoするのに必要な情報を保持＞
        private int _chartArrayIndex;
        /// <summary>
        /// Position of the hit series in its chart. Undo reinserts the series here.
        /// </summary>
        private int _seriesArrayIndex;
        /// <summary>
        /// Position of the pareto line series paired with the deleted series. It is only meaningful
        /// when _backupParetoLineSeries is non-null.
        /// </summary>
        private int _paretoLineSeriesIndex;
        private int _index;
        private int _axisIndex;
        /// <summary>
        /// Non-null only when deleting the last series removed the whole chart; Undo uses this to
        /// choose between reinserting a chart and reinserting a series.
        /// </summary>
        private Chart _deletedChart;
        private DynamicArray<Trendline> _trendlineList;
        private bool _displayEquation;
        private bool _displayRSquared;
        private bool _hasleaderLines;
        private DynamicArray<Axis> _backupAxes;
        //＜ここまで Undoやってりdoするのに必要な情報を保持＞


        internal DeleteChartElementCommand (ChartHitTestResult ht)
        {
            // The setter records the frame's shape id and worksheet. Every later read of
            // ChartObject looks the chart up again through them.
            this.ChartObject = ht.ChartObjectHit;
            this._hitTestResult = ht;
        }

        // Commandクラスでは、Chartの情報は、_chartShapeIdで保持している。
        // Undoやり直しでは、WorksheetのDeawing(GraphicFrame含む)を利用して処理するため、GraphicFrameのシェイプIDを保持する
        ChartObject ChartObject
        {
            get
            {
                // Each read looks up the frame by shape id, so the same chart object is found
                // again after undo and redo have changed the drawing.
                GraphicFrame frame = (GraphicFrame)this._worksheet.Drawing.FindShape(_chartShapeId);
                return (ChartObject)frame.GraphicObject;
            }
            set
            {
                // The chart must already sit inside a GraphicFrame on a worksheet drawing; both
                // the shape id and the worksheet come from that frame.
                var frame = (GraphicFrame)value._parent;
                _chartShapeId = frame._cNvPr._id;
                _worksheet = frame.WorksheetDrawing.Worksheet;
            }
        }


        protected internal override CommandResult BeforeExecute(bool redo)
        {
            // A DataPoint hit with DataPointIndex -1 on a ChartObjectEx fails outright when the
            // hit series has the ParetoLine layout, so such a series is never deleted on its own.
            if (this._hitTestResult.Type == ChartHitTestType.DataPoint && this._hitTestResult.DataPointIndex == -1)
            {
                var objectEx = this.ChartObject as ChartObjectEx;
                if (objectEx != null)
                {
                    Series series = this._hitTestResult.SeriesHit;
                    var seriesEx = (SeriesEx)series;
                    if (seriesEx.SeriesLayout == SeriesLayout.ParetoLine)
                    {
                        return CommandResult.Failed;
                    }
                }
            }
            return base.BeforeExecute(redo);
        }

        /// <summary>
        /// True when the hit chart has exactly one series and the plot area holds more than one
        /// chart, so deleting that series removes the whole chart. For example, a bar chart plus a
        /// one-series line chart gives true for the line hit. A lone one-series chart gives false,
        /// and only its series is deleted. It must be evaluated before the delete, because the
        /// counts change afterwards.
        /// </summary>
        private bool IsChartDeleted()
        {
            Chart chart = this._hitTestResult.ChartHit;
            return chart.Count == 1 && this.ChartObject.PlotArea.ChartCount > 1;
        }

        protected internal override void SaveUndoStateCore()
        {
            var ht = this._hitTestResult;
            if (ht == null)
                return;
            var chartObject = this.ChartObject;
            PlotArea plotArea;
            Chart chart;
            Series series;
            switch (ht.Type)
            {
                case ChartHitTestType.DataPoint:
                    {
                        plotArea = chartObject.PlotArea;
                        chart = ht.ChartHit;
                        // The chart's position is kept so Undo can put the chart, or the series,
                        // back in the same slot.
                        this._chartArrayIndex = chartObject.PlotArea.GetChartIndex(chart);
                        this._seriesArrayIndex = ht.SeriesIndex;
                        if (IsChartDeleted())
                        {
                            // The whole chart is cloned with its series. All axes and the legend
                            // are cloned too, and Undo restores every one of them around the
                            // reinserted chart.
                            _deletedChart = chart.Clone(chartObject, true);
                            _backupAxes = plotArea.GetAllAxes().Clone();
                            _backupLegend = chartObject.Legend?.Clone();
                        }
                        else
                        {
                            if (chartObject.GetChartType() == ChartType.Pareto)
                            {
                                var chartEx = (ChartEx)plotArea.GetChart(0);
                                if (chartEx.HasParetoLine())
                                {
                                    // In a Pareto chart the hit series is paired with a pareto
                                    // line series. Both that series and its index are saved so
                                    // Undo can re-add the pair.
                                    chartEx.TryGetParetoLineSeries(this._seriesArrayIndex, out this._paretoLineSeriesIndex, out var paretoLineSeries);
                                    _backupParetoLineSeries = paretoLineSeries.Clone(chartObject);

                                }
                                else
                                {
                                    _backupParetoLineSeries = null;
                                }

                            }
                            else
                            {
                                _backupParetoLineSeries = null;
                            }
                            // The legend is backed up as well, because removing a series can
                            // change its entries.
                            _backupSeries = chart[this._seriesArrayIndex].Clone(chartObject);
                            _backupLegend = chartObject.Legend?.Clone();
                        }

                        break;
                    }
                case ChartHitTestType.DataLabel:
                    {
                        series = ht.SeriesHit;
                        if (series != null)
                        {
                            chart = ht.ChartHit;
                            this._chartArrayIndex = chartObject.PlotArea.GetChartIndex(chart);
                            this._index = ht.Index;
                            this._seriesArrayIndex = ht.SeriesIndex;
                            // Null when the series had no labels; Undo then assigns null back.
                            _backupDataLabels = (DataLabels)series.DataLabels?.Clone(true, true);
                        }
                        else
                        {
                            // -1 marks the case where no series was hit, so all series' labels are
                            // saved and Undo takes the loop branch.
                            this._chartArrayIndex = -1;
                            var chartCount = chartObject.PlotArea.ChartCount;

                            _backupDataLabelByChart = new Dictionary<int, List<DataLabels>>();
                            for (int i = 0; i < chartCount; i++)
                            {
                                _backupDataLabelByChart[i] = new List<DataLabels>();

                                chart = chartObject.PlotArea.GetChart(i);

                                for (int j = 0, n = chart.Count; j < n; j++)
                                {
                                    // Null entries are added too, so the list index stays equal to
                                    // the series index.
                                    _backupDataLabelByChart[i].Add((DataLabels)(chart[j].DataLabels?.Clone(true, true)));
                                }
                            }
                        }
                        break;
                    }
                case ChartHitTestType.Axis:
                    {
                        // Only the reference is kept. Execute merely sets Deleted, and Undo clears
                        // the flag, so no copy is needed.
                        _backupAxis = ht.AxisHit;
                        break;
                    }
                case ChartHitTestType.Legend:
                    {
                        // A Legend hit requires a legend to exist; there is no null check here.
                        _backupLegend = chartObject.Legend.Clone();
                        break;
                    }
                case ChartHitTestType.ChartTitle:
                    {
                        _backupTitle = chartObject.Title?.Clone();
                        break;
                    }
                case ChartHitTestType.AxisTitle:
                    {
                        _backupTitle = ht.AxisHit.Title.Clone();
                        break;
                    }
                case ChartHitTestType.AxisUnitTitle:
                    {
                        // The whole axis is cloned, because Undo replaces the axis instead of
                        // re-adding just the unit label.
                        _backupAxis = ht.AxisHit.Clone();
                        break;
                    }
                case ChartHitTestType.MajorGridlines:
                    {
                        _backupShapeProperties = ht.AxisHit.MajorGridlinesSpPr.Clone();
                        break;
                    }
                case ChartHitTestType.MinorGridlines:
                    {
                        _backupShapeProperties = ht.AxisHit.MinorGridlinesSpPr.Clone();
                        break;
                    }
                case ChartHitTestType.DataTable:
                    {
                        if (ht.DataTableHit != null)
                            _backupDataTable = ht.DataTableHit.Clone();
                        break;
                    }
                case ChartHitTestType.ErrorBars:
                    {
                        this._errorBars = ht.ErrorBarsHit.Clone();
                        break;
                    }
                case ChartHitTestType.LeaderLine:
                    {
                        // Only the flag is saved; Execute turns leader lines off and Undo writes
                        // the flag back.
                        this._hasleaderLines = this._hitTestResult.Series.ShowLeaderLines;
                        break;
                    }
                case ChartHitTestType.TrendLine:
                    {
                        // Every trendline of the series is saved, not only the hit one, because
                        // Undo hides them all and re-adds the list.
                        this._trendlineList = this._hitTestResult.SeriesHit.Trendlines.Clone();
                        _backupLegend = chartObject.Legend?.Clone();
                        break;
                    }
                case ChartHitTestType.TrendLineLabel:
                    {
                        // When no trendline was hit, both flags stay false and Undo writes false
                        // back.
                        if (this._hitTestResult.Trendline != null)
                        {
                            this._displayEquation = this._hitTestResult.Trendline.DisplayEquation;
                            this._displayRSquared = this._hitTestResult.Trendline.DisplayRSquared;
                        }
                        break;
                    }
                case ChartHitTestType.HiLoLine:
                    {
                        // The null-conditional clone leaves the backup null when the chart has no
                        // such lines.
                        _backupShapeProperties = chartObject.PlotArea.GetChart(ht.ChartHitIndex).HiLowLines?.Clone();
                        break;
                    }
                case ChartHitTestType.DropLines:
                    {
                        _backupShapeProperties = chartObject.PlotArea.GetChart(ht.ChartHitIndex).DropLines?.Clone();
                        break;
                    }
                case ChartHitTestType.UpBars:
                case ChartHitTestType.DownBars:
                    {
                        _backupUpDownBars = chartObject.PlotArea.GetChart(ht.ChartHitIndex).UpDownBars?.Clone();
                        break;
                    }
                case ChartHitTestType.SeriesLine:
                    {
                        _backupShapeProperties = chartObject.PlotArea.GetChart(ht.ChartHitIndex).SeriesLine.Clone();
                        break;
                    }
                default:
                    break;
            }
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            // Without a hit test nothing can be located, so the command reports failure.
            if (this._hitTestResult == null)
            {
                commandResult.Success = false;
                return;
            }
            var ht = this._hitTestResult;

            Chart chart1;
            switch (ht.Type)
            {
                case ChartHitTestType.DataPoint:
                    chart1 = this._hitTestResult.ChartHit;
                    //１つのチャートの場合は、チャートそのものを削除
                    if (IsChartDeleted())
                    {
                        var chartObject = this._hitTestResult.ChartObjectHit;
                        int removeChartIndex = this._hitTestResult.ChartHitIndex;

                        // The legend entries are updated while the chart is still in the plot
                        // area. Only then is the chart deleted and removed from the list at that
                        // index.
                        chartObject.PlotArea.UpdateLegendEntryBeforeRemoveChart(chartObject, removeChartIndex);

                        chartObject.PlotArea.GetChart(removeChartIndex).Delete();
                        chartObject.PlotArea.RemoveChartAt(removeChartIndex);
                    }
                    //利用できるのは複数系列があるチャートと１つのチャートにある複数系列
                    else
                        this._hitTestResult.Series.Delete();
                    break;
                case ChartHitTestType.DataLabel:
                    var series = this._hitTestResult.SeriesHit;
                    if (series != null)
                    {
                        // A negative Index deletes every label of the series; otherwise only the
                        // one label at that index is deleted.
                        if (this._hitTestResult.Index < 0)
                        {

                            this._hitTestResult.DataLabels.Delete();
                        }
                        else
                        {
                            this._hitTestResult.DataLabel.Delete();
                        }

                    }
                    else
                    {
                        var chartObject = this._hitTestResult.ChartObjectHit;
                        for (int i = 0, n = chartObject.PlotArea.ChartCount; i < n; i++)
                        {
                            chart1 = chartObject.PlotArea.GetChart(i);
                            for (int j = 0, m = chart1.Count; j < m; j++)
                            {
                                // A new DataLabelsImpl wrapper is built for each series so the
                                // labels of every series in every chart are deleted.
                                var label = new DataLabelsImpl(chartObject, chart1, chart1[j]);
                                label.Delete();
                            }
                        }
                    }
                    break;
                case ChartHitTestType.Axis:
                    Axis axis2 = this.ChartObject.PlotArea.GetAxisByIndex(_hitTestResult.Index);
                    // The axis is hidden by its Deleted flag, not removed, so Undo only has to
                    // clear the flag.
                    axis2.Deleted = true;
                    break;
                case ChartHitTestType.Legend:
                    // The whole legend goes when no single entry was hit or only one item remains.
                    // Otherwise only that entry is marked deleted, and Undo still restores the
                    // full saved legend.
                    if (this._hitTestResult.Index < 0 || this.ChartObject.Legend.GetItemCount() == 1)
                    {
                        this.ChartObject.Legend = null;
                    }
                    else
                    {
                        var l = this.ChartObject.Legend.GetLegendEntry(this._hitTestResult.Index);
                        l.Delete = true;
                    }
                    break;
                case ChartHitTestType.ChartTitle:
                    var chartObject2 = this.ChartObject;
                    chartObject2.DeleteTitle();
                    break;
                case ChartHitTestType.AxisTitle:
                    Axis axis3 = this.ChartObject.PlotArea.GetAxisByIndex(_hitTestResult.Index);
                    axis3.DeleteTitle();
                    break;
                case ChartHitTestType.AxisUnitTitle:
                    Axis axis4 = this.ChartObject.PlotArea.GetAxisByIndex(_hitTestResult.Index);
                    // Only the display-unit label is removed; the unit stays. Undo swaps the whole
                    // axis back from the clone.
                    axis4.ShowDisplayUnitLabel(this.ChartObject, false, double.NaN);
                    break;
                case ChartHitTestType.MajorGridlines:
                    Axis axis5 = this.ChartObject.PlotArea.GetAxisByIndex(_hitTestResult.Index);
                    // A null shape-properties object removes the gridlines; Undo assigns a clone
                    // of the saved one.
                    axis5.MajorGridlinesSpPr = null;
                    break;
                case ChartHitTestType.MinorGridlines:
                    Axis axis6 = this.ChartObject.PlotArea.GetAxisByIndex(_hitTestResult.Index);
                    axis6.MinorGridlinesSpPr = null;
                    break;
                case ChartHitTestType.DataTable:
                    {
                        _hitTestResult.DataTable.Delete();
                        break;
                    }
                case ChartHitTestType.ErrorBars:
                    {
                        _hitTestResult.ErrorBars.Delete();
                        break;
                    }
                case ChartHitTestType.LeaderLine:
                    {
                        this._hitTestResult.Series.ShowLeaderLines = false;
                        break;
                    }
                case ChartHitTestType.TrendLine:
                    {
                        this._hitTestResult.Trendline.Delete();
                        break;
                    }
                case ChartHitTestType.TrendLineLabel:
                    {
                        this._hitTestResult.Trendline.DisplayEquation = false;
                        this._hitTestResult.Trendline.DisplayRSquared = false;
                        break;
                    }
                case ChartHitTestType.HiLoLine:
                    {
                        this.ChartObject.PlotArea.GetChart(ht.ChartHitIndex).HiLowLines = null;
                        this.ChartObject.Repaint();
                        break;
                    }
                case ChartHitTestType.DropLines:
                    {
                        this.ChartObject.PlotArea.GetChart(ht.ChartHitIndex).DropLines = null;
                        this.ChartObject.Repaint();
                        break;
                    }
                case ChartHitTestType.UpBars:
                case ChartHitTestType.DownBars:
                    {
                        this.ChartObject.PlotArea.GetChart(ht.ChartHitIndex).UpDownBars = null;
                        this.ChartObject.Repaint();
                        break;
                    }
                case ChartHitTestType.SeriesLine:
                    {
                        this.ChartObject.PlotArea.GetChart(ht.ChartHitIndex).SeriesLine = null;
                        this.ChartObject.Repaint();
                        break;
                    }
            }
            //選択は解除しておく。+削除するとき消されているので。
            this.ChartObject.SelectedElement = null;

            //選択効果の再描画
            this.ChartObject.Repaint();
            // Lets the UI update for the changed chart after the repaint.
            this.NotifyUIManager(this.ChartObject);
        }

        public override string ToString()
        {
            // Returns the localized undo/redo text for the hit type. Types without their own text,
            // such as DataPoint, Axis and AxisTitle, fall back to the generic chart-action text.
            if (this._hitTestResult == null)
                return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.ChartAction");

            switch (this._hitTestResult.Type)
            {
                case ChartHitTestType.DataLabel:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.DataLabels.ClearDataLabel");
                case ChartHitTestType.Legend:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Legend.ClearLegend");
                case ChartHitTestType.ChartTitle:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.ChartTitle.ClearChartTitle");
                case ChartHitTestType.DataTable:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.DataTable.ClearDataTable");
                case ChartHitTestType.ErrorBars:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.ErrorBars.ClearErrorBars");
                case ChartHitTestType.MajorGridlines:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Gridlines.ClearMajorGridlines");
                case ChartHitTestType.MinorGridlines:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Gridlines.ClearGridlines");
                case ChartHitTestType.TrendLine:
                case ChartHitTestType.TrendLineLabel:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Trendline.ClearTrendline");
                case ChartHitTestType.HiLoLine:
                case ChartHitTestType.SeriesLine:
                case ChartHitTestType.DropLines:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Lines.ClearSeriesLines");
                case ChartHitTestType.UpBars:
                case ChartHitTestType.DownBars:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.UpDownBars.ClearUpDownBars");
                default:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.ChartAction");
            }
        }


        public override CommandResult Undo(bool fireEvent = true)
        {
            // Undo needs the same hit test that save and execute used; without it nothing can be
            // restored.
            if (this._hitTestResult == null)
                return CommandResult.Failed;
            var ht = this._hitTestResult;

            var chartObject = this.ChartObject;
            Chart chart;
            var workbook = (Workbook)this.Workbook;
            switch (ht.Type)
            {
                case ChartHitTestType.DataPoint:
                    {
                        Chart deletedChart;
                        //1つのチャートの場合は、配列から戻す。
                        if (_deletedChart != null)
                        {
                            // Axes come back first, then the legend, then a fresh clone of the
                            // saved chart at its old index. The backups themselves are never
                            // inserted, so a later redo and undo can clone them again.
                            chartObject.PlotArea.ReplaceAllAxes(_backupAxes.Clone());
                            if (_backupLegend != null)
                            {
                                chartObject.Legend = _backupLegend.Clone(chartObject);
                            }
                                               
                            deletedChart = _deletedChart.Clone(chartObject, true);
                            chartObject.PlotArea.AddChartCore(deletedChart, _chartArrayIndex);

                            // Clones have to be bound to the workbook again so their cell
                            // references resolve.
                            deletedChart.LoadFormulaBindings(workbook, chartObject);

                        }
                        else
                        {
                            chart = chartObject.PlotArea.GetChart(_chartArrayIndex);
                            var series = this._backupSeries.Clone(chartObject);
                            series.LoadFormulaBindings(workbook, chartObject);

                            if (this._backupParetoLineSeries != null)
                            {
                                var paretoLineSeries = this._backupParetoLineSeries.Clone(chartObject);
                                // The lower index is inserted first so the second index still
                                // points where it did. With the pareto line at 1 and the series at
                                // 3, the line goes in at 1, then the series at 3. With the series
                                // at 1 and the line at 3, the series goes in first.
                                if (this._paretoLineSeriesIndex < this._seriesArrayIndex)
                                {
                                    chart.AddSeries(chartObject, this._paretoLineSeriesIndex, paretoLineSeries);
                                    chart.AddSeries(chartObject, this._seriesArrayIndex, series);
                                }
                                else
                                {
                                    chart.AddSeries(chartObject, this._seriesArrayIndex, series);
                                    chart.AddSeries(chartObject, this._paretoLineSeriesIndex, paretoLineSeries);


                                }

                                paretoLineSeries.LoadFormulaBindings(workbook, chartObject);

                            }
                            else
                            {
                                chart.AddSeries(chartObject, this._seriesArrayIndex, series);

                            }
                            if (_backupLegend != null) chartObject.Legend = _backupLegend.Clone(chartObject);
                        }

                        break;
                    }
                case ChartHitTestType.DataLabel:
                    // A real chart index means one series' labels were saved; -1 means the
                    // per-chart dictionary is used.
                    if (this._chartArrayIndex != -1)
                    {
                        chart = chartObject.PlotArea.GetChart(this._chartArrayIndex);
                        var dataLabels = (DataLabels)_backupDataLabels?.Clone(true, true);
                        dataLabels?.LoadFormulaBindings(workbook, chartObject);
                        chart[this._seriesArrayIndex].DataLabels = dataLabels;
                    }
                    else
                    {
                        var chartCount = chartObject.PlotArea.ChartCount;
                        for (int i = 0; i < chartCount; i++)
                        {
                            chart = chartObject.PlotArea.GetChart(i);

                            for (int j = 0, n = chart.Count; j < n; j++)
                            {
                                // Positions match the [chart][series] layout recorded at save
                                // time. A null entry puts the series back to having no labels.
                                var dataLabels = _backupDataLabelByChart[i][j];
                                if (dataLabels != null)
                                {
                                    dataLabels = (DataLabels)dataLabels.Clone(true, true);
                                    dataLabels.LoadFormulaBindings(workbook, chartObject);
                                }
                                chart[j].DataLabels = dataLabels;
                            }
                        }


                    }
                    break;
                case ChartHitTestType.Axis:
                    Axis axis2 = chartObject.PlotArea.GetAxisByIndex(_hitTestResult.Index);
                    axis2.Deleted = false;
                    break;
                case ChartHitTestType.Legend:
                    // Restores the full saved legend, whether the whole legend or just one entry
                    // was deleted.
                    chartObject.Legend = _backupLegend.Clone(chartObject);
                    break;
                case ChartHitTestType.ChartTitle:
                    var title = _backupTitle?.Clone();
                    chartObject.SetTitle(title);

                    break;
                case ChartHitTestType.AxisTitle:
                    Axis axis3 = chartObject.PlotArea.GetAxisByIndex(_hitTestResult.Index);
                    var axisTitle = _backupTitle.Clone();
                    // Title text can be fed by cells, so its formula bindings are reloaded on the
                    // fresh clone.
                    axisTitle.Text?.LoadFormulaBindings(workbook, chartObject, true, null);
                    axis3.Title = axisTitle;
                    break;
                case ChartHitTestType.AxisUnitTitle:
                    // The saved clone of the whole axis replaces the current one, which brings
                    // back the display-unit label with all other axis settings.
                    chartObject.PlotArea.ReplaceAxis(_backupAxis.Clone());
                    break;
                case ChartHitTestType.MajorGridlines:
                    {
                        Axis axis5 = chartObject.PlotArea.GetAxisByIndex(_hitTestResult.Index);
                        axis5.MajorGridlinesSpPr = _backupShapeProperties.Clone();
                        break;
                    }
                case ChartHitTestType.MinorGridlines:
                    {
                        Axis axis6 = chartObject.PlotArea.GetAxisByIndex(_hitTestResult.Index);
                        axis6.MinorGridlinesSpPr = _backupShapeProperties.Clone();
                        break;
                    }
                case ChartHitTestType.DataTable:
                    {
                        chartObject.PlotArea.DataTable = _backupDataTable?.Clone();
                        break;
                    }
                case ChartHitTestType.ErrorBars:
                    {
                        // The saved error bars are re-added to the hit series at the hit index.
                        _hitTestResult.SeriesHit.AddErrorBar(_errorBars.Clone(), _hitTestResult.Index);
                        break;
                    }
                case ChartHitTestType.LeaderLine:
                    {

                        _hitTestResult.Series.ShowLeaderLines = _hasleaderLines;
                        break;
                    }
                case ChartHitTestType.TrendLine:
                    {
                        // All current trendlines are hidden, then each saved one is added back in
                        // order from the list's first _size slots.
                        this._hitTestResult.SeriesHit.HideTrendline();

                        if (this._trendlineList._size != 0)
                        {
                            for (var index = 0; index < this._trendlineList._size; index++)
                            {
                                this._hitTestResult.SeriesHit.AddTrendline(this._trendlineList._innerArray[index]);
                            }
                        }
                        if (_backupLegend != null) chartObject.Legend = _backupLegend.Clone(chartObject);

                        break;
                    }
                case ChartHitTestType.TrendLineLabel:
                    {
                        this._hitTestResult.Trendline.DisplayEquation = this._displayEquation;
                        this._hitTestResult.Trendline.DisplayRSquared = this._displayRSquared;
                        break;
                    }
                case ChartHitTestType.HiLoLine:
                    {
                        chartObject.PlotArea.GetChart(ht.ChartHitIndex).HiLowLines = _backupShapeProperties.Clone();
                        break;
                    }
                case ChartHitTestType.DropLines:
                    {
                        chartObject.PlotArea.GetChart(ht.ChartHitIndex).DropLines = _backupShapeProperties.Clone();
                        break;
                    }
                case ChartHitTestType.UpBars:
                case ChartHitTestType.DownBars:
                    {
                        chartObject.PlotArea.GetChart(ht.ChartHitIndex).UpDownBars = _backupUpDownBars.Clone();
                        break;
                    }
                case ChartHitTestType.SeriesLine:
                    {
                        chartObject.PlotArea.GetChart(ht.ChartHitIndex).SeriesLine = _backupShapeProperties.Clone();
                        break;
                    }
                // These types deleted nothing, so they only fall through to the reselect and
                // repaint below. Any other unlisted type returns success without reselecting or
                // repainting.
                case ChartHitTestType.None:
                case ChartHitTestType.PlotArea:
                case ChartHitTestType.ChartArea:
                    break;
                default:
                    return CommandResult.Succeed;
            }

            //選択状態にするためにシェイプを取得する処理
            chartObject.SelectedElement = _hitTestResult;
            //チャート枠を線が選ばれた前回の状態をに戻す
            chartObject.WorksheetDrawing.Select((Shape)chartObject._parent, true, false, false, false, true);
            //再描画
            chartObject.Repaint();
            // The restored element is selected again, the frame is reselected and the chart is
            // repainted before the UI is told.
            this.NotifyUIManager(chartObject);
            return CommandResult.Succeed;
        }
    }
}
