/*
 * Adds a data table to a chart's plot area as an undoable command and sets whether the table shows
 * legend keys. SaveUndoStateCore snapshots the current data table, or null, before
 * ExecuteCoreInternal runs. Undo assigns a fresh clone of that snapshot, so the stored backup is
 * never the instance placed in the chart.
 */
using System;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class AddDataTableCommand : ChartCommand
    {
        private bool _legendKeys;
        private DataTable _backupDataTable;

        internal AddDataTableCommand(ChartObject chartObject, bool legendKeys)
        {
            this.TargetChartObject = chartObject;
            this._legendKeys = legendKeys;
        }

        protected internal override void SaveUndoStateCore()
        {
            var chartObject = this.TargetChartObject;
            // Null when the plot area has no data table, which makes Undo remove the table again.
            this._backupDataTable = chartObject.PlotArea.DataTable?.Clone();
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            var chartObject = this.TargetChartObject;
            // An existing table is kept, and only its key setting changes.
            if (chartObject.PlotArea.DataTable == null)
            {
                chartObject.PlotArea.ShowDataTable(chartObject);
            }

            chartObject.PlotArea.DataTable.ShowKeys = _legendKeys;

            chartObject.Repaint();
            NotifyUIManager(chartObject);
        }
        
        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.DataTable.AddDataTable");
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            var chartObject = this.TargetChartObject;

            chartObject.PlotArea.DataTable = _backupDataTable?.Clone();

            chartObject.Repaint();
            NotifyUIManager(chartObject);
            return CommandResult.Succeed;
        }

    }
}
