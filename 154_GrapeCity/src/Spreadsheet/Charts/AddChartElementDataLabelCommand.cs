/*
 * Adds or restyles data labels on one data point, one series, every series of one chart, or every
 * chart, chosen by the saved hit indices, and undoes by restoring cloned label sets. The
 * constructor settles the label position; SaveUndoStateCore must run before ExecuteCoreInternal,
 * because it sets the indices and the backups that both execution and Undo read. Each series'
 * label set is styled first, then each per-point label in it, and for every label the shape, text
 * document and visibility flags are moved from the old default style to the new one when the shape
 * type changes.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class AddChartElementDataLabelCommand : AddChartElementCommand
    {
        /// <summary>
        /// May be replaced in the constructor when a callout shape is requested.
        /// </summary>
        private DataLabelPosition _dataLabelPosition;
        private AutoShapeType _autoShapeType;

        /// <summary>
        /// Chart-level label backups: one slot for a single hit chart, or one slot per chart, where
        /// a slot may be null.
        /// </summary>
        private DynamicArray<DataLabels> _backupChartDataLabels;
        /// <summary>
        /// Per-series label backups: one array per backed-up chart and one entry per series, null
        /// where a series had no labels, so entry positions match series indices.
        /// </summary>
        private List<DynamicArray<DataLabels>> _lstBackupSeriesDataLabels;

        public AddChartElementDataLabelCommand(ChartObject chartObject, ChartHitTestResult ht, DataLabelPosition dataLabelPosition, AutoShapeType autoShapeType) : base(chartObject, ht)
        {
            _dataLabelPosition = dataLabelPosition;
            _autoShapeType = autoShapeType;
            // For a callout the requested position is replaced: labels that are already callouts
            // keep their own position, otherwise the chart picks one suited to the shape.
            if (PaintableDataLabel.IsCallout(_autoShapeType))
            {
                var chart = chartObject.PlotArea.GetChart(_chartIndex);
                // Falls back to the first series' labels when the chart itself has none.
                var chartDataLabel = chart.DataLabels ?? (chart.Count > 0 ? chart[0].DataLabels : null);
                var chartDataLabelPosition = chartDataLabel != null ? chartDataLabel.DataLabelPosition : DataLabelPosition.Unspecified;
                var chartDataLabelShapeProperties = chartDataLabel?.ShapeProperties;
                if (chartDataLabelShapeProperties == null || !PaintableDataLabel.IsCallout(chartDataLabelShapeProperties._autoShapeType))
                {
                    // There is no existing callout styling to follow, so the chart chooses a
                    // position for the new callout shape.
                    _dataLabelPosition = chart.GetDataLabelPosition(DataLabelPosition.Unspecified, _autoShapeType);
                }
                else
                {
                    _dataLabelPosition = chartDataLabelPosition;
                }
            }
        }

        protected internal override void SaveUndoStateCore()
        {
            // The base call stores the whole-chart clone and the hit indices that the test below
            // reads.
            base.SaveUndoStateCore();
            var chartObject = _chartFrame.GraphicObject as ChartObject;

            if (_hitTestResult != null && _chartIndex >= 0)
            {
                var chart = chartObject.PlotArea.GetChart(_chartIndex);
                // Filled only when the chart already has chart-level labels.
                if (chart.DataLabels != null)
                {
                    _backupChartDataLabels = new DynamicArray<DataLabels>(0);
                    _backupChartDataLabels.Add(chart.DataLabels?.Clone(true, true) as DataLabels);
                }

                var seriesCount = chart.Count;
                // Only one series array is added in this branch, which is why Undo reads entry 0
                // when a chart was hit.
                _lstBackupSeriesDataLabels = new List<DynamicArray<DataLabels>>();
                var backupSeriesDataLabels = new DynamicArray<DataLabels>(0);
                for (var i = 0; i < seriesCount; i++)
                {
                    var series = chart[i];
                    var seriesDataLabels = series.DataLabels;
                    backupSeriesDataLabels.Add(seriesDataLabels?.Clone(true, true) as DataLabels);
                }

                _lstBackupSeriesDataLabels.Add(backupSeriesDataLabels);
            }
            else
            {
                // A hit test with a negative chart index also lands here, so all indices are reset
                // and every chart is backed up.
                _chartIndex = _seriesIndex = _dataPointIndex = -1;

                _backupChartDataLabels = new DynamicArray<DataLabels>(0);
                _lstBackupSeriesDataLabels = new List<DynamicArray<DataLabels>>();

                for (var i = 0; i < chartObject.PlotArea.ChartCount; i++)
                {
                    var chart = chartObject.PlotArea.GetChart(i);
                    // Null is stored too, keeping slot i aligned with chart i for Undo.
                    _backupChartDataLabels.Add(chart.DataLabels?.Clone(true, true) as DataLabels);
                    var seriesCount = chart.Count;
                    var backupSeriesDataLabels = new DynamicArray<DataLabels>(0);
                    for (var j = 0; j < seriesCount; j++)
                    {
                        var series = chart[j];
                        var seriesDataLabels = series.DataLabels;
                        backupSeriesDataLabels.Add(seriesDataLabels?.Clone(true, true) as DataLabels);
                    }

                    _lstBackupSeriesDataLabels.Add(backupSeriesDataLabels);
                }
            }
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            var chartObject = _chartFrame.GraphicObject as ChartObject;

            // Dispatch by hit depth: a point or a series of the hit chart, every series of the hit
            // chart, or every series of every chart.
            int chartIndex = _chartIndex;
            if (chartIndex >= 0)
            {
                var chart = chartObject.PlotArea.GetChart(chartIndex);
                int seriesIndex = _seriesIndex;
                if (seriesIndex >= 0)
                {
                    // Both branches below pass the hit point index or -1, and -1 makes
                    // SetDataLabel style the whole series.
                    int dataPointIndex = _dataPointIndex;
                    if (dataPointIndex >= 0)
                    {
                        SetDataLabel(chart, seriesIndex, dataPointIndex);
                    }
                    else
                    {
                        SetDataLabel(chart, seriesIndex, -1);
                    }
                }
                else
                {
                    // With no series hit, the chart-level labels get the new position only where
                    // the chart supports it, then each series is handled.
                    var dataLabel = chart.DataLabels;
                    if (dataLabel != null)
                    {
                        if (chart.SupportDataLabelPosition(_dataLabelPosition))
                        {
                            dataLabel.DataLabelPosition = _dataLabelPosition;
                        }
                    }
                    var seriesCount = chart.Count;
                    for (int i = 0; i < seriesCount; i++)
                    {
                        SetDataLabel(chart, i, -1);
                    }
                }
            }
            else
            {
                for (var i = 0; i < chartObject.PlotArea.ChartCount; i++)
                {
                    var chart = chartObject.PlotArea.GetChart(i);

                    var dataLabel = chart.DataLabels;
                    if (dataLabel != null)
                    {
                        if (chart.SupportDataLabelPosition(_dataLabelPosition))
                        {
                            dataLabel.DataLabelPosition = _dataLabelPosition;
                        }
                    }

                    var seriesCount = chart.Count;
                    for (int j = 0; j < seriesCount; j++)
                    {
                        SetDataLabel(chart, j, -1);
                    }
                }

            }

            chartObject.Repaint();
            NotifyUIManager(chartObject);
        }

        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.DataLabels.AddDataLabel", null);
        }

        /// <summary>
        /// Gets or creates the series' label set, then styles either one point's label, creating it
        /// if missing, or the series-level set followed by each per-point label.
        /// </summary>
        private void SetDataLabel(Chart chart, int seriesIndex, int dataPointIndex)
        {
            var chartObject = _chartFrame.GraphicObject as ChartObject;

            var series = chart[seriesIndex];

            // Whether the requested shape is a callout is passed on to the creation of the label
            // set.
            DataLabels dataLabels = series.GetOrCreateDataLabels(chart, chartObject, PaintableDataLabel.IsCallout(_autoShapeType));
            if (dataPointIndex >= 0)
            {
                if (!dataLabels.TryGet(dataPointIndex, out BaseDataLabel dataLabel))
                {
                    dataLabel = dataLabels.GetOrCreate(dataPointIndex);
                }
                SetDataLabel(chart, (PaintableDataLabel)dataLabel);
            }
            else
            {
                // The series-level set gets the full style and counts as a data-labels object, so
                // its text document is always rebuilt when the shape type changes.
                SetDataLabel(chart, dataLabels, true, true);
                var cnt = dataLabels.Count;

                for (var i = 0; i < cnt; i++)
                {
                    var dataLabel = (PaintableDataLabel)dataLabels[i];
                    // Per-point labels get position, text and visibility, but applyStyle is false,
                    // so missing shape properties are not created and existing ones keep their
                    // shape type.
                    SetDataLabel(chart, dataLabel, false);
                }
            }
        }

        /// <summary>
        /// Applies position, shape, text style and visibility to one label; when no shape type was
        /// requested it only makes sure some content is visible.
        /// </summary>
        private void SetDataLabel(Chart chart, PaintableDataLabel dataLabel, bool applyStyle = true, bool isDataLabels = false)
        {
            var chartObject = _chartFrame.GraphicObject as ChartObject;

            // Undeletes the label so a previously removed one shows again.
            dataLabel.Deleted = false;

            // A position the chart can't show is skipped, and the label keeps its old position.
            if (chart.SupportDataLabelPosition(_dataLabelPosition))
            {
                dataLabel.DataLabelPosition = _dataLabelPosition;
            }

            if (_autoShapeType != AutoShapeType.Unspecified)
            {
                bool isCallout = PaintableDataLabel.IsCallout(_autoShapeType);

                // wasCallout stays false when there were no shape properties, so the old defaults
                // are those of a plain label.
                bool wasCallout = false;
                bool sameShapeType = false;
                var shapeProps = dataLabel.ShapeProperties;
                if (shapeProps == null)
                {
                    if (applyStyle)
                    {
                        // NOTE: Use the default shape for our style
                        dataLabel.ShapeProperties = shapeProps = chartObject.Style
                            .GetChartElementSpPr(
                                isCallout ? ChartElement.DataLabelCallout : ChartElement.DataLabel,
                                chartObject.Worksheet.Workbook.Theme,
                                true);
                        shapeProps.Immune();
                        shapeProps.ChangeShapeType(_autoShapeType);
                    }
                }
                else if (shapeProps._autoShapeType == _autoShapeType)
                {
                    // The shape is already the requested one, so no shape or text restyle is
                    // needed, only the visibility step below.
                    sameShapeType = true;
                }
                else
                {
                    wasCallout = PaintableDataLabel.IsCallout(shapeProps._autoShapeType);
                    if (applyStyle)
                    {
                        // The shape type is switched in place; a fuller rebuild follows only when
                        // moving between callout and non-callout.
                        shapeProps._autoShapeType = _autoShapeType;

                        if (isCallout != wasCallout)
                        {
                            // Clear properties matching style
                            // NOTE: We need to clear the old callout or data label to keep our style
                            // prior to getting the chart element text document and default ShapeProperties
                            shapeProps = chartObject.ClearToMatchStyle(shapeProps,
                                wasCallout ? ChartElement.DataLabelCallout : ChartElement.DataLabel,
                                true, true, chart, false);

                            // NOTE: since the call out changed this will get the new callout style / ShapeProperties
                            shapeProps = chartObject.GetChartElementSpPr(isCallout ? ChartElement.DataLabelCallout : ChartElement.DataLabel,
                                chart, shapeProps);

                            shapeProps.ChangeShapeType(_autoShapeType);
                            shapeProps.Immune();
                            dataLabel.ShapeProperties = shapeProps;
                        }
                        // NOTE: Not supporting changing a callout such that the box size does not change so nothing special
                        // needs to be done for setting the same callout as the current one.
                    }
                }

                // Runs whenever the shape type was not already the requested one, even when
                // applyStyle was false and the shape itself was left as it was.
                if (!sameShapeType)
                {
                    // add text style
                    var textDocument = dataLabel.TextDocument;

                    bool wasTextDocument = textDocument != null;
                    if (wasTextDocument)
                    {
                        // Clear properties matching style
                        textDocument = chartObject.ClearToMatchStyle(textDocument,
                            wasCallout ? ChartElement.DataLabelCallout : ChartElement.DataLabel,
                            true);
                    }

                    // NOTE: We need to get the new text document style when this is a style change
                    // where the style was previously a different size or when we are adding a new data label
                    if (wasTextDocument || isDataLabels || dataLabel.ShapeProperties != null)
                    {

                        // Add the default text style to the data label
                        dataLabel.TextDocument = chartObject.GetChartElementTextDocument(
                            isCallout ? ChartElement.DataLabelCallout : ChartElement.DataLabel,
                            // NOTE: use style's, ignore current font
                            customTextDoc: textDocument); // NOTE: Keep current formatting in addition to the style
                    }
                    // NOTE: Else assume we are changing only from one callout to another which have the same default text and checked above that we wouldn't
                    // ----  be adding text
                }
                // Visibility moves from the old shape's defaults to the new one's while keeping
                // other flags. For example, with Visibility = Value|SeriesName, old defaults Value
                // and new defaults CategoryName, updatedVis becomes SeriesName|CategoryName.
                DataLabelVisibilities oldDefaults = chart.GetDefaultDataLabelVisibilitites(wasCallout);
                DataLabelVisibilities newDefaults = chart.GetDefaultDataLabelVisibilitites(isCallout);
                DataLabelVisibilities updatedVis = dataLabel.Visibility;
                // Clear current default visibilities
                updatedVis &= ~oldDefaults;
                // Set the new visibilities
                updatedVis |= newDefaults;

                // Old defaults are cleared first, so a flag that is in both the old and the new
                // defaults ends up switched on by the second call.
                dataLabel.Set(oldDefaults, false);
                dataLabel.Set(updatedVis, true);
            }
            else if ((dataLabel.Visibility & (DataLabelVisibilities.SeriesName | DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value | DataLabelVisibilities.BubbleSize | DataLabelVisibilities.Percentage)) == DataLabelVisibilities.None) 
            {
                // With no requested shape, a label showing none of the five content flags gets the
                // chart's defaults for its current shape, so it is not left empty; a label without
                // shape properties is checked as Unspecified.
                dataLabel.Set(chart.GetDefaultDataLabelVisibilitites(PaintableDataLabel.IsCallout(dataLabel.ShapeProperties == null ? AutoShapeType.Unspecified : dataLabel.ShapeProperties._autoShapeType)), true);
            }
        }

        /// <summary>
        /// Puts back clones of the backed-up label sets, leaving the backups intact for a later
        /// undo, and rebinds their formulas to the workbook. Only data labels are restored here;
        /// the whole-chart clone stored by the base is not used.
        /// </summary>
        public override CommandResult Undo(bool fireEvent = true)
        {
            var chartObject = _chartFrame.GraphicObject as ChartObject;
            var ws = Workbook as Workbook;

            var chartIndex = _chartIndex;
            if (chartIndex >= 0)
            {
                var chart = chartObject.PlotArea.GetChart(chartIndex);
                // An empty chart-level backup means the chart had no labels, so null is assigned.
                var dataLabels = _backupChartDataLabels._size > 0 ? _backupChartDataLabels._innerArray[0]?.Clone(true, true) as DataLabels : null;
                chart.DataLabels = dataLabels;
                dataLabels?.LoadFormulaBindings(ws, chartObject);

                var seriesCount = chart.Count;
                var backupSeriesDataLabels = _lstBackupSeriesDataLabels[0];
                for (int i = 0; i < seriesCount; i++)
                {
                    // A null backup entry clears the series labels that Execute created.
                    dataLabels = backupSeriesDataLabels._innerArray[i]?.Clone(true, true) as DataLabels;
                    chart[i].DataLabels = dataLabels;
                    dataLabels?.LoadFormulaBindings(ws, chartObject);
                }
            }
            else
            {
                for (var i = 0; i < chartObject.PlotArea.ChartCount; i++)
                {
                    var chart = chartObject.PlotArea.GetChart(i);
                    // Slot i holds chart i's chart-level labels, and list entry i holds that
                    // chart's per-series labels.
                    var dataLabels = _backupChartDataLabels.Length > 0 ? _backupChartDataLabels._innerArray[i]?.Clone(true, true) as DataLabels :null;
                    chart.DataLabels = dataLabels;
                    dataLabels?.LoadFormulaBindings(ws, chartObject);

                    var serisCount = chart.Count;
                    var backupSeriesDataLabels = _lstBackupSeriesDataLabels[i];
                    for (var j = 0; j < serisCount; j++)
                    {
                        dataLabels = backupSeriesDataLabels._innerArray[j]?.Clone(true, true) as DataLabels;
                        chart[j].DataLabels = dataLabels;
                        dataLabels?.LoadFormulaBindings(ws, chartObject);
                    }
                }
            }

            chartObject.Repaint();
            NotifyUIManager(chartObject);

            return CommandResult.Succeed;

        }
    }
}
