/*
 * Turns on the chart title with a chosen overlay setting, and on undo puts back a copy of the
 * title that existed before. SaveUndoStateCore and Undo both replace the base versions without
 * calling them, so only the title snapshot is kept and restored, not the base class's copy of the
 * whole chart.
 */
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class AddChartElementChartTitleCommand : AddChartElementCommand
    {
        private bool _titleOverlay;
        private Title _backUpTitle;

        public AddChartElementChartTitleCommand(ChartObject chartObject, ChartHitTestResult ht, bool titleOverlay) : base(chartObject, ht)
        {
            _titleOverlay = titleOverlay;
        }

        protected internal override void SaveUndoStateCore()
        {
            // Null when the chart has no title, and Undo then passes null to SetTitle; Undo hands
            // the chart a fresh clone so this snapshot itself is never attached to it.
            _backUpTitle = ChartObject.Title?.Clone();
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            ChartObject.ShowChartTitle(_workbook);
            // Relies on ShowChartTitle leaving a Title in place, and sets Overlay on every run,
            // redo included.
            ChartObject.Title.Overlay = _titleOverlay;

            ChartObject.Repaint();
            NotifyUIManager(ChartObject);
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            ChartObject.SetTitle(_backUpTitle?.Clone());
            ChartObject.Repaint();
            NotifyUIManager(ChartObject);

            return CommandResult.Succeed;
        }

        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.ChartTitle.AddChartTitle", null);
        }
    }
}
