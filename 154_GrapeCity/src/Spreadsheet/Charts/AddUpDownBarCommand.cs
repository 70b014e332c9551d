/*
 * Turns on up/down bars for the first chart group in the plot area that supports them, as an
 * undoable command. The group is chosen once, in the constructor, and SaveUndoStateCore records
 * whether the bars were already on. Execute and Undo both do nothing when the bars were already
 * on, so undo never turns off bars that were shown before.
 */
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Charts
{
    class AddUpDownBarCommand : ChartCommand
    {
        private bool _alreadyHasUpDownBars;
        private int _chartIndex;

        internal AddUpDownBarCommand(ChartObject chartObject)
        {
            this.TargetChartObject = chartObject;

            // If no group supports up/down bars, _chartIndex stays at its default of 0 and the
            // first group is used.
            for (int chartIndex = 0; chartIndex < chartObject.PlotArea.ChartCount; chartIndex++)
            {
                var chart = chartObject.PlotArea.GetChart(chartIndex);
                if (chart.IsSupportedUpDownBar())
                {
                    _chartIndex = chartIndex;
                    break;
                }
            }
        }

        protected internal override void SaveUndoStateCore()
        {
            _alreadyHasUpDownBars = ((IChartGroups)TargetChartObject)[_chartIndex].ShowUpDownBars;
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            if (!_alreadyHasUpDownBars)
            {
                var chartObject = TargetChartObject;
                var chartGroup = ((IChartGroups)chartObject)[_chartIndex];

                chartGroup.ShowUpDownBars = true;

                NotifyUIManager(chartObject);
            }

        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            if (!_alreadyHasUpDownBars)
            {
                var chartObject = TargetChartObject;
                var chartGroup = ((IChartGroups)chartObject)[_chartIndex];

                chartGroup.ShowUpDownBars = false;

                NotifyUIManager(chartObject);
            }
            return CommandResult.Succeed;
        }
    }
}
