/*
 * Base class for the add-chart-element commands: it finds the chart through its graphic frame,
 * snapshots the whole chart and the hit indices before running, and undoes by swapping a copy of
 * that snapshot back into the drawing. Subclasses read _chartIndex, _seriesIndex and
 * _dataPointIndex, which are all set to -1 when no hit test is given.
 */
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class AddChartElementCommand : ChartCommand
    {
        private protected GraphicFrame _chartFrame;
        private protected ChartObject _backupChartObject;
        private protected ChartHitTestResult _hitTestResult;
        private protected int _chartIndex;
        private protected int _seriesIndex;
        private protected int _dataPointIndex;

        public AddChartElementCommand(ChartObject chartObject, ChartHitTestResult ht)
        {
            _chartFrame = chartObject._parent as GraphicFrame;
            _hitTestResult = ht;
            Worksheet = chartObject.Worksheet;
        }

        public override UndoSupport UndoSupport
        {
            get
            {
                return UndoSupport.Supported;
            }
        }

        protected internal override CommandResult BeforeExecute(bool redo)
        {
            // On redo, success is returned at once without running the base check.
            if (redo)
            {
                return CommandResult.Succeed;
            }
            return base.BeforeExecute(redo);
        }

        protected internal override void SaveUndoStateCore()
        {
            var chartObject = _chartFrame.GraphicObject as ChartObject;
            _backupChartObject = chartObject.Clone(null, false, false) as ChartObject;

            if (_hitTestResult != null)
            {
                _chartIndex = _hitTestResult.ChartHitIndex;
                _seriesIndex = _hitTestResult.SeriesHitIndex;
                _dataPointIndex = _hitTestResult.DataPointIndex;
            }
            else
            {
                // Without a hit test all three indices become -1, which the data-label and
                // error-bar commands treat as acting on every chart and series.
                _chartIndex = _seriesIndex = _dataPointIndex = -1;
            }
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            // The snapshot is cloned again so it stays untouched and Undo can run more than once.
            var backupChartObject = _backupChartObject.Clone(null, false, false) as ChartObject;
            _chartFrame.WorksheetDrawing.ReplaceChartObject(_chartFrame.GraphicObject as ChartObject, backupChartObject, true);
            backupChartObject.LoadFormulaBindings(false);
            backupChartObject.Repaint();

            return CommandResult.Succeed;
        }

        /// <summary>
        /// Re-read from the frame on each access, so after Undo replaces the chart object in the
        /// drawing it yields the new one.
        /// </summary>
        protected ChartObject ChartObject { get { return _chartFrame.GraphicObject as ChartObject; } }
    }
}
