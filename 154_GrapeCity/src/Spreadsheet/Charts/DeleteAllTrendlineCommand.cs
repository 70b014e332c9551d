/*
 * Removes trendlines from a chart as an undoable command. When _chartIndex is negative it removes
 * them from every series of every chart group; otherwise it removes them from one series.
 * SaveUndoStateCore clones the trendline lists into a jagged array shaped like the chart groups
 * and their series. Execute hides the trendlines, and Undo appends the saved trendlines back
 * series by series and restores the legend. Undo indexes charts by the saved positions, so it
 * expects the same group and series counts as when the snapshot was taken.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class DeleteAllTrendlineCommand : ChartCommand
    {
        /// <summary>
        /// Indexed first by chart group and then by series; in single-series mode it holds one
        /// entry at [0][0].
        /// </summary>
        private DynamicArray<Trendline>[][] _trendlineListCollection;
        private int _seriesIndex;
        private int _chartIndex;
        private Legend _backupLegend;

        internal DeleteAllTrendlineCommand(ChartObject chartObject, int chartIndex, int seriexIndex)
        {
            this.TargetChartObject = chartObject;
            this._chartIndex = chartIndex;
            this._seriesIndex = seriexIndex;
        }

        protected internal override void SaveUndoStateCore()
        {
            var chartObject = this.TargetChartObject;

            // For example, two groups with three series and one series give an outer array of 2,
            // with inner arrays of 3 and 1.
            if (_chartIndex < 0)
            {
                int chartGroupCount = chartObject.PlotArea.ChartCount;
                _trendlineListCollection = new DynamicArray<Trendline>[chartGroupCount][];
                for (int i = 0; i < chartGroupCount; i++)
                {
                    Chart chart = chartObject.PlotArea.GetChart(i);
                    int seriesCount = chart.Count;
                    _trendlineListCollection[i] = new DynamicArray<Trendline>[seriesCount];
                    for (int j = 0; j < seriesCount; j++)
                    {
                        _trendlineListCollection[i][j] = chart[j].Trendlines.Clone();
                    }
                }
            }
            else
            {
                _trendlineListCollection = new DynamicArray<Trendline>[1][];
                _trendlineListCollection[0] = new DynamicArray<Trendline>[1];
                _trendlineListCollection[0][0] = chartObject.PlotArea.GetChart(_chartIndex)[_seriesIndex].Trendlines.Clone();
            }

            this._backupLegend = chartObject.Legend?.Clone(null);
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            var chartObject = this.TargetChartObject;
            if (_chartIndex < 0)
            {
                chartObject.PlotArea.HideTrendlines();
            }
            else
            {
                var chart = chartObject.PlotArea.GetChart(_chartIndex);
                chart[_seriesIndex].HideTrendline();
            }

            chartObject.Repaint();
            NotifyUIManager(chartObject);
        }

        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Trendline.ClearTrendline");
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            var chartObject = TargetChartObject;

            if (_chartIndex < 0)
            {
                for (int i = 0, length = _trendlineListCollection.Length; i < length; i++)
                {
                    for (int j = 0, length1 = _trendlineListCollection[i].Length; j < length1; j++)
                    {
                        var dynamicArray = _trendlineListCollection[i][j];
                        // Series that had no trendlines are skipped and are not looked up in the
                        // chart at all.
                        if (dynamicArray._size == 0)
                            continue;
                        var series = chartObject.PlotArea.GetChart(i)[j];
                        // Loops to _size, the stored count, not to the length of _innerArray.
                        for (int k = 0; k < dynamicArray._size; k++)
                        {
                            // The saved trendline objects themselves are added back in their saved
                            // order, not clones of them.
                            series.AddTrendline(dynamicArray._innerArray[k]);
                        }
                    }
                }
            }
            else
            {
                var dynamicArray = _trendlineListCollection[0][0];
                if (dynamicArray._size > 0)
                {
                    var series = chartObject.PlotArea.GetChart(_chartIndex)[_seriesIndex];
                    for (int k = 0; k < dynamicArray._size; k++)
                    {
                        series.AddTrendline(dynamicArray._innerArray[k]);
                    }
                }
            }
            
            // The legend is restored from a clone bound to this chart, and only when one existed
            // at save time.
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
