/*
 * Shows, moves or removes the chart legend and undoes by restoring a copy of the legend captured
 * beforehand. The undo snapshot covers only the legend, since SaveUndoStateCore and Undo both
 * replace the base versions without calling them.
 */
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class AddChartElementLegendCommand : AddChartElementCommand
    {
        private Position _position;

        private Legend _backUpData;

        /// <summary>
        /// Holds the chart object passed in, hiding the base property that re-reads it from the
        /// frame.
        /// </summary>
        private ChartObject ChartObject { get; set; }

        /// <summary>
        /// The base gets no hit test, so its saved indices would all be -1.
        /// </summary>
        internal AddChartElementLegendCommand(ChartObject chartObject, Position position) : base(chartObject, null)
        {
            ChartObject = chartObject;
            _position = position;
        }

        protected internal override void SaveUndoStateCore()
        {
            // Null when there was no legend, so Undo removes it again by assigning null.
            _backUpData = ChartObject.Legend?.Clone(null);
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            // Position.None removes the legend; any other position creates a legend if missing and
            // then moves it.
            if (_position == Position.None)
            {
                ChartObject.Legend = null;
            }
            else
            {
                if (ChartObject.Legend == null)
                {
                    ChartObject.ShowLegend(ChartObject.Worksheet.Workbook, true);
                }
                ChartObject.Legend.Position = _position;
            }

            ChartObject.Repaint();
            NotifyUIManager(ChartObject);
        }

        public override string ToString()
        {
            if (_position == Position.None)
            {
                return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Legend.ClearLegend", null);
            }

            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Legend.AddLegend", null);
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            // A copy of the stored backup is assigned, so a later redo does not change the backup.
            ChartObject.Legend = _backUpData?.Clone(null);
            ChartObject.Repaint();
            NotifyUIManager(ChartObject);

            return CommandResult.Succeed;
        }
    }
}
