/*
 * Adds, changes or removes error bars on one series, on every series of one chart, or on every
 * chart, and undoes from cloned error-bar lists. SaveUndoStateCore must run first: it sets the hit
 * indices, picks the single error bar that was hit (or -1 for all) and records per-series backups.
 * SetErrorBars either removes bars, changes the type of existing bars, or creates and styles new
 * ones; Undo mirrors the same three scopes and, for a single hit bar, swaps only that bar back.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class AddChartElementErrorBarsCommand : AddChartElementCommand
    {
        /// <summary>
        /// One entry per backed-up chart, whose Item2 holds one error-bar array per backed-up
        /// series. Undo finds entries by array position and never reads Item1, which is -1 for
        /// every entry when no chart was hit.
        /// </summary>
        private Tuple<int, List<DynamicArray<ErrorBars>>>[] _backupErrorBars;
        private ErrorBarType _errorBarType;
        private double _errorValue;
        /// <summary>
        /// Position of the hit error bar in a series' ErrorBarsList, or -1 to act on all of them.
        /// </summary>
        private int _errorBarIndex;

        public AddChartElementErrorBarsCommand(ChartObject chartObject, ChartHitTestResult ht, ErrorBarType errorBarType, double errorValue)
            : base(chartObject, ht)
        {
            _errorBarType = errorBarType;
            _errorValue = errorValue;
        }

        protected internal override void SaveUndoStateCore()
        {
            base.SaveUndoStateCore();
            var chartObject = _chartFrame.GraphicObject as ChartObject;

            if (_hitTestResult != null && _hitTestResult.Type == ChartHitTestType.ErrorBars)
            {
                // Only an error-bar hit selects a single bar; any other hit type acts on all bars
                // of the chosen series.
                _errorBarIndex = _hitTestResult.Index;
            }
            else
            {
                _errorBarIndex = -1;
            }

            if (_chartIndex >= 0)
            {
                var chart = chartObject.PlotArea.GetChart(_chartIndex);
                _backupErrorBars = new Tuple<int, List<DynamicArray<ErrorBars>>>[1];
                // No series hit: every series of the hit chart is backed up, in series order.
                if (_seriesIndex == -1)
                {
                    var seriesCount = chart.Count;
                    var lstBackupErrorBarSeries = new List<DynamicArray<ErrorBars>>();
                    for (int i = 0; i < seriesCount; i++)
                    {
                        BackupSeriesErrorBars(chart[i], ref lstBackupErrorBarSeries);
                    }
                    _backupErrorBars[0] = new Tuple<int, List<DynamicArray<ErrorBars>>>(_chartIndex, lstBackupErrorBarSeries);
                }
                else
                {
                    var lstBackupErrorBarSeries = new List<DynamicArray<ErrorBars>>();
                    // Only the hit series is stored, so Undo reads Item2[0].
                    BackupSeriesErrorBars(chart[_seriesIndex], ref lstBackupErrorBarSeries);
                    _backupErrorBars[0] = new Tuple<int, List<DynamicArray<ErrorBars>>>(_chartIndex, lstBackupErrorBarSeries);
                }
            }
            else
            {
                var chartCount = chartObject.PlotArea.ChartCount;
                // No chart hit: one entry per chart, in chart-index order.
                _backupErrorBars = new Tuple<int, List<DynamicArray<ErrorBars>>>[chartCount];
                for (var i = 0; i < chartObject.PlotArea.ChartCount; i++)
                {
                    var chart = chartObject.PlotArea.GetChart(i);
                    var seriesCount = chart.Count;
                    var lstBackupErrorBarSeries = new List<DynamicArray<ErrorBars>>();
                    for (int j = 0; j < seriesCount; j++)
                    {
                        BackupSeriesErrorBars(chart[j], ref lstBackupErrorBarSeries);
                    }
                    _backupErrorBars[i] = new Tuple<int, List<DynamicArray<ErrorBars>>>(_chartIndex, lstBackupErrorBarSeries);
                }
            }
        }

        /// <summary>
        /// Clones either the single hit bar or every bar of the series into one array and appends
        /// it, so list positions follow the order in which series are visited.
        /// </summary>
        private void BackupSeriesErrorBars(Series series, ref List<DynamicArray<ErrorBars>>listErrorBarSeries)
        {
            var errorBarsList = series.ErrorBarsList;
            var backupErrorBars = new DynamicArray<ErrorBars>(0);
            if (_errorBarIndex >=0)
            {
                backupErrorBars.Add(errorBarsList._innerArray[_errorBarIndex].Clone());
            }
            else
            {
                for (int k = 0; k < errorBarsList.Length; k++)
                {
                    backupErrorBars.Add(errorBarsList._innerArray[k].Clone());
                }
            }
            listErrorBarSeries.Add(backupErrorBars);
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            var chartObject = _chartFrame.GraphicObject as ChartObject;

            int chartIndex = _chartIndex;
            if (chartIndex >= 0)
            {
                var chart = chartObject.PlotArea.GetChart(chartIndex);
                int seriesIndex = _seriesIndex;
                if (seriesIndex >= 0)
                {
                    SetErrorBars(chart, seriesIndex);
                }
                else
                {
                    var seriesCount = chart.Count;
                    for (int i = 0; i < seriesCount; i++)
                    {
                        SetErrorBars(chart, i);
                    }
                }
            }
            else
            {
                for (var i = 0; i < chartObject.PlotArea.ChartCount; i++)
                {
                    var chart = chartObject.PlotArea.GetChart(i);
                    var seriesCount = chart.Count;
                    for (int j = 0; j < seriesCount; j++)
                    {
                        SetErrorBars(chart, j);
                    }
                }

            }

            chartObject.Repaint();
            NotifyUIManager(chartObject);
        }

        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.ErrorBars.AddErrorBars", null);
        }

        /// <summary>
        /// Restores the error-bar lists for the same scope that was backed up, then repaints and
        /// notifies the UI manager.
        /// </summary>
        public override CommandResult Undo(bool fireEvent = true)
        {
            var chartObject = _chartFrame.GraphicObject as ChartObject;

            var chartIndex = _chartIndex;
            if (chartIndex >= 0)
            {
                var chart = chartObject.PlotArea.GetChart(chartIndex);
                var backupData = _backupErrorBars[0];
                int seriesIndex = _seriesIndex;

                if (seriesIndex >= 0)
                {
                    var backupSeriesErrorBars = backupData.Item2[0];

                    if (_errorBarIndex >= 0)
                    {
                        // Restoring one bar: if Execute changed it, the changed bar is removed
                        // first; if Execute removed it (type None), it is simply inserted back.
                        // For example, with bars [A, B] and B hit, a type change gives [A, B'],
                        // and Undo removes B' and inserts B at 1; a removal gives [A], and Undo
                        // inserts B at 1.
                        var errorBarsList= chart[seriesIndex].ErrorBarsList;
                        if (_errorBarType != ErrorBarType.None)
                        {
                            errorBarsList.RemoveAt(_errorBarIndex);
                        }
                        errorBarsList.Insert(_errorBarIndex, backupSeriesErrorBars._innerArray[0].Clone());
                        // The list is assigned back through the setter, as SetErrorBars also does.
                        chart[seriesIndex].ErrorBarsList = errorBarsList;
                    }
                    else
                    {
                        // Copies are assigned so the backup arrays survive for a repeated undo.
                        chart[seriesIndex].ErrorBarsList = backupSeriesErrorBars.Clone();
                    }
                }
                else
                {
                    var seriesCount = chart.Count;
                    var backupSeriesErrorBarsArray = backupData.Item2;
                    for (int i = 0; i < seriesCount; i++)
                    {
                        chart[i].ErrorBarsList = backupSeriesErrorBarsArray[i].Clone();
                    }
                }

            }
            else
            {
                for (var i = 0; i < chartObject.PlotArea.ChartCount; i++)
                {
                    var chart = chartObject.PlotArea.GetChart(i);
                    var backupData = _backupErrorBars[i];
                    var serisCount = chart.Count;
                    var backupSeriesErrorBarsArray = backupData.Item2;
                    for (var j = 0; j < serisCount; j++)
                    {
                        var seriesErrorBars = backupSeriesErrorBarsArray[j]; ;
                        chart[j].ErrorBarsList = seriesErrorBars.Clone();
                    }
                }
            }

            chartObject.Repaint();
            NotifyUIManager(chartObject);

            return CommandResult.Succeed;

        }

        private void SetErrorBars(Chart chart, int seriesIndex)
        {
            var series = chart[seriesIndex];

            // ErrorBarType.None means removal: of the hit bar only, or of all bars when no bar was
            // hit.
            if (_errorBarType == ErrorBarType.None)
            {
                if (_errorBarIndex >= 0)
                {
                    var errorBarsList = series.ErrorBarsList;
                    errorBarsList.RemoveAt(_errorBarIndex);
                    series.ErrorBarsList = errorBarsList;
                }
                else
                {
                    series.ClearErrorsBars();
                }
            }
            else if (series.ErrorBarsList._size > 0)
            {
                // The series already has bars, so their type and value change in place; the hit
                // bar index, or -1, is passed along.
                series.ChangeErrorBarsType(_errorBarType, _errorValue, _errorBarIndex);
            }
            else
            {
                // No bars yet: new bars are created in the chart's default direction and then
                // given the chart style.
                series.InitializeErrorsBars(chart.DefaultErrBarDirection, _errorBarType, _errorValue);
                series.ApplyChartStyleErrorBar(ChartObject);
            }

        }
    }
}
