/*
 * Switches one axis, or one axis title, on or off, with undo; the axis is chosen by type and
 * group. SaveUndoStateCore copies the title, or the axis position and crossing settings, first.
 * ExecuteCoreInternal then flips the state through the IChart wrapper and records in _isClear
 * whether the step removed or added. ToString turns that flag, the element kind and the axis into
 * localized undo text. Undo works on the Axis model directly, restoring the saved title or
 * flipping Deleted back and restoring the saved position and crossing values.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Commands;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class ToggleAxisCommand : ChartCommand
    {
        /// <summary>
        /// Only AxisTitle and Axis are handled; any other element makes every method do nothing
        /// beyond repaint and notify.
        /// </summary>
        private ChartElement _type;
        private Title _backUpTitle;
        private Position _backUpPosition;
        private double _backUpCrossAt;
        private Crosses _backUpCrosses;
        private AxisType _axisType;
        private AxisGroup _axisGroup;
        /// <summary>
        /// Set by ExecuteCoreInternal and read by ToString. Before the first execute it is false,
        /// so the text describes adding.
        /// </summary>
        private bool _isClear;

        internal ToggleAxisCommand(ChartObject chartObject, ChartElement type, AxisType axisType, AxisGroup axisGroup)
        {
            this.TargetChartObject = chartObject;
            this._axisType = axisType;
            this._axisGroup = axisGroup;
            this._type = type;
        }

        private Axis GetAxis()
        {
            // Returns null when the chart has no axis of this type and group.
            return this.TargetChartObject.GetAxis(this._axisType, this._axisGroup);
        }

        protected internal override void SaveUndoStateCore()
        {
            var axis = GetAxis();
            // Nothing is saved when the axis does not exist yet.
            if (axis != null)
            {
                switch (this._type)
                {
                    case ChartElement.AxisTitle:
                        this._backUpTitle = axis.Title?.Clone();
                        break;
                    case ChartElement.Axis:
                        this._backUpPosition = axis.Position;
                        // Position and crossing values are saved so Undo can put them back as they
                        // were, whatever showing or deleting the axis changed.
                        this._backUpCrossAt = axis.CrossesAt;
                        this._backUpCrosses = axis.Crosses;
                        break;
                }
            }
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            IChart chartObject = this.TargetChartObject;
            Axis axis;
            switch (this._type)
            {
                case ChartElement.AxisTitle:
                    // The wrapper may be null when no such axis exists; the title is then left
                    // alone and _isClear keeps its value.
                    IAxis axisWrapper = chartObject.Axes[this._axisType, this._axisGroup];
                    if (axisWrapper != null)
                    {
                        axisWrapper.HasTitle = !axisWrapper.HasTitle;
                        // _isClear becomes true when the title was turned off and false when it
                        // was turned on.
                        this._isClear = !axisWrapper.HasTitle;
                    }

                    this.TargetChartObject.Repaint();
                    break;
                case ChartElement.Axis:
                    axis = this.GetAxis();
                    // Only an axis that exists and is marked deleted is shown again. A visible
                    // axis, or a missing one, goes to Delete, and _isClear is set to true either
                    // way.
                    if (axis != null && axis.Deleted)
                    {
                        chartObject.ShowAxis(this._axisType, this._axisGroup);
                        this._isClear = false;
                    }
                    else
                    {
                        var removeAxisWrapper = chartObject.Axes[this._axisType, this._axisGroup];
                        removeAxisWrapper?.Delete();
                        this._isClear = true;
                    }
                    break;
            }
            this.NotifyUIManager(this.TargetChartObject);
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            Axis axis = this.GetAxis();
            if (axis != null)
            {
                switch (this._type)
                {
                    case ChartElement.AxisTitle:
                        // Puts back the saved title; this is null when the axis had none before.
                        axis.Title = this._backUpTitle;
                        break;
                    case ChartElement.Axis:
                        // Flips Deleted back on the assumption that exactly one execute ran since
                        // save, then restores the saved position and crossing values.
                        axis.Deleted = !axis.Deleted;
                        axis.Position = this._backUpPosition;
                        axis.CrossesAt = this._backUpCrossAt;
                        axis.Crosses = this._backUpCrosses;
                        break;
                }
            }
            this.TargetChartObject.Repaint();

            this.NotifyUIManager(this.TargetChartObject);
            return CommandResult.Succeed;
        }

        /// <summary>
        /// Builds the key suffix from element, axis type, group and _isClear. For example, a
        /// secondary value axis removed by Axis gives "Axes.ClearSecondaryValueAxis" after the
        /// common prefix.
        /// </summary>
        public override string ToString()
        {
            string value = string.Empty;
            switch (this._type)
            {
                case ChartElement.AxisTitle:
                    switch (this._axisType)
                    {
                        case AxisType.Category:
                            if (this._axisGroup == AxisGroup.Secondary)
                            {
                                value = this._isClear ? "AxisTitles.ClearSecondaryCategoryAxisTitle" : "AxisTitles.AddSecondaryCategoryAxisTitle";
                            }
                            else
                            {
                                value = this._isClear ? "AxisTitles.ClearCategoryAxisTitle" : "AxisTitles.AddCategoryAxisTitle";
                            }
                            break;
                        case AxisType.Value:
                            if (this._axisGroup == AxisGroup.Secondary)
                            {
                                value = this._isClear ? "AxisTitles.ClearSecondaryValueAxisTitle" : "AxisTitles.AddSecondaryValueAxisTitle";
                            }
                            else
                            {
                                value = this._isClear ? "AxisTitles.ClearValueAxisTitle" : "AxisTitles.AddValueAxisTitle";
                            }
                            break;
                    }
                    break;
                case ChartElement.Axis:
                    switch (this._axisType)
                    {
                        case AxisType.Category:
                            if (this._axisGroup == AxisGroup.Secondary)
                            {
                                value = this._isClear ? "Axes.ClearSecondaryCategoryAxis" : "Axes.AddSecondaryCategoryAxis";
                            }
                            else
                            {
                                value = this._isClear ? "Axes.ClearCategoryAxis" : "Axes.AddCategoryAxis";
                            }
                            break;
                        case AxisType.Value:
                            if (this._axisGroup == AxisGroup.Secondary)
                            {
                                value = this._isClear ? "Axes.ClearSecondaryValueAxis" : "Axes.AddSecondaryValueAxis";
                            }
                            else
                            {
                                value = this._isClear ? "Axes.ClearValueAxis" : "Axes.AddValueAxis";
                            }
                            break;
                    }
                    break;
            }
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.AddChartElement." + value);
        }
    }
}
