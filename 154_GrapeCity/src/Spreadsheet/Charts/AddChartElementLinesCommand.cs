/*
 * Adds or removes series lines, drop lines and high-low lines on the hit chart or on every chart
 * of the chart object. A line kind is touched only when the chart supports it and it would
 * actually change, and the backup lists record exactly those charts with their old shape
 * properties. Undo assigns each saved value back, where null removes a line that Execute added.
 */
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class AddChartElementLinesCommand : AddChartElementCommand
    {
        /// <summary>
        /// True only when a data point was hit; the change is then limited to the chart that
        /// contains it.
        /// </summary>
        private bool _hitSeries;
        private bool _isDropLines;
        private bool _isHiLoLines;
        private bool _isSeriesLines;
        /// <summary>
        /// Each entry pairs a chart's index in the plot area with its previous line properties,
        /// null when the line was absent.
        /// </summary>
        private List<(int, ShapeProperties)> _backUpSeriesLines;
        private List<(int, ShapeProperties)> _backUpHiLowLines;
        private List<(int, ShapeProperties)> _backUpDropLines;

        public AddChartElementLinesCommand(ChartObject chartObject, ChartHitTestResult ht, bool isSeriesLines, bool isDropLines, bool isHiLowLines) : base(chartObject, ht)
        {
            _hitSeries = ht != null && ht.Type == ChartHitTestType.DataPoint;

            _isHiLoLines = isHiLowLines;
            _isDropLines = isDropLines;
            _isSeriesLines = isSeriesLines;

            _backUpSeriesLines = new List<(int, ShapeProperties)>();
            _backUpDropLines = new List<(int, ShapeProperties)>();
            _backUpHiLowLines = new List<(int, ShapeProperties)>();
        }

        /// <summary>
        /// Records the old lines of each kind that SetChartElement is about to change, using the
        /// same support check and condition.
        /// </summary>
        private void BackUpElements(Chart chart, int index)
        {
            var supported = chart.GetSupportedChartElementStyles(ChartElement.SeriesLine);
            // The equality holds when the line is requested and missing, or not requested and
            // present. For example, with _isSeriesLines false and a SeriesLine set, false == false
            // holds, so the line is backed up and later removed.
            if (supported.Item2 && _isSeriesLines == (chart.SeriesLine == null))
            {
                _backUpSeriesLines.Add((index, chart.SeriesLine?.Clone(false)));
            }

            supported = chart.GetSupportedChartElementStyles(ChartElement.DropLine);
            if (supported.Item2 && _isDropLines == (chart.DropLines == null))
            {
                _backUpDropLines.Add((index, chart.DropLines?.Clone(false)));
            }

            supported = chart.GetSupportedChartElementStyles(ChartElement.HiLoLine);
            if (supported.Item2 && _isHiLoLines == (chart.HiLowLines == null))
            {
                _backUpHiLowLines.Add((index, chart.HiLowLines?.Clone(false)));
            }
        }

        private void SetChartElement(Chart chart)
        {
            var supported = chart.GetSupportedChartElementStyles(ChartElement.SeriesLine);
            // Same condition as in BackUpElements, so lines already in the requested state are
            // left alone and have no backup.
            if (supported.Item2 && _isSeriesLines == (chart.SeriesLine == null))
            {
                // A requested line gets fresh properties from the chart style and workbook theme;
                // otherwise null removes it.
                chart.SeriesLine = _isSeriesLines ? ChartObject.Style.GetChartElementSpPr(ChartElement.SeriesLine,
                    ChartObject.Worksheet.Workbook.Theme, true) : null;
            }

            supported = chart.GetSupportedChartElementStyles(ChartElement.DropLine);
            if (supported.Item2 && _isDropLines == (chart.DropLines == null))
            {
                chart.DropLines = _isDropLines ? ChartObject.Style.GetChartElementSpPr(ChartElement.DropLine,
                    ChartObject.Worksheet.Workbook.Theme, true) : null;
            }

            supported = chart.GetSupportedChartElementStyles(ChartElement.HiLoLine);
            if (supported.Item2 && _isHiLoLines == (chart.HiLowLines == null))
            {
                chart.HiLowLines = _isHiLoLines ? ChartObject.Style.GetChartElementSpPr(ChartElement.HiLoLine,
                    ChartObject.Worksheet.Workbook.Theme, true) : null;
            }
        }

        protected internal override void SaveUndoStateCore()
        {
            if (_hitSeries)
            {
                // ChartHitIndex is stored so Undo can find the chart again through the plot area.
                BackUpElements(_hitTestResult.ChartHit, _hitTestResult.ChartHitIndex);
            }
            else
            {
                for (var i = 0; i < ChartObject.PlotArea.ChartCount; i++)
                {
                    BackUpElements(ChartObject.PlotArea.GetChart(i), i);
                }
            }
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            // Must cover the same charts as SaveUndoStateCore, or Undo would miss charts that were
            // changed.
            if (_hitSeries)
            {
                SetChartElement(_hitTestResult.ChartHit);
            }
            else
            {
                for (var i = 0; i < ChartObject.PlotArea.ChartCount; i++)
                {
                    SetChartElement(ChartObject.PlotArea.GetChart(i));
                }
            }

            ChartObject.Repaint();
            NotifyUIManager(ChartObject);
        }

        /// <summary>
        /// Series lines win when several flags are set; high-low lines are described only when drop
        /// lines are not requested; with no flag set, the clear text is used.
        /// </summary>
        public override string ToString()
        {
            if (_isSeriesLines)
            {
                return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Lines.AddSeriesLines", null);
            }
            else if (_isHiLoLines && !_isDropLines)
            {
                return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Lines.AddHighLowLines", null);

            }
            else if (_isDropLines)
            {
                return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Lines.AddDropLines", null);
            }

            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Lines.ClearSeriesLines", null);
        }

        /// <summary>
        /// Only the charts and line kinds recorded in the backup lists are reverted; Execute left
        /// all others unchanged.
        /// </summary>
        public override CommandResult Undo(bool fireEvent = true)
        {
            var plotArea = ChartObject.PlotArea;
            for (var i = 0; i < _backUpSeriesLines.Count; i++)
            {
                var tuple = _backUpSeriesLines[i];
                var index = tuple.Item1;
                var seriesLines = tuple.Item2;
                plotArea.GetChart(index).SeriesLine = seriesLines;
            }

            for (var i = 0; i < _backUpDropLines.Count; i++)
            {
                var tuple = _backUpDropLines[i];
                var index = tuple.Item1;
                var dropLines = tuple.Item2;
                plotArea.GetChart(index).DropLines = dropLines;
            }

            for (var i = 0; i < _backUpHiLowLines.Count; i++)
            {
                var tuple = _backUpHiLowLines[i];
                var index = tuple.Item1;
                var hiLowLines = tuple.Item2;
                plotArea.GetChart(index).HiLowLines = hiLowLines;
            }

            ChartObject.Repaint();
            NotifyUIManager(ChartObject);

            return CommandResult.Succeed;
        }
    }
}
