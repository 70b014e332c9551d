/*
 * Changes the type and forward forecast of one existing trendline, picked by chart group, series
 * and trendline position, as an undoable command. SaveUndoStateCore first clones that trendline
 * and the legend. Undo puts a clone of the saved trendline into the same slot of the series'
 * trendline array, replacing the object that Execute changed.
 */
using System;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class ModifyTrendlineCommand : ChartCommand
    {
        private Trendline _backupTrendline;
        private int _trendlineIndex;
        private TrendlineType _trendlineType;
        private Legend _backupLegend;


        private int _chartIndex;
        private int _seriesIndex;
        private double _forward;

        
        internal ModifyTrendlineCommand(ChartObject chartObject,TrendlineType trendlineType, int chartIndex, int seriesIndex, int trendlineIndex, double forward = 0)
        {
            this.TargetChartObject = chartObject;
            this._trendlineType = trendlineType;
            this._seriesIndex = seriesIndex;
            this._chartIndex = chartIndex;
            this._trendlineIndex = trendlineIndex;
            this._forward = forward;
        }

        protected internal override void SaveUndoStateCore()
        {
            var chartObject = this.TargetChartObject;

            var series = chartObject.PlotArea.GetChart(_chartIndex)[_seriesIndex];
            // An out-of-range position leaves _backupTrendline null, and Undo then writes null
            // into that slot.
            if (_trendlineIndex >= 0 && _trendlineIndex < series.TrendlineCount)
            {
                this._backupTrendline = series.Trendlines._innerArray[_trendlineIndex]?.Clone();
            }

            this._backupLegend = chartObject.Legend?.Clone(null);
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            var chartObject = this.TargetChartObject;
            var series = chartObject.PlotArea.GetChart(_chartIndex)[_seriesIndex];
            // Type and forecast are set in place on the live trendline, and its other settings
            // stay as they were.
            var trendline = series.GetTrendline(_trendlineIndex);
            trendline.Type = _trendlineType;
            trendline.Forward = _forward;

            chartObject.Repaint();
            NotifyUIManager(chartObject);
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            var chartObject = TargetChartObject;

            var series = chartObject.PlotArea.GetChart(_chartIndex)[_seriesIndex];
            // Writes straight into the backing array at the saved position, so the trendline keeps
            // its place in the list. Cloning again means the stored backup is never the instance
            // placed in the chart.
            series.Trendlines._innerArray[_trendlineIndex] = _backupTrendline?.Clone();

            if (_backupLegend != null)
            {
                chartObject.Legend = _backupLegend.Clone(chartObject);
            }

            chartObject.Repaint();
            NotifyUIManager(chartObject);
            return CommandResult.Succeed;
        }
    }
}
