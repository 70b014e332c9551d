/*
 * Chart wizard editor for bubble plots, which need three expressions: X and Y come from the first
 * two entries of the current data field, and bubble size comes from the plot's size encoding. The
 * constructor pads these lists so every bound index exists, binds one editor to each, and lays
 * them out in three equal columns that are recomputed on every resize. ApplyProperties clears
 * encodings whose expressions were left empty. It then copies the X and Y field names into the
 * category and value axis titles while those titles still hold their generic text.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal class ChartWizardDataFieldBubbleEditor : ChartWizardDataFieldEditorBase
    {
        private TypedValueEditor _xFieldName;
        private TypedValueEditor _yFieldName;
        private TypedValueEditor _sizeFieldName;
        private AggregateEncodingDesigner _currentSize;
        public ChartWizardDataFieldBubbleEditor(IServiceProvider provider, DvChartDesigner chartDesigner)
            : base(provider, chartDesigner)
        {
            AccessibleName = "DataFieldBubblePanel";
            // Adds entries until there are at least two, since the X and Y editors bind to indexes
            // 0 and 1.
            while (_currentDataField.Value.Count < 2)
            {
                _currentDataField.Value.AddNew();
            }

            _currentSize = ChartDesigner.SelectedPlot.Encodings.Size;

            // Makes sure the size encoding has a first value for the size editor to bind to; a
            // missing encoding or value list counts as zero.
            if ((ChartDesigner.SelectedPlot.Encodings?.Size?.Values?.Count ?? 0) == 0)
            {
                ChartDesigner.AddSizeValueToPlot(ExpressionInfo.EmptyString);
            }
            _xFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.ChartWizardFieldXLabel, ComponentProperty.Create(_currentDataField.Value[0], ExpressionPropertyName));
            _xFieldName.AccessibleName = "XNamePanel";
            _yFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.ChartWizardFieldYLabel, ComponentProperty.Create(_currentDataField.Value[1], ExpressionPropertyName));
            _yFieldName.AccessibleName = "YNamePanel";
            _sizeFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.ChartWizardFieldSizeLabel, ComponentProperty.Create(_currentSize.Values[0], ExpressionPropertyName));
            _sizeFieldName.AccessibleName = "SizeNamePanel";

            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();
                Controls.Add(_xFieldName);
                Controls.Add(_yFieldName);
                Controls.Add(_sizeFieldName);
            }
            ArrangeItems();
        }


        private void ArrangeItems()
        {
            // Skips layout until the constructor has created the editors.
            if (_xFieldName != null)
            {
                int gutter = LayoutUtils.GetGutter(ControlRendering, _xFieldName, _yFieldName);
                // Uses integer division: with Width 300 and gutter 10, each column is 97 wide, Y
                // starts at 100 and size starts at 200, leaving the last 3 pixels unused.
                int comonWidth = Width / 3 - gutter / 3;

                _xFieldName.Top = 0;
                _xFieldName.Width = comonWidth;
                // Each editor's height comes from its own desired size for the panel's current
                // size, and the panel height then follows the X editor's bottom.
                _xFieldName.Height = _xFieldName.GetDesiredSize(this.Size).Height;

                _yFieldName.Top = _xFieldName.Top;
                _yFieldName.Left = comonWidth + gutter / 3;
                _yFieldName.Width = comonWidth;
                _yFieldName.Height = _yFieldName.GetDesiredSize(this.Size).Height;

                _sizeFieldName.Top = _xFieldName.Top;
                _sizeFieldName.Left = 2 * comonWidth + 2 * (gutter / 3);
                _sizeFieldName.Width = comonWidth;
                _sizeFieldName.Height = _sizeFieldName.GetDesiredSize(this.Size).Height;

                Height = _xFieldName.Bottom;
            }
        }
        public override void ApplyProperties()
        {
            var size = ChartDesigner.SelectedPlot.Encodings?.Size;
            ExpressionInfo currentSize = null;
            if (size != null)
            {
                currentSize = size.Values.FirstOrDefault().Expression;
            }

            // An empty size expression removes all size values, which leaves the plot without a
            // size field.
            var shouldClear = currentSize == ExpressionInfo.EmptyString;
            if (shouldClear)
            {
                ChartDesigner.SelectedPlot.Encodings.Size.Values.ClearWithNotify();
            }
            // If every X and Y expression is empty, the plot's data values are cleared as a whole.
            if (Values.FirstOrDefault().Value.All(x => x.Expression == ExpressionInfo.EmptyString))
            {
                ChartDesigner.SelectedPlot.Encodings.Values.ClearWithNotify();
            }

            // Axis titles are updated only when at least two aggregates remain, meaning both X and
            // Y exist.
            if (Values.Count > 0)
            {
                var aggregates = Values[0];
                if (aggregates.Value.Count > 1)
                {
                    var xFiled = aggregates.Value[0];
                    var yFiled = aggregates.Value[1];
                    var innerXFieldName = xFiled.Component.Value.GetDisplayName();
                    var innerYFieldName = yFiled.Component.Value.GetDisplayName();
                    var categoryAxis =
                        Chart.PlotArea.Axes.FirstOrDefault(x =>
                            x.Type == AxisType.Category && x.Plots.Contains(ChartDesigner.SelectedPlot.Name));

                    // As with the value axis below, the title changes only while it still reads
                    // its generic text, so a title the user has written is kept.
                    if (categoryAxis != null && categoryAxis.Title == "Category")
                    {
                        categoryAxis.Title = ExpressionInfo.FromString(innerXFieldName);
                    }

                    var valueAxis =
                    Chart.PlotArea.Axes.FirstOrDefault(x =>
                        x.Type == AxisType.Value && x.Plots.Contains(ChartDesigner.SelectedPlot.Name));


                    if (valueAxis != null && valueAxis.Title == "Value")
                    {
                        valueAxis.Title = ExpressionInfo.FromString(innerYFieldName);
                    }
                }
            }
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ArrangeItems();
        }
    }
}
