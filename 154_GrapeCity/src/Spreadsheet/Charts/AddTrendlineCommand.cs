/*
 * Adds a trendline of a given type to one series of a chart group. If the series already has a
 * trendline of that type, the command only changes that trendline's forward forecast.
 * ExecuteCoreInternal records which of the two happened in _updatedTrendlineIndex, and Undo reads
 * it to either restore the old forecast or remove the appended trendline. SaveUndoStateCore also
 * snapshots the legend so that Undo can put it back.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class AddTrendlineCommand : ChartCommand
    {
        private Legend _backupLegend;

        private int _chartIndex;
        private int _seriesIndex;
        private double _forward;
        private TrendlineType _trendlineType;
        /// <summary>
        /// -1 means a new trendline was appended, and zero or more is the position of the existing
        /// trendline whose forecast was changed.
        /// </summary>
        private int _updatedTrendlineIndex = -1;
        private double _backupForward;

        internal AddTrendlineCommand(ChartObject chartObject, TrendlineType trendlineType, int chartIndex,
            int seriesIndex, double forward = 0)
        {
            this.TargetChartObject = chartObject;
            this._trendlineType = trendlineType;
            this._seriesIndex = seriesIndex;
            this._chartIndex = chartIndex;
            this._forward = forward;
        }

        protected internal override void SaveUndoStateCore()
        {
            var chartObject = TargetChartObject;

            this._backupLegend = chartObject.Legend?.Clone(null);
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            var chartObject = TargetChartObject;

            var series = chartObject.PlotArea.GetChart(_chartIndex)[_seriesIndex];
            int trendlineIndex = -1;
            // Only the first trendline of the requested type is matched: with trendlines of types
            // A and B at positions 0 and 1, a request for B yields 1.
            for (int i = 0, size = series.TrendlineCount; i < size; i++)
            {
                var trendline = series.GetTrendline(i);
                if (trendline.Type == _trendlineType)
                {
                    trendlineIndex = i;
                    break;
                }
            }

            _updatedTrendlineIndex = trendlineIndex;
            if (trendlineIndex >= 0)
            {
                var trendline = series.GetTrendline(trendlineIndex);
                // Kept so that Undo can restore the forecast; no other setting of the trendline
                // changes, so nothing else is saved.
                _backupForward = trendline.Forward;
                trendline.Forward = _forward;
            }
            else
            {
                // The new trendline starts from this chart's and series' defaults with the
                // equation hidden. It is appended at the end of the series list, which is where
                // Undo looks for it.
                var trendline = Trendline.CreateDefaultTrendline(this.TargetChartObject, series);
                trendline.DisplayEquation = false;
                trendline.Type = _trendlineType;
                trendline.Forward = _forward;
                series.AddTrendline(trendline);

            }

            chartObject.Repaint();
            NotifyUIManager(chartObject);
        }
         
        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Trendline.AddTrendline");
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            var chartObject = TargetChartObject;

            var series = chartObject.PlotArea.GetChart(_chartIndex)[_seriesIndex];
            // Removes the last trendline, which is the one this command appended. When execution
            // only updated an existing trendline, its previous forecast is restored instead.
            if (_updatedTrendlineIndex >= 0)
            {
                series.GetTrendline(_updatedTrendlineIndex).Forward = _backupForward;
            }
            else
            {
                series.RemoveTrendline(series.TrendlineCount - 1);
            }

            // With no legend at save time, the current legend is left as it is.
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
