/*
 * Shows side-by-side X and Y expression editors for a scatter data field, bound to the first two
 * entries of the field's value list. The constructor adds entries until at least two exist.
 * ApplyProperties clears the plot's value encodings when every entry is empty. It then copies the
 * X and Y display names into the titles of the plot's category and value axes. Layout is
 * recomputed on construction and on each resize.
 */
using System.Linq;
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal class ChartWizardDataFieldScatterEditor : ChartWizardDataFieldEditorBase
    {
        private TypedValueEditor _xFieldName;
        private TypedValueEditor _yFieldName;

        public ChartWizardDataFieldScatterEditor(IServiceProvider provider, DvChartDesigner chartDesigner)
            : base(provider, chartDesigner)
        {
            AccessibleName = "DataFieldScatterPanel";

            // Pads the list so that indexes 0 and 1 below are valid. A list that already has two
            // or more entries is left unchanged.
            while (_currentDataField.Value.Count < 2)
            {
                var expression = _currentDataField.Value.AddNew();
            }

            // Entry 0 is edited as X, and entry 1 as Y.
            var xProperty = ComponentProperty.Create(_currentDataField.Value[0], ExpressionPropertyName);
            _xFieldName =
                new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor(
                    ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldXLabel, xProperty);
            _xFieldName.AccessibleName = "XNamePanel";

            var yProperty = ComponentProperty.Create(_currentDataField.Value[1], ExpressionPropertyName);
            _yFieldName =
                new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor(
                    ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldYLabel, yProperty);
            _yFieldName.AccessibleName = "YNamePanel";

            this.Controls.Add(_xFieldName);
            this.Controls.Add(_yFieldName);

            ArrangeItems();
        }

        private void ArrangeItems()
        {
            if (_xFieldName != null)
            {
                var fieldsGutter = ControlRendering.GetGutter(_xFieldName, _yFieldName);
                // Gives two equal columns around the gutter. For example, Width 200 and gutter 8
                // give columns of 96, and Y starts at 104.
                var fieldsIndent = (Width / 2) - (fieldsGutter / 2);

                _xFieldName.Top = 0;
                _xFieldName.Width = fieldsIndent;
                _xFieldName.Height = _xFieldName.GetDesiredSize(Size).Height;

                _yFieldName.Top = _xFieldName.Top;
                _yFieldName.Left = fieldsIndent + fieldsGutter;
                _yFieldName.Width = fieldsIndent;
                _yFieldName.Height = _yFieldName.GetDesiredSize(Size).Height;

                Height = _xFieldName.Bottom;
            }
        }

        public override void ApplyProperties()
        {
            // When every expression of the first encoding equals the empty string, the encodings
            // of the selected plot are cleared.
            if (Values.FirstOrDefault().Value.All(x => x.Expression == ExpressionInfo.EmptyString))
                ChartDesigner.SelectedPlot.Encodings.Values.ClearWithNotify();
            if (Values.Count > 0)
            {
                var encoding = Values[0];

                // Axis titles are only set when both an X and a Y entry exist.
                if (encoding.Value.Count > 1)
                {
                    var xItem = encoding.Value[0];
                    var yItem = encoding.Value[1];
                    var xName = xItem.Component.Value.GetDisplayName();
                    var yName = yItem.Component.Value.GetDisplayName();

                    // Picks the first category axis that lists the selected plot by name. Axes
                    // that serve only other plots are not touched.
                    var xAxis = Chart.PlotArea.Axes.FirstOrDefault(x => x.Type == AxisType.Category && x.Plots.Contains(ChartDesigner.SelectedPlot.Name));
                    // Replaces the title only when it still equals the text "Category", so a title
                    // the user has changed is left alone. The value axis below follows the same
                    // rule with "Value".
                    if (xAxis != null && xAxis.Title == "Category")
                    {
                        xAxis.Title = ExpressionInfo.FromString(xName);
                    }

                    var yAxis = Chart.PlotArea.Axes.FirstOrDefault(x => x.Type == AxisType.Value && x.Plots.Contains(ChartDesigner.SelectedPlot.Name));
                    if (yAxis != null && yAxis.Title == "Value")
                    {
                        yAxis.Title = ExpressionInfo.FromString(yName);
                    }
                }
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            ArrangeItems();
        }
    }
}
