/*
 * Turns on major or minor gridlines for one chart axis as an undoable command, with the axis
 * chosen by axis type and by primary or secondary group. Adding gives the gridlines a shape style
 * taken from the chart style and the workbook theme, and undoing sets that style back to null. No
 * snapshot is taken, so Undo assumes the gridlines were absent before; ExecuteCoreInternal
 * enforces this by failing when they already exist. ToString builds a localized description from
 * the same three settings.
 */
using System;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class AddGridlinesCommand : ChartCommand
    {
        private AxisType _axisType;
        private bool _isMajor;
        private bool _isPrimary;

        public AddGridlinesCommand(ChartObject chartObject, bool isPrimary, bool isMajor, AxisType axisType)
        {
            this.TargetChartObject = chartObject;
            this._isPrimary = isPrimary;
            this._isMajor = isMajor;
            this._axisType = axisType;
        }

        /// <summary>
        /// The axis is looked up again on each call rather than cached, so Execute and Undo both
        /// act on whatever axis the chart holds at that moment. Both callers treat null as failure.
        /// </summary>
        private Axis GetAxis()
        {
            return this.TargetChartObject.GetAxis(_axisType, _isPrimary ? AxisGroup.Primary : AxisGroup.Secondary);
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            var axis = GetAxis();
            if (axis == null)
            {
                commandResult = CommandResult.Failed;
                return;
            }

            var chartObject = this.TargetChartObject;

            // A non-null style means these gridlines are already shown, so the command reports
            // failure without repainting and leaves the axis untouched.
            if (_isMajor)
            {
                if (axis.MajorGridlinesSpPr == null)
                {
                    axis.MajorGridlinesSpPr = chartObject.Style.GetChartElementSpPr(ChartElement.GridlineMajor,
                        chartObject.Worksheet.Workbook.Theme, true);
                }
                else
                {
                    commandResult = CommandResult.Failed;
                    return;
                }
            }
            else
            {
                if (axis.MinorGridlinesSpPr == null)
                {
                    axis.MinorGridlinesSpPr = chartObject.Style.GetChartElementSpPr(ChartElement.GridlineMinor,
                        chartObject.Worksheet.Workbook.Theme, true);
                }
                else
                {
                    commandResult = CommandResult.Failed;
                    return;
                }
            }

            chartObject.Repaint();
            NotifyUIManager(chartObject);
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            var axis = GetAxis();
            if (axis == null)
            {
                return CommandResult.Failed;
            }

            // Clears only the kind of gridlines this command added, and the other kind is left as
            // it is.
            if(_isMajor)
                axis.MajorGridlinesSpPr = null;
            else
                axis.MinorGridlinesSpPr = null;

            TargetChartObject.Repaint();
            NotifyUIManager(TargetChartObject);
            return CommandResult.Succeed;
        }

        public override string ToString()
        {
            // For example, primary, Value and major give AddValueAxisMajorGridlines, and minor
            // gridlines get the key without Major. Any axis type other than Category or Value
            // leaves the key empty, and the generic chart action text is used instead.
            string key = string.Empty;
            if (_isPrimary)
            {
                switch (_axisType)
                {
                    case AxisType.Category:
                        key = _isMajor ? "AddCategoryAxisMajorGridlines" : "AddCategoryAxisGridlines";
                        break;
                    case AxisType.Value:
                        key = _isMajor ? "AddValueAxisMajorGridlines" : "AddValueAxisGridlines";
                        break;
                }
            }
            else
            {
                switch (_axisType)
                {
                    case AxisType.Category:
                        key = _isMajor ? "AddSecondaryCategoryAxisMajorGridlines" : "AddSecondaryCategoryAxisGridlines";
                        break;
                    case AxisType.Value:
                        key = _isMajor ? "AddSecondaryValueAxisMajorGridlines" : "AddSecondaryValueAxisGridlines";
                        break;
                }
            }

            if (string.IsNullOrEmpty(key))
            {
                return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.ChartAction");
            }

            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement.Gridlines." + key);
        }
    }
}
